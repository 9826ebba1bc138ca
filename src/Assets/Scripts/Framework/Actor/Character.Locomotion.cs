using NodeCanvas.Framework;
using UnityEngine;

// The character's animator state behaviours and the behaviour-tree variables they set.
public partial class Character
{
    // Hands the character to every state behaviour of its animator.
    public void InitStateBehaviours()
    {
        if (m_animator == null)
            return;
        foreach (BaseBehavior behaviour in m_animator.GetBehaviours<BaseBehavior>())
            behaviour.Init(this);
    }

    public void SetBehaviourVariableBool(string inName, bool inValue)
    {
        if (_blackboard != null && !string.IsNullOrEmpty(inName))
            _blackboard.SetVariableValue(inName, inValue);
    }

    public float GetBehaviourVariableFloat(string inName)
    {
        return _blackboard != null ? _blackboard.GetVariableValue<float>(inName) : 0f;
    }

    public void SetKnockedDown(bool inKnockedDown)
    {
        KnockedDown = inKnockedDown;
    }

    // The transform of the named attachment point, null when the character has none of that name.
    public Transform GetAttachmentPoint(string inName)
    {
        if (attachmentPoints == null)
            return null;
        foreach (AttachmentPoint point in attachmentPoints)
        {
            if (point != null && point.name == inName)
                return point.transform;
        }
        return null;
    }
}
