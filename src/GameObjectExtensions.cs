using UnityEngine;

/// <summary>Extension methods and some shorthands used by PUN.</summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Reports activeInHierarchy, not activeSelf, so an object returns false when any parent is
    /// inactive, even if its own active flag is set.
    /// </summary>
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }
}
