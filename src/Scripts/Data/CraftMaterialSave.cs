using System;

namespace TalneRex.Data
{
    /// <summary>
    /// A saved craft material: its record ID and how many the player holds.
    /// </summary>
    [Serializable]
    public class CraftMaterialSave
    {
        public string id;
        public int count;
    }
}
