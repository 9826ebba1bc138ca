using System;

namespace TalneRex.Data
{
    /// <summary>
    /// The ratings a spawn may pick from; higher means a better object.
    /// </summary>
    [Flags]
    public enum RatingFlag
    {
        None = 0,
        Rating1 = 1 << 0,
        Rating2 = 1 << 1,
        Rating3 = 1 << 2,
        Rating4 = 1 << 3,
        Rating5 = 1 << 4
    }
}
