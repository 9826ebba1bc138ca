using System;

namespace TalneRex.Data
{
    /// <summary>
    /// The saved state of one world sector: its objects, spawners and removed vegetation.
    /// </summary>
    [Serializable]
    public class SectorSave
    {
        public int index;
        public string name;
        public ObjectSave[] objects = new ObjectSave[0];
        public ObjectSave[] spawners = new ObjectSave[0];
        public int removedCount;
        public VegetationSave[] removedVegetation = new VegetationSave[0];
    }

    /// <summary>
    /// A saved world object or spawner.
    /// </summary>
    [Serializable]
    public class ObjectSave
    {
        public StaticDataType staticDataType;
        public string id;
        public OptionSave[] options;
        public float timeOfDay;
        public string ruleText;
        public string conditionStateText;
        public int quantity;
        public int unlockLevel;
    }

    /// <summary>
    /// Vegetation removed from the world, by position and ID.
    /// </summary>
    [Serializable]
    public class VegetationSave
    {
        public float x;
        public float y;
        public float z;
        public string id;
    }
}
