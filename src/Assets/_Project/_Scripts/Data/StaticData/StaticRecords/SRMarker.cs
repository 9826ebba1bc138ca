using System;

namespace TalneRex.Data
{
    /// <summary>
    /// A map marker of a quest.
    /// </summary>
    [Serializable]
    public class SRMarker
    {
    }
}
