// The input settings the old scripts read: which dodge binding, a single press or a double press, the controls use.
public static class RInput
{
    public class ActionBinding
    {
        public bool inUse;

        // Whether this binding is the one the current controller uses.
        public bool TryRefresh()
        {
            return inUse;
        }
    }

    public class BusinessActions
    {
        /// <summary>
        /// Single press is in use from the start; the double-press binding stays off until
        /// something sets its inUse.
        /// </summary>
        public ActionBinding DodgeActions = new ActionBinding { inUse = true };
        public ActionBinding DodgeActionsDoublePressed = new ActionBinding();
    }

    public class ControlSet
    {
        public BusinessActions Business = new BusinessActions();
    }

    public static ControlSet Controls = new ControlSet();
}
