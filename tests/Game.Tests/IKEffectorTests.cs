/*
 * Checks that an animator state carrying a FadeFBBIKBehavior drives the left-hand effector's
 * position weight through FadeFBBIK along the group's curve. The curve rises from 0 to 1 at half
 * the state's one-second length and falls back to 0. Blocks of 15 frames sample the weight near
 * 0.5, 1 and 0.5 again.
 */
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class IKEffectorTests : EngineTest
    {
        // An attack state: its left hand IK fades in and out along the curve over the state's time.
        [Fact]
        public void AttackStateFadesTheHandEffectorAlongItsCurve()
        {
            var fade = ScriptableObject.CreateInstance<FadeFBBIKBehavior>();
            fade.ikGroups = new[]
            {
                new FadeFBBIKBehavior.IKGroup
                {
                    triggerName = "Smash", target = FadeFBBIKBehavior.IKTarget.LeftHand, fadeHeightThreshold = 1f, stopTrackingTime = 1f,
                    ikPositionFade = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f))
                }
            };
            // A single state named "Smash" on layer 0, one second long, carrying the fade
            // behaviour; triggerName matches the state's name.
            var controller = new RuntimeAnimatorController().AddLayer("Base Layer").AddState(0, "Smash", 1f, false, null, fade);
            var enemy = new GameObject("Enemy");
            enemy.AddComponent<Animator>().runtimeAnimatorController = controller;
            var rig = new GameObject("Rig");
            rig.transform.SetParent(enemy.transform, false);
            var ik = rig.AddComponent<FullBodyBipedIK>();
            ik.solver.leftHandEffector.bone = new GameObject("HandL").transform;
            // FadeFBBIK sits on a child rig, while the Animator that plays the state is on the
            // parent enemy object.
            rig.AddComponent<FadeFBBIK>().fullBodyBipedIK = ik;

            EngineLoop.Step();
            EngineLoop.Run(15);
            // The flat-tangent keys give 0.5 a quarter of the way through, so these weights place
            // 15 frames at about a quarter second: 0.25 s gives 0.5, 0.5 s gives 1, and 0.75 s
            // gives 0.5.
            Assert.InRange(ik.solver.leftHandEffector.positionWeight, 0.45f, 0.55f);
            EngineLoop.Run(15);
            Assert.InRange(ik.solver.leftHandEffector.positionWeight, 0.95f, 1f);
            EngineLoop.Run(15);
            Assert.InRange(ik.solver.leftHandEffector.positionWeight, 0.45f, 0.55f);
        }
    }
}
