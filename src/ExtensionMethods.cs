/*
 * Maps a GooseReference to the first or second entry in the game manager's geese, and returns null
 * for any other value.
 */
using UnityEngine;
using Rewired;

public static class ExtensionMethods
{
    public static Goose goose(this GooseReference value)
    {
        if (value == GooseReference.GooseA)
        {
            return GameManager.instance.allGeese[0];
        }
        else if (value == GooseReference.GooseB)
        {
            return GameManager.instance.allGeese[1];
        }
        return null;
    }
}
