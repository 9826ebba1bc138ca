using UnityEngine;

// What the game keeps on this machine under an object's ID.
public static class LocalSaveManager
{
    public static void DeleteData(string inID)
    {
        PlayerPrefs.DeleteKey(inID);
    }
}
