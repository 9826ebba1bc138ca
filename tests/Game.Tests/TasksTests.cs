/*
 * Runs the game's NodeCanvas action tasks inside real behaviour trees. RunTree builds an owner
 * with a blackboard, lets the caller seed its variables, attaches a tree that runs once and steps
 * three frames. Each test then reads blackboard variables to check rounding, saving and loading
 * through PlayerPrefs, random points inside an area, and float rescaling.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The game's own behaviour tree tasks, run by a tree owner through the loop.
    public class TasksTests : EngineTest
    {
        /// <summary>
        /// The owner is built inactive so the blackboard is seeded and the tree assigned before it
        /// enables. With repeat off the tree runs once, and three frames give it time to start and
        /// finish.
        /// </summary>
        static Blackboard RunTree(BTNode root, System.Action<Blackboard> setup)
        {
            var go = new GameObject("Owner");
            go.SetActive(false);
            var bb = go.AddComponent<Blackboard>();
            setup(bb);
            go.AddComponent<BehaviourTreeOwner>().behaviour = new BehaviourTree(root) { repeat = false };
            go.SetActive(true);
            EngineLoop.Run(3);
            return bb;
        }

        [Fact]
        public void ABlackboardSavedByOneTreeIsLoadedAndRoundedByAnother()
        {
            // First tree: 2.6 rounded down is 2, which is then saved under camp. Second tree: 0.4
            // is seeded, overwritten with the loaded 2 and rounded up, and stays 2. Had the load
            // not happened, 0.4 would have rounded up to 1.
            RunTree(new Sequencer(
                new ActionNode(new RoundFloat { value = new BBParameter<float> { name = "Stamina" }, Operation = RoundMethod.Down }),
                new ActionNode(new SaveBlackboard { saveKey = "camp" })), bb => bb.AddVariable("Stamina", 2.6f));
            Assert.True(PlayerPrefs.HasKey("camp"));

            var loaded = RunTree(new Sequencer(
                new ActionNode(new LoadBlackboard { saveKey = "camp" }),
                new ActionNode(new RoundFloat { value = new BBParameter<float> { name = "Stamina" }, Operation = RoundMethod.Up })),
                bb => bb.AddVariable("Stamina", 0.4f));
            Assert.Equal(2f, loaded.GetVariableValue<float>("Stamina"));
        }

        [Fact]
        public void NothingIsLoadedOrRoundedWhenTheSaveKeyIsMissing()
        {
            // The load finds nothing for an unsaved key, and the Sequencer stops at the failure,
            // so RoundFloat never runs and 0.4 is not rounded up to 1.
            var bb = RunTree(new Sequencer(
                new ActionNode(new LoadBlackboard { saveKey = "never saved" }),
                new ActionNode(new RoundFloat { value = new BBParameter<float> { name = "Stamina" }, Operation = RoundMethod.Up })),
                b => b.AddVariable("Stamina", 0.4f));
            Assert.Equal(0.4f, bb.GetVariableValue<float>("Stamina"));
        }

        [Fact]
        public void RandomAreaPicksPointsInsideItsBox()
        {
            var area = Make<TalneRex.RandomArea>("Clearing");
            area.transform.position = new Vector3(50f, 0f, 50f);
            // A box centred at (50, 0, 50) and sized 10 by 0 by 4 spans x 45–55 and z 48–52, and
            // its zero height keeps y at 0. Twenty one-shot trees sample twenty points.
            area.size = new Vector3(10f, 0f, 4f);
            for (int i = 0; i < 20; i++)
            {
                var bb = RunTree(new ActionNode(new RandomArea
                {
                    randomArea = new BBParameter<TalneRex.RandomArea> { value = area },
                    storeResult = new BBParameter<Vector3> { name = "Spot" }
                }), b => b.AddVariable("Spot", Vector3.zero));
                Vector3 spot = bb.GetVariableValue<Vector3>("Spot");
                Assert.InRange(spot.x, 45f, 55f);
                Assert.Equal(0f, spot.y);
                Assert.InRange(spot.z, 48f, 52f);
            }
        }

        [Fact]
        public void ScaleFloatWritesItsTargetVariableAndLeavesTheSourceAsItWas()
        {
            // Maps the range 0–10 onto 0–1, so Speed 5 gives Blend 0.5 and Speed itself stays 5.
            var bb = RunTree(new ActionNode(new ScaleFloat
            {
                value = new BBParameter<float> { name = "Speed" },
                target = new BBParameter<float> { name = "Blend" },
                sourceMin = 0f, sourceMax = 10f, resultMin = 0f, resultMax = 1f
            }), b => { b.AddVariable("Speed", 5f); b.AddVariable("Blend", 0f); });
            Assert.Equal(0.5f, bb.GetVariableValue<float>("Blend"));
            Assert.Equal(5f, bb.GetVariableValue<float>("Speed"));
        }
    }
}
