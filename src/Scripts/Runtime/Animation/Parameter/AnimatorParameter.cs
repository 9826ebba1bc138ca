/*
 * Serializable pair of an animator parameter name and its Animator.StringToHash value, kept in
 * step by the constructor and the Name setter, plus the value the parameter returns to.
 */
using UnityEngine;
using UnityEngine.Animations;

[System.Serializable]
public struct AnimatorParameter
{
    [SerializeField]
    public string _name;

    [SerializeField]
    public int _hash;

    [Tooltip("The value the parameter goes back to")]
    public float defaultValue;

    public bool IsValid
    {
        get
        {
            // A hash of zero counts as unset, which is what a default-constructed struct holds.
            return _hash != 0;
        }
    }
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
            _hash = Animator.StringToHash(_name);
        }
    }
    public int Hash
    {
        get
        {
            return _hash;
        }
    }

    public AnimatorParameter(string inName)
    {
        _name = inName;
        _hash = Animator.StringToHash(inName);
        defaultValue = 0f;
    }
}
