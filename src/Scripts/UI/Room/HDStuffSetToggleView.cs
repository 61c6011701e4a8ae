using System;
using UnityEngine;

/// <summary>
/// Shows the room with one of its stuff sets (every stuff in the same variant), or with the player's stuff (index -1)
/// </summary>
public sealed class HDStuffSetToggleView : MonoBehaviour
{
    private int index = -1;

    /// <summary>
    /// Only one listener is kept; a later OnToggle replaces it.
    /// </summary>
    private Action<int> onToggle;

    public int GetIndex()
    {
        return index;
    }

    public void OnToggle(Action<int> action)
    {
        onToggle = action;
    }

    // a set's toggle: toggled again, it goes back to the player's stuff
    public void OnSetToggled(int setIndex)
    {
        // Example: with set 2 shown, toggling 1 gives 1.
        index = index == setIndex ? -1 : setIndex;

        if (onToggle != null)
        {
            onToggle(index);
        }
    }
}
