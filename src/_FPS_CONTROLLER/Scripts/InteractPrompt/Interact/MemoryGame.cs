using System;
using TalneRex.Data;

// What the world remembers through its links: places wait on their link to be set.
public class MemoryGame
{
    // The callback runs once the link is set: at once if it already is, else when it changes to set.
    public void QueueForLinkActivation(LinkBool inLink, Action inCallback)
    {
        if (inLink.Value)
        {
            inCallback();
            return;
        }

        Action listener = null;
        listener = () =>
        {
            if (!inLink.Value)
                return;
            inLink.RemoveListener(listener);
            inCallback();
        };
        inLink.AddListener(listener);
    }
}
