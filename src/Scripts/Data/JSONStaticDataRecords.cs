using UnityEngine;

namespace TalneRex.Data
{
    /// <summary>
    /// A list of static records read from JSON; recordType names the record class of the list.
    /// </summary>
    public class JSONStaticDataRecords : ScriptableObject
    {
        public string recordType;
        public StaticRecord[] records;
    }
}
