using System.Collections.Generic;

namespace UI
{
    // The UI items that are shown, by type, and the types queued to be repainted next.
    public class RepaintHandler
    {
        public class Unit
        {
            public enum UIType
            {
                Visual,
                Message,
                ForcePauseMenu
            }

            public int Type;
        }

        public List<Unit> _uiItemActiveList = new List<Unit>();
        public List<Unit.UIType> _repaintQueue = new List<Unit.UIType>();

        public void SetRepaintQueue(params Unit.UIType[] inTypes)
        {
            _repaintQueue.Clear();
            _repaintQueue.AddRange(inTypes);
        }
    }
}
