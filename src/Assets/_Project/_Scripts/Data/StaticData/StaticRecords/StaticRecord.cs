using System;

namespace TalneRex.Data
{
    /// <summary>
    /// Base of every static record: the ID a table files it under, and whether the table hands it out.
    /// </summary>
    [Serializable]
    public class StaticRecord
    {
        public string id;
        public bool active;
    }
}
