// Pending until Player (with Character and Actor) compiles: then this file moves to tests/Game.Tests as it is.
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using TalneRex.Puzzle;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // World triggers, interactables and puzzles, driven by the player's collider through the fixed step.
    public class TriggersTests : EngineTest
    {
        static readonly Vector3 Outside = new Vector3(20f, 0f, 0f);

        [Fact]
        public void PlayerGetsColdInsideAColdTriggerAndStopsWhenItLeaves()
        {
            var player = MakePlayer(Outside);
            Place<ColdTrigger>(Vector3.zero, t => t.coldIncreaseBySecond = 10f, Box);

            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(0f, player.stats.Cold);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(1f);
            float inside = player.stats.Cold;
            Assert.InRange(inside, 8f, 11f);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(1f);
            Assert.InRange(player.stats.Cold, inside, inside + 0.3f);
        }

        [Fact]
        public void WarmTriggerStopsTheColdWhileThePlayerIsInIt()
        {
            var player = MakePlayer(Vector3.zero);
            Place<ColdTrigger>(Vector3.zero, t => t.coldIncreaseBySecond = 10f, new Vector3(40f, 4f, 4f));
            var warm = Place<WarmTrigger>(Vector3.zero, t => t.coldIncreaseMultiplier = 0f, Box);

            EngineLoop.RunSeconds(1f);
            Assert.True(warm.Acted);
            Assert.InRange(player.stats.Cold, 0f, 0.3f);

            player.transform.position = new Vector3(15f, 0f, 0f);
            EngineLoop.RunSeconds(1f);
            Assert.False(warm.Acted);
            Assert.Equal(1f, SyntaxHolder.coldIncreaseMultiplier);
            Assert.InRange(player.stats.Cold, 8f, 11f);
        }

        [Fact]
        public void FogTriggerThickensTheFogWhileThePlayerIsInsideAndRestoresIt()
        {
            var player = MakePlayer(Outside);
            RenderSettings.fogEndDistance = 300f;
            Place<TriggerFogOverride>(Vector3.zero, t => { t.overrideFogAmount = true; t.fogStartClamp = 5f; t.fogEndClamp = 40f; t.overrideTime = 0.5f; }, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(1f);
            Assert.Equal(40f, RenderSettings.fogEndDistance, 3);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(1f);
            Assert.Equal(300f, RenderSettings.fogEndDistance, 3);
        }

        [Fact]
        public void OnlyThePlayerSetsOffAPlayerTrigger()
        {
            MakePlayer(Outside);
            var shown = new GameObject("shown");
            shown.SetActive(false);
            var trigger = Place<TriggerToggleGameObjects>(Vector3.zero, t => t.gameObjects = new[] { shown }, Box);

            var crate = new GameObject("crate");
            crate.AddComponent<BoxCollider>();
            crate.AddComponent<Rigidbody>().useGravity = false;
            EngineLoop.RunSeconds(0.5f);
            Assert.False(shown.activeSelf);
            Assert.False(trigger.Acted);

            Player.Instance.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.True(shown.activeSelf);

            Player.Instance.transform.position = Outside;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(shown.activeSelf);
        }

        [Fact]
        public void ThePlayerIsOnlyRemovedAfterStayingOutForTheDelay()
        {
            var player = MakePlayer(Vector3.zero);
            var trigger = Place<ExternalTrigger>(Vector3.zero, t => t.delayRemove = 1f, Box);
            int exits = 0;
            trigger.onExitTriggerAction += () => exits++;
            EngineLoop.RunSeconds(0.2f);
            Assert.True(trigger.Acted);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.5f);
            Assert.True(trigger.DelayRemoving);
            Assert.Equal(0, exits);
            EngineLoop.RunSeconds(0.7f);
            Assert.Equal(1, exits);
            Assert.False(trigger.Acted);
        }

        [Fact]
        public void ALineOfSightTriggerWaitsUntilNothingStandsBetween()
        {
            var player = MakePlayer(new Vector3(0f, 0f, 3f));
            var eye = new GameObject("eye").transform;
            eye.position = new Vector3(0f, 1f, -6f);
            var wall = new GameObject("wall");
            wall.transform.position = new Vector3(0f, 1f, -3f);
            wall.AddComponent<BoxCollider>().size = new Vector3(6f, 6f, 0.5f);
            var trigger = Place<ExternalTrigger>(Vector3.zero, t =>
            {
                t.checkLineOfSight = true;
                t.lineOfSight.sightStart = eye;
                t.lineOfSight.requireLineOfSight = true;
                t.lineOfSight.hitLayers = ~0;
            }, new Vector3(8f, 8f, 8f));

            EngineLoop.RunSeconds(0.3f);
            Assert.False(trigger.Acted);

            UnityEngine.Object.Destroy(wall);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(trigger.Acted);
        }

        static PullSwitch MakePullSwitch(Blackboard blackboard)
        {
            return Place<PullSwitch>(Vector3.zero, p =>
            {
                p.blackboardOwner = blackboard;
                p.bvBoolReachMaxPower = "finished";
                p.totalSegment = 2;
                p.segmentPower = 10f;
                p.maxPushPower = 10f;
                p.bellRenderer = new GameObject("bell").AddComponent<MeshRenderer>();
                p.bellRenderer.transform.SetParent(p.transform, false);
                p.bellRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
                p.powerImage = new GameObject("meter").AddComponent<UnityEngine.UI.Image>();
                p.powerImage.material = new Material(Shader.Find("Standard"));
                p.pullswitchLight = new GameObject("light").AddComponent<Light>();
                p.pullSwitchCameraLookAtPositionTrans = p.transform;
                p.disableOnFinish = new[] { new GameObject("barrier") };
                Transform parent = p.transform;
                foreach (var part in "RootGlow/kao_sword_skelton_01/root/body/hand_r/additionalHandR/Bow".Split('/'))
                {
                    var child = new GameObject(part).transform;
                    child.SetParent(parent, false);
                    parent = child;
                }
                parent.gameObject.SetActive(false);
            }, Box);
        }

        [Fact]
        public void APullSwitchPushedToFullPowerFinishes()
        {
            var player = MakePlayer(Outside);
            var blackboard = new GameObject("ai").AddComponent<Blackboard>();
            var pullSwitch = MakePullSwitch(blackboard);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.True(pullSwitch._bellGlow);

            pullSwitch.PushIn(100f);
            Assert.Equal(1, pullSwitch.FinishedSegments);
            Assert.False(pullSwitch.ReachMaxPower);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(pullSwitch.disableOnFinish[0].activeSelf);

            pullSwitch.PushIn(100f);
            Assert.False(pullSwitch.ReachMaxPower);
            pullSwitch.PushIn(100f);
            Assert.True(pullSwitch.ReachMaxPower);
            Assert.True(blackboard.GetVariableValue<bool>("finished"));
            EngineLoop.RunSeconds(2f);
            Assert.False(pullSwitch.disableOnFinish[0].activeSelf);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(pullSwitch._syncPlayerHand);
        }

        [Fact]
        public void APullSwitchTakesThePlayerOnlyWhileItsBowIsPutAway()
        {
            MakePlayer(Vector3.zero);
            var pullSwitch = MakePullSwitch(new GameObject("ai").AddComponent<Blackboard>());
            var bow = pullSwitch.transform.Find("RootGlow/kao_sword_skelton_01/root/body/hand_r/additionalHandR/Bow").gameObject;
            bow.SetActive(true);

            EngineLoop.RunSeconds(0.2f);
            Assert.False(pullSwitch._syncPlayerHand);

            bow.SetActive(false);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(pullSwitch._syncPlayerHand);
        }

        [Fact]
        public void PullSwitchPowerDrainsWhileItIsNotFull()
        {
            MakePlayer(Outside);
            var pullSwitch = MakePullSwitch(new GameObject("ai").AddComponent<Blackboard>());
            pullSwitch.PushIn(50f);
            Assert.Equal(5f, pullSwitch.Power);
            EngineLoop.RunSeconds(5f);
            Assert.InRange(pullSwitch.Power, 3.9f, 4.1f);
        }

        [Fact]
        public void TheInteractInputRunsTheNearestInteractable()
        {
            var player = MakePlayer(Vector3.zero);
            var animator = new GameObject("door").AddComponent<Animator>();
            var lever = Place<InteractTriggerAnimation>(new Vector3(1f, 0f, 0f), i =>
            {
                i.targetAnimator = animator;
                i.interactTriggerParameters = new[] { "Open", "Close" };
                i.interactOffTime = 0.5f;
                i.gameObject.AddComponent<BoxCollider>();
            });
            var far = Place<InteractTriggerAnimation>(new Vector3(30f, 0f, 0f), i =>
            {
                i.targetAnimator = animator;
                i.interactTriggerParameters = new[] { "Open" };
                i.gameObject.AddComponent<BoxCollider>();
            });

            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(1, lever._currentIndex);
            Assert.Equal(0, far._currentIndex);
        }

        [Fact]
        public void APressurePlateIsPressedOnlyByEnoughMass()
        {
            var plate = Place<PuzzleTriggerMassDetect>(Vector3.zero, MassPlate, Box);
            var light = Crate(new Vector3(0f, 0f, 10f), 5f);
            var heavy = Crate(new Vector3(0f, 0f, -10f), 30f);

            light.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(plate.Success);

            heavy.transform.position = new Vector3(1f, 0f, 0f);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(plate.Success);
        }

        static void MassPlate(PuzzleTriggerMassDetect p)
        {
            p.massThreshold = 20f;
            p.pressurePlateVisual = new GameObject("visual").transform;
            p.upPoint = new GameObject("up").transform;
            p.downPoint = new GameObject("down").transform;
            p.downPoint.localPosition = new Vector3(0f, -0.2f, 0f);
            p.duration = 0.2f;
            p.failDelay = 1f;
        }

        static Rigidbody Crate(Vector3 position, float mass)
        {
            var go = new GameObject("crate");
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            var rb = go.AddComponent<Rigidbody>();
            rb.mass = mass;
            rb.useGravity = false;
            return rb;
        }

        [Fact]
        public void APuzzleMoverRunsToItsFinishPoint()
        {
            var start = new GameObject("start").transform;
            var finish = new GameObject("finish").transform;
            finish.position = new Vector3(0f, 5f, 0f);
            finish.localScale = new Vector3(2f, 2f, 2f);
            var mover = Place<PuzzleMover>(Vector3.zero, m =>
            {
                m.startWorldPoint = start;
                m.finishWorldPoint = finish;
                m.positionDuration = 1f;
                m.positionEaseType = DG.Tweening.Ease.Linear;
                m.scaleDuration = 0.5f;
                m.useSettings.rotation = false;
            });

            mover.PlayAll();
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(mover.transform.position.y, 2f, 3f);
            Assert.False(mover.done);
            EngineLoop.RunSeconds(0.7f);
            Assert.Equal(new Vector3(0f, 5f, 0f), mover.transform.position);
            Assert.Equal(new Vector3(2f, 2f, 2f), mover.transform.localScale);
            Assert.True(mover.done);
            Assert.True(mover.HasPlayed);
        }

        [Fact]
        public void APuzzleMoverDurationFollowsTheDistanceLeft()
        {
            var start = new GameObject("start").transform;
            var finish = new GameObject("finish").transform;
            finish.position = new Vector3(10f, 0f, 0f);
            var mover = Place<PuzzleMover>(Vector3.zero, m =>
            {
                m.startWorldPoint = start;
                m.finishWorldPoint = finish;
                m.positionDuration = 2f;
                m.positionDurationBasedOnDistance = true;
                m.useSettings.rotation = false;
                m.useSettings.scale = false;
            });
            mover.transform.position = new Vector3(5f, 0f, 0f);
            Assert.Equal(1f, mover.PlayWith(MoveType.All), 3);
        }

        [Fact]
        public void APuzzleIsSolvedWhenAllItsPlatesArePressed()
        {
            var chest = new GameObject("chest");
            chest.SetActive(false);
            var reward = new GameObject("reward").AddComponent<ShowChest>();
            reward.chest = chest;
            var plateA = Place<PuzzleTriggerMassDetect>(new Vector3(-10f, 0f, 0f), MassPlate, Box);
            var plateB = Place<PuzzleTriggerMassDetect>(new Vector3(10f, 0f, 0f), MassPlate, Box);
            var puzzle = Place<PuzzlePlayer>(Vector3.zero, p =>
            {
                p.conditionValues = new List<ActionEventTriggerValues>
                {
                    new ActionEventTriggerValues { GameObject = plateA.gameObject },
                    new ActionEventTriggerValues { GameObject = plateB.gameObject },
                };
                p.showOnSuccess = new[] { reward };
                p.requireOrder = new GameObject[0];
            });

            Crate(new Vector3(-10f, 0f, 0f), 25f);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(plateA.Success);
            Assert.False(chest.activeSelf);

            Crate(new Vector3(10f, 0f, 0f), 25f);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(puzzle._totalSuccess);
            Assert.True(chest.activeSelf);
        }
    }
}
