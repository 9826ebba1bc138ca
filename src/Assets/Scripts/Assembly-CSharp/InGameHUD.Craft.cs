using System;
using DG.Tweening;
using TalneRex.Data;
using UnityEngine;

// The HUD fading out during an inventory action (sleeping), and the craft bar that hands the action's result to the player.
public partial class InGameHUD
{
    [Serializable]
    public class CraftProgressBarHUD
    {
        // The action is done: its stat changes go to the crafter, the item used up goes, and the caller hears of the slot.
        public void CraftSuccessful(GameObject inCrafter, ItemData inItemData, StaticDataType inItemType, float inHunger, float inHealth,
            float inExhaustion, float inCold, bool inTryEquip, string inItemID, SRBlueprint inAdditiveBlueprint, SRBlueprint inBlueprint,
            EquipLocationType inEquipLocationType, ObjectData inEquipData, float inCraftDurabilityBonus, InventorySlot inInventorySlot,
            ItemData inDestroyItemData, Action<InventorySlot> inUseCompleteCallback)
        {
            Player player = inCrafter != null ? inCrafter.GetComponent<Player>() : null;
            if (player != null)
            {
                Player.StatSet stats = player.stats.current;
                stats.hunger.value += inHunger;
                stats.health.value += inHealth;
                stats.exhaustion.value += inExhaustion;
                stats.cold.value += inCold;
            }
            if (inDestroyItemData != null)
                inDestroyItemData.Destroy();
            inUseCompleteCallback?.Invoke(inInventorySlot);
        }
    }

    public CraftProgressBarHUD _craftProgressBarHUD = new CraftProgressBarHUD();

    public void Fade(float inTime)
    {
        KillTween();
        _fadeTweener = CanvasGroup.DOFade(0f, inTime);
    }

    public void UnFade(float inTime)
    {
        KillTween();
        _fadeTweener = CanvasGroup.DOFade(1f, inTime);
    }
}
