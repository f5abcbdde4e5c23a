using Assets.Plugins.EntityToPlayerPrefs;

/// <summary>
/// Saved state of the plane with id number: bought (unlockPlane) or free plays left.
/// </summary>
[System.Serializable]
public class DataReleasePlane
{
    public int number;
    [PlayerPrefsField] public bool unlockPlane;
    [PlayerPrefsField] public int numberRemains;

    [PlayerPrefsEntityId]
    public string Id { get { return number.ToString(); } }
}
