using System.IO;
using UnityEngine;

/// <summary>
/// The map of the rooms: it knows each room's inventory and opens the room the player is at
/// </summary>
public static class HDMapRoot
{
    private const string ROOM_INVENTORY_PATH = "Data/Rooms";

    /// <summary>
    /// Inventories are resources named by room number, e.g. Data/Rooms/3.
    /// </summary>
    public static RoomInventory LoadRoomInventory(int roomNumber)
    {
        return Resources.Load<RoomInventory>(Path.Combine(ROOM_INVENTORY_PATH, roomNumber.ToString()));
    }

    /// <summary>
    /// Opens the room scene on the first room that is not complete yet
    /// </summary>
    public static void LoadScene()
    {
        // Rooms are numbered from 1; the first missing number ends the scan.
        for (int roomNumber = 1; ; ++roomNumber)
        {
            RoomInventory roomInventory = LoadRoomInventory(roomNumber);
            if (roomInventory == null)
            {
                break;
            }

            if (!HDRoomRoot.RoomIsComplete(roomInventory))
            {
                HDGlobal.NextRoom = roomInventory;
                break;
            }
        }

        // If every room is complete, NextRoom is left as it was and the scene still loads.
        HDRoomRoot.LoadScene();
    }
}
