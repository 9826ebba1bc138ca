using TalneRex.Manager;
using System.Runtime.CompilerServices;

namespace TalneRex.Data
{
    public abstract class StaticData
    {
        public delegate bool AppendLoadStaticData();

        public abstract bool LoadStaticData();

        public bool _initialized;
        public bool Initialized { [MethodImpl(MethodImplOptions.NoInlining)] get => _initialized; }
    }
}
