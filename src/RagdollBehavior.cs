/*
 * Ragdoll state. On first entry it creates one ragdoll from ragdollPrefab under the player's root
 * and registers it with the player. It destroys that ragdoll when this behaviour is destroyed;
 * update and exit do nothing.
 */
using UnityEngine;

public class RagdollBehavior : FSMBehavior
{
    public GameObject ragdollPrefab;

    public Player _player;

    public RagdollController _ragdoll;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public void OnDestroy()
    {
        if (_ragdoll != null)
        {
            Destroy(_ragdoll.gameObject);
        }
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Instantiated once per behaviour instance; later entries reuse the same controller.
        if (_ragdoll == null)
        {
            var ragdollObject = Instantiate(ragdollPrefab, _player.realObjectRoot);
            _ragdoll = ragdollObject.GetComponent<RagdollController>();
            _player.SetRagdollController(_ragdoll);
        }

        _player.SetAnimatorInfo(Player.AnimatorInfo.Ragdoll);
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // wait for ragdoll tell me game over, otherwise will jump state back to idle
    }

    public override void FSMStyleExit()
    {
    }
}
