/*
 * Each frame, shows or hides a target object depending on whether the player is in any of a chosen
 * set of states: grappling hook on, dodging, holding a pull switch, or an item selected in the
 * item system. Update walks the activeActions list and turns the target on at the first match,
 * otherwise off, so visibility is rewritten every frame rather than latched.
 */
using TalneRex.Utility;
using UnityEngine;

public class ActiveBasedOnPlayerState : MonoBehaviour
{
    public GameObject target;
    [Header("Primary. If we match any action then set target active")]
    public AnimatorAction[] activeActions;

    [Header("The following are Secondary. If all requirement is not on or any requirement is not match, then we will set target inactive")]
    public bool requireAnyEquippedWeapon;
    [Space]
    public bool requiredGrapplingHookInInventory;
    public bool requireGrapplingHookEquipped;

    [Space]
    [Tooltip("We want to use this pull switch to active or deactive. If this is null then we will use the current pull switch player close to")]
    public PullSwitch pullSwitch;
    [Tooltip("Require pull switch action to active. If is Invalid, than ignore this.")]
    public PullSwitchBehavior.PullSwitchAction requiredPullSwitchAction;
    [TalneRex.Utility.MinMaxRange(-1f, 1f)]
    [Tooltip("Require percent of pull switch is pulling out to active. If from value is less than 0, than ignore this.")]
    public TalneRex.Utility.MinMaxRange requiredPullPercent = new TalneRex.Utility.MinMaxRange(0f, -1f);
    public bool requiredClimbFinishedPullSwitch;

    #region Functions

    public void Update()
    {
        // Entry order only decides which check runs first, since any single match is enough; an
        // empty array falls straight through to deactivation.
        for (int i = 0; i < activeActions.Length; ++i)
        {
            switch (activeActions[i])
            {
                case AnimatorAction.GrapplingHook:
                    // Reads the shared Player singleton, so Player.Instance must exist whenever
                    // this Update runs.
                    if(Player.Instance.CurrentGrapplingHook.IsOn)
                    {
                        target.SetActive(true);
                        // Returning here skips the deactivation at the end of the method.
                        return;
                    }
                    break;
                case AnimatorAction.Dash:
                    if(Player.Instance.isDodging)
                    {
                        target.SetActive(true);
                        return;
                    }
                    break;
                case AnimatorAction.PullSwitch:
                    if(Player.Instance.grabSwitchPoint.currPlayerPullSwitch != null)
                    {
                        target.SetActive(true);
                        return;
                    }
                    break;
                case AnimatorAction.SwitchItemAsCurrentItem:
                    // Checking the manager for null lets this case be listed in scenes without an
                    // item system, where it then never matches.
                    if(ItemSystemManager.Inst != null && ItemSystemManager.Inst.selectedItem != null)
                    {
                        target.SetActive(true);
                        return;
                    }
                    break;
            }
        }
        // Also reached for listed actions that have no case above, which therefore never activate
        // the target.
        target.SetActive(false);
    }

    #endregion
}
