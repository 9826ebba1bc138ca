// What GameMain does with a persistent object when a scene of each kind is loaded (GameMain.PersistentObject.Process).
public enum SetActivePersistent
{
    Active,
    Inactive,
    IgnoreSetActive,
    Destroy
}
