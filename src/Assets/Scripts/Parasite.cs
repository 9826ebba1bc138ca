using DarkTonic.MasterAudio;
using NodeCanvas.BehaviourTrees;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;

/// <summary>
/// This script handles a skin for the Parasite boss.
/// When equipped it will play a chomping noise while the player is moving and activate an individual behavior tree per limb.
/// This skin can be applied to either the right arm, left arm, right leg, or left leg.
/// </summary>
public class Parasite : Boss
{
    [Header("Parasite Class Variables")]

    // Set this to true if the parasite is being used as a boss for the boss crawl, persistently.
    public bool useAsBoss;

    // A bools link data that tells us whether this parasite is alive or is it a ghost.
    public LinkBool linkDataAlive;

    // The boolean for if the parasite is alive or not
    public string deadAnimatorBool;

    // The statue cop out, to hide skinned mesh overdraw
    public GameObject statue;

    // How much time we have to head to be in both boss music and the area trigger
    public float waitTimeForMusic;

    // Reference
    public float _curWaitTimeForMusic;

    // Variables
    public BehaviourTreeOwner _behaviorTree;
    public bool               _playerOn;
    public bool               persistent; // kept active while the player is on it, whatever the range triggers say

    public override void Awake()
    {
        base.Awake();

        // Set up reference
        _behaviorTree = GetComponent<BehaviourTreeOwner>();

        if (_animator == null)
        {
            _animator            = transform.parent.GetComponent<Animator>();
            _animator.enabled    = true;
            _animator.runtimeAnimatorController = Instantiate( _animator.runtimeAnimatorController );
        }

        if( linkDataAlive != null ) linkDataAlive.AddListener( Dead );
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void SetPlayerOn(Player inPlayer)
    {
        // Set this to prevent the parasite from being inactive by the within range triggers
        persistent = true;

        base.SetPlayerOn(inPlayer);
    }

    public override void Update()
    {
        base.Update();
    }

    public void Dead()
    {
        // Do dead logic
        if (linkDataAlive != null && !linkDataAlive.Value)
        {
            _playerOn = false;
            SetPlayerOn(null);
            // We only need to play a sound and deal damage while we are on the player. Deal damage is on collide.SetActive(false). Play sound is here.
            MasterAudio.PlaySound3DAtVector3( "ParasiteChomp_Mute", transform.position );

            VibrationManager.Inst.RemoveHapticSource(transform);
            transform.parent.localScale = Vector3.one * 0.85f;

            // If this is a boss, then do this check.
            if (useAsBoss)
            {
                // Boss Specific logic
                statue.SetActive(true);

                // Makes sure we only destroy the parent if its an independent parasite. (don't get rid of other limbs)
                if (_animator.transform.parent != null && _animator.transform.parent.parent != null &&
                    _animator.transform.parent.parent.parent != null)
                {
                    // Delete the parent individual parasite
                    Destroy(_animator.transform.parent.parent.parent.gameObject);
                }
            }
            else
            {
                // Things Specific Logic for destructible Parasite Objects
                gameObject.GetComponentInParent<DestructibleParasite>().DestructibleDestruction();
                // we make it permanently false so the parasite isn't constantly loading the mesh
                // because the parasite isn't garbage collected it stays active but not in bounds. So it constantly renders the mesh
                // because its not inactive. We need to prevent that.
            }
            persistent = false;
        }
    }

    public override void OnDestroy()
    {
        if( linkDataAlive != null ) linkDataAlive.RemoveListener( Dead );

        base.OnDestroy();
    }
}
