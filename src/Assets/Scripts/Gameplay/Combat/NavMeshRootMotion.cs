/*
 * Caches this object's NavMeshAgent and Animator on Awake and zeroes the stored turn value.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshRootMotion : MonoBehaviour
{
    public bool useAnimatorTurn;
    
    public float turnDampTime;

    public NavMeshAgent _navMeshAgent;
    
    public Animator _animator;

    public float _currentTurn;

    public void Awake()
    {
        _navMeshAgent = GetComponent<NavMeshAgent>();
        _animator = GetComponent<Animator>();
        _currentTurn = 0.0f;
    }

    /// <summary>
    /// Implementing this callback makes Unity leave root motion to this script.
    /// </summary>
    public void OnAnimatorMove()
    {
    }
}
