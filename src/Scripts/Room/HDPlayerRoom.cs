using System;
using System.Collections.Generic;

/// <summary>
/// The player's stuff of a room, as HDRoomRoot saves it
/// </summary>
[Serializable]
public sealed class HDPlayerRoom
{
    [Serializable]
    public sealed class Stuff
    {
        public string name;
        public int optionIndex;
        public bool isPurchased;
    }

    /// <summary>
    /// Keyed by stuff name; a duplicate name makes Add throw when saving.
    /// </summary>
    public Dictionary<string, Stuff> stuffMap = new Dictionary<string, Stuff>();

    /// <summary>
    /// Star stuff is kept apart from stuffMap.
    /// </summary>
    public Stuff starStuff;
}
