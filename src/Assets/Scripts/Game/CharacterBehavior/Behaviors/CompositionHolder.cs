using UnityEngine;

// The object that the stat changes of this character are credited to.
public class CompositionHolder : MonoBehaviour
{
    public Object collectiveSource;

    public void Awake()
    {
        if (collectiveSource == null)
            collectiveSource = gameObject;
    }
}
