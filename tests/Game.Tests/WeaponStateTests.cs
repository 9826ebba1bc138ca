/*
 * Tests of animator state behaviours that act on the player's weapon: one changes the blade's mass
 * while a state plays and restores it afterwards, and another turns the weapon trail on for a
 * window inside the state. Wield builds the player inactive and wires the animator, fire system,
 * item, trail and blade before activating it, then steps once so start-up code runs with every
 * reference set. The last test wires the player by hand to show that the melee equipment slot is
 * used when no weapon is held.
 */
using UnityEngine;
using XftWeapon;
using Xunit;

namespace Game.Tests
{
    public class WeaponStateTests : EngineTest
    {
        // A player holding a blade item, whose animator swings it in a "Swing" state carrying the given behaviours.
        static (Player player, Item item, MeleeWeaponPointArraySweepHit blade, XWeaponTrail trail) Wield(params StateMachineBehaviour[] behaviours)
        {
            var go = new GameObject("Player");
            // The player stays inactive until the animator, item and blade are assigned, so none
            // of its start-up code sees missing references.
            go.SetActive(false);
            go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Idle", 1f, true).AddState(0, "Swing", 1f, false, null, behaviours).AddTransition(0, "Swing", "Idle");
            var player = go.AddComponent<Player>();
            MakeFireSystem();
            var item = Make<Item>("Sword");
            item.weaponTrail = item.gameObject.AddComponent<XWeaponTrail>();
            var blade = item.gameObject.AddComponent<MeleeWeaponPointArraySweepHit>();
            // A blade mass of 2 is the baseline that the tests expect back once the state ends.
            blade.mass = 2f;
            item.weaponFunctionality = blade;
            player.currentWeaponItem = item;
            go.SetActive(true);
            EngineLoop.Step();
            return (player, item, blade, item.weaponTrail);
        }

        [Fact]
        public void ASwingStateLightensTheHeldBladeAndShowsItsTrailOnlyThroughTheSwing()
        {
            var mass = ScriptableObject.CreateInstance<ModifyWeaponMassBehavior>();
            mass.massWhileInState = 0.5f;
            mass.weaponMassBelowOneMultiply = true;
            var fade = ScriptableObject.CreateInstance<FadeWeaponTrailBehavior>();
            fade.fadeIn = true; fade.fadeInTime = 0.2f;
            fade.fadeOut = true; fade.fadeOutTime = 0.8f;
            var w = Wield(mass, fade);
            // The trail is switched off first, so Emit starts false and any later true comes from
            // the fade behaviour.
            w.trail.Deactive();

            w.player.Animator.Play("Swing");
            EngineLoop.RunSeconds(0.1f);
            // Below one with weaponMassBelowOneMultiply, 0.5 scales the blade's mass instead of
            // replacing it: 2 × 0.5 = 1.
            Assert.Equal(1f, w.blade.mass);
            // At 0.1 s the 0.2 s fade-in has not finished, so the trail is not emitting yet.
            Assert.False(w.trail.Emit);

            EngineLoop.RunSeconds(0.3f);
            // At 0.4 s the fade-in is over and the trail emits. At 0.9 s it has stopped again, in
            // line with the 0.8 s fade-out time.
            Assert.True(w.trail.Emit);

            EngineLoop.RunSeconds(0.5f);
            Assert.False(w.trail.Emit);
            Assert.Equal(1f, w.blade.mass);

            EngineLoop.RunSeconds(0.3f);
            // After 1.2 s in all, the Swing state has handed over to Idle and the blade's mass is
            // back to 2.
            Assert.True(w.player.Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Assert.Equal(2f, w.blade.mass);
        }

        [Fact]
        public void AMassAboveOneReplacesTheBladesMassWhileInTheState()
        {
            var mass = ScriptableObject.CreateInstance<ModifyWeaponMassBehavior>();
            // A value above one is not multiplied even with the flag set: the mass becomes 5, not
            // 2 × 5 = 10.
            mass.massWhileInState = 5f;
            mass.weaponMassBelowOneMultiply = true;
            var w = Wield(mass);

            w.player.Animator.Play("Swing");
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(5f, w.blade.mass);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(2f, w.blade.mass);
        }

        [Fact]
        public void WithoutAWeaponInHandTheBladeEquippedAsMeleeIsLightened()
        {
            var mass = ScriptableObject.CreateInstance<ModifyWeaponMassBehavior>();
            mass.massWhileInState = 3f;
            var go = new GameObject("Player");
            go.SetActive(false);
            go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Idle", 1f, true).AddState(0, "Swing", 1f, false, null, mass);
            var player = go.AddComponent<Player>();
            MakeFireSystem();
            var item = Make<Item>("Axe");
            var blade = item.gameObject.AddComponent<MeleeWeaponPointArraySweepHit>();
            item.weaponFunctionality = blade;
            // No weapon is in hand here; the blade is reached only through the Melee slot of the
            // player's equipment, indexed by the enum's integer value.
            player.CharacterEquipment.itemsEquipped[(int)TalneRex.Data.EquipLocationType.Melee] = item;
            go.SetActive(true);
            EngineLoop.Step();

            player.Animator.Play("Swing");
            EngineLoop.Step();
            // Without the multiply flag, 3 simply replaces the blade's mass, and one step after
            // Play is enough to see it.
            Assert.Equal(3f, blade.mass);
        }
    }
}
