using System.Runtime.CompilerServices;

namespace TalneRex.Data
{
    // The sector that a scene's streamed objects are set up in, held while they spawn; dirty once they change it.
    public partial class WorldData
    {
        public SectorData _usedSector;
        public bool _isDirty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SectorData UseSector()
        {
            _usedSector = GetSectorData(SectorSpawner.Get().VirtualSectorIndex);
            return _usedSector;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseSector()
        {
            _usedSector = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDirty()
        {
            _isDirty = true;
        }
    }
}
