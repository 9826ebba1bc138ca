using System.Collections.Generic;

namespace TalneRex.Manager
{
    public partial class PuzzleSystemManager
    {
        // The magnets that a hit piece overlaps, the nearest at the mark.
        public class MagnetTrigger
        {
            public PuzzleDamageableObjectMagnet[] overlapData;
            public int mark;
        }

        // The pieces still in play, to be put right before the puzzle is done.
        public class PuzzleSuccessHandler
        {
            public List<PuzzleDamageableObjectWithUpdate> _puzzleDamageables = new List<PuzzleDamageableObjectWithUpdate>();

            public void AddPuzzleDampeableToList(PuzzleDamageableObjectWithUpdate inPdo)
            {
                if (!_puzzleDamageables.Contains(inPdo))
                    _puzzleDamageables.Add(inPdo);
            }

            public void RemovePuzzleDampeableFromList(PuzzleDamageableObjectWithUpdate inPdo)
            {
                _puzzleDamageables.Remove(inPdo);
            }
        }

        public MagnetTrigger magnetTrigger = new MagnetTrigger();
        public PuzzleSuccessHandler puzzleSuccessHandler = new PuzzleSuccessHandler();
    }
}
