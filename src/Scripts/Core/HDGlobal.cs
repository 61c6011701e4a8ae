/*
 * Static holder for the shared next room, room capture texture, cross-context reference and one
 * LevelConfig that the static constructor creates and the property returns.
 */
using UnityEngine;
using strange.extensions.context.api;

public static class HDGlobal
{
    public static RoomInventory NextRoom;
	public static Texture2D RoomCapture;
    private static LevelConfig levelConfig;
    static HDGlobal()
    {
        levelConfig = new LevelConfig();
    }
    public static LevelConfig LevelConfig
    {
        get
        {
            return levelConfig;
        }
    }

    public static ICrossContextCapable crossContext;
}
