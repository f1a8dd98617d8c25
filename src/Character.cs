/// <summary>
/// A skin as older versions stored it in PlayerPrefs, as JSON under "ListCharacters" + index;
/// BackupManager reads it once to carry unlocked skins over.
/// </summary>
[System.Serializable]
public class Character
{
    public bool isAcquired;
}
