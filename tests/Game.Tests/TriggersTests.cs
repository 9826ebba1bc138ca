/*
 * Tests place trigger and puzzle components with Place (position, configuring callback, optional
 * box size), move the player or gravity-free rigidbody crates in and out, advance the engine loop
 * and assert. The assertions cover player stats, render settings, toggled objects and the
 * components' own state. Helpers build shared fixtures: MakePullSwitch, MassPlate, Crate,
 * CrateItem, Campfire and PressInteract. Some tests read or reset static state, such as
 * SyntaxHolder.coldIncreaseMultiplier and DataManager._instance; the difficulty test resets the
 * latter in a finally block.
 */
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
        /// <summary>
        /// The point the tests move the player to when it should be outside a trigger placed at the
        /// origin with the Box size.
        /// </summary>
        static readonly Vector3 Outside = new Vector3(20f, 0f, 0f);

        [Fact]
        public void PlayerGetsColdInsideAColdTriggerAndStopsWhenItLeaves()
        {
            var player = MakePlayer(Outside);
            Place<ColdTrigger>(Vector3.zero, t => t.coldIncreaseBySecond = 10f, Box);

            // Outside, no cold builds up. A second inside at 10 per second gives 8 to 11.
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(0f, player.stats.Cold);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(1f);
            float inside = player.stats.Cold;
            Assert.InRange(inside, 8f, 11f);

            // After leaving, cold may rise by at most 0.3 more in a second.
            player.transform.position = Outside;
            EngineLoop.RunSeconds(1f);
            Assert.InRange(player.stats.Cold, inside, inside + 0.3f);
        }

        // A warm area inside a cold one: the player's own cold (a random 1 to 3 a second) and the area's stop while inside,
        // the area warms by 4 a second and, after a second there, the cold recovers 6 a second more.
        [Fact]
        public void AWarmAreaInsideAColdOneStopsTheColdAndWarmsThePlayer()
        {
            // The player starts at x 15, outside the warm box but inside the 40-wide cold box.
            // After a second, cold is the area's 10 plus the player's own 1 to 3, asserted within
            // 10 to 14.
            var player = MakePlayer(new Vector3(15f, 0f, 0f));
            var exhaustion = MakeExhaustion(player);
            exhaustion.coldIncreaseBySecond = 2f;
            exhaustion._coldResist = 1f;
            exhaustion.coldLoseHealthMultiplier = 1f;
            exhaustion._coldRecoverDelay = 1f;
            exhaustion.coldRecoverRate = 6f;
            Place<ColdTrigger>(Vector3.zero, t => t.coldIncreaseBySecond = 10f, new Vector3(40f, 4f, 4f));
            var warm = Place<WarmTrigger>(Vector3.zero, t => { t.coldIncreaseMultiplier = 0f; t.coldDecreaseBySecond = 4f; }, Box);

            EngineLoop.RunSeconds(1f);
            float cold = player.stats.Cold;
            Assert.InRange(cold, 10f, 14f);

            // A second inside the warm area lowers cold by about 4. In the next second the
            // recovery delay has passed, so it falls by 4 + 6 = 10. From roughly 8 that goes below
            // zero, and cold is held at 0.
            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(1f);
            Assert.True(warm.Acted);
            Assert.InRange(player.stats.Cold, cold - 4.5f, cold - 3.2f);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(0f, player.stats.Cold);

            // Back at x 15, the warm area has let go, the global multiplier is back to 1, and cold
            // builds again from 0 to the same 10 to 14 in a second.
            player.transform.position = new Vector3(15f, 0f, 0f);
            EngineLoop.RunSeconds(1f);
            Assert.False(warm.Acted);
            Assert.Equal(1f, SyntaxHolder.coldIncreaseMultiplier);
            Assert.InRange(player.stats.Cold, 10f, 14f);
        }

        // Leaving a colder area before its multiplier has eased in: the multiplier eases back to 1 and stays there.
        [Fact]
        public void AColdAreaLeftEarlyGivesBackTheNormalColdMultiplier()
        {
            var player = MakePlayer(Vector3.zero);
            Place<TriggerWeatherOverride>(Vector3.zero, t =>
            {
                t.m_IntensityOverrideIndex = -1;
                t.increaseColdEffect = true;
                t.coldIncreaseMultiplier = 3f;
                t.duration = 0.5f;
            }, Box);

            // The player stays inside for a second, then spends five seconds outside before the
            // multiplier is checked.
            EngineLoop.RunSeconds(1f);
            player.transform.position = Outside;
            EngineLoop.RunSeconds(5f);
            Assert.Equal(1f, SyntaxHolder.coldIncreaseMultiplier);
        }

        // Past 50 the cold shakes the player; each shake, coming round every half second, costs 5 health a moment after it.
        [Fact]
        public void DeepColdCostsHealthAtEachShake()
        {
            var player = MakePlayer(Vector3.zero);
            var exhaustion = MakeExhaustion(player);
            Place<ColdTrigger>(Vector3.zero, t => t.coldIncreaseBySecond = 100f, Box);

            // At 100 per second, 0.5 s brings cold only to about 50, so health is untouched. The
            // 90 at 2 s is two shakes at 5 each, and the Cold effect is queued.
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(100f, player.stats.Health);
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(90f, player.stats.Health);
            Assert.Contains(Exhaustion.ExEffects.Cold, exhaustion._effectQueue);
        }

        // A shake that costs more than the player has left takes the player down to the threshold, no lower and no higher.
        [Fact]
        public void AColdShakeCostingMoreThanTheHealthLeftStopsAtTheThreshold()
        {
            var player = MakePlayer(Vector3.zero);
            var exhaustion = MakeExhaustion(player);
            // Each shake would cost 30 while the player has 20 left, so the asserted 10 is the
            // threshold the loss stops at.
            exhaustion.coldLoseHealthAmount = AnimationCurve.Constant(0f, 1f, 30f);
            exhaustion.coldLoseHealthTime = AnimationCurve.Linear(0f, 0f, 60f, 1f);
            player.stats.current.health.value = 20f;
            Place<ColdTrigger>(Vector3.zero, t => t.coldIncreaseBySecond = 100f, Box);

            EngineLoop.RunSeconds(2f);
            Assert.Equal(10f, player.stats.Health);
        }

        [Fact]
        public void FogTriggerThickensTheFogWhileThePlayerIsInsideAndRestoresIt()
        {
            var player = MakePlayer(Outside);
            // Fog ends at 300 before entry. A second inside, longer than the 0.5 s override time,
            // clamps it to 40, and a second outside restores 300. Both are compared to three
            // decimal places.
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

            // The crate has a gravity-free rigidbody and sits at the origin inside the box, yet it
            // must neither show the object nor set Acted. Only the player does.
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
            // Entering sets Acted. After leaving, at 0.5 s the 1 s removal delay is still running
            // and no exit has fired; at 1.2 s one exit has fired and Acted is cleared.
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

        // The sight is checked as the player enters: a player who came in behind the wall is taken only on coming in again once it is gone.
        [Fact]
        public void ALineOfSightTriggerWaitsUntilNothingStandsBetween()
        {
            var player = MakePlayer(new Vector3(0f, 0f, 3f));
            var eye = new GameObject("eye").transform;
            // The eye at z -6 and the player at z 3 have the wall at z -3 between them. The 8-unit
            // box covers both the player and the wall, and hitLayers ~0 lets the ray hit every
            // layer.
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

            // Removing the wall alone does not set the trigger off. Only leaving and entering
            // again with a clear line does.
            UnityEngine.Object.Destroy(wall);
            EngineLoop.RunSeconds(0.3f);
            Assert.False(trigger.Acted);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.1f);
            player.transform.position = new Vector3(0f, 0f, 3f);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(trigger.Acted);
        }

        /// <summary>
        /// Builds a pull switch with two segments of 10 power each and a maximum push of 10,
        /// writing "finished" to the given blackboard. Its bell, meter and light are given
        /// materials or components, and one object is listed for disabling on finish. The nested
        /// chain of children ends in "Bow", which is left inactive here.
        /// </summary>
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
            // With the player inside, the bell glows.
            Assert.True(pullSwitch._bellGlow);

            // A push of 100 completes one segment without reaching max power, and half a second
            // later the barrier is still active. The second push is still short, and the third
            // reaches max power and sets the blackboard flag. Two seconds after that the barrier
            // is off.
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
            // Finished, it stays at full power.
            Assert.True(pullSwitch.ReachMaxPower);

            // Once the player has left, the switch no longer syncs the player's hand.
            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(pullSwitch._syncPlayerHand);
        }

        // The player who entered the pull switch holds it in the pull switch state; each dash pushes in as far as the body is
        // pushed there, until the switch is at full power.
        [Fact]
        public void DashPushesOfThePlayerHoldingAPullSwitchBringItToFullPower()
        {
            // The player's controller has an Idle state and a PullSwitchHolding state that carries
            // the pull switch behaviour.
            var player = MakePlayer(Outside, go => go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddLayer("Base Layer").AddState(0, "Idle", 1f, true)
                .AddState(0, "PullSwitchHolding", 1f, true, null, ScriptableObject.CreateInstance<PullSwitchBehavior>()));
            var pullSwitch = MakePullSwitch(new GameObject("ai").AddComponent<Blackboard>());
            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);

            // Each round puts the player back in the holding state, then presses dash for one step
            // and releases it. Five such dash pushes must bring the switch to full power.
            for (int push = 0; push < 5; push++)
            {
                player.Animator.Play("PullSwitchHolding");
                EngineLoop.Step();
                Input.SetButton(player.m_actionDash, true);
                EngineLoop.Step();
                Input.SetButton(player.m_actionDash, false);
            }

            Assert.True(pullSwitch.ReachMaxPower);
        }

        [Fact]
        public void APullSwitchTakesThePlayerOnlyWhileItsBowIsPutAway()
        {
            var player = MakePlayer(Vector3.zero);
            var pullSwitch = MakePullSwitch(new GameObject("ai").AddComponent<Blackboard>());
            // The path matches the chain MakePullSwitch builds, so this finds the Bow object
            // there.
            var bow = pullSwitch.transform.Find("RootGlow/kao_sword_skelton_01/root/body/hand_r/additionalHandR/Bow").gameObject;
            bow.SetActive(true);

            EngineLoop.RunSeconds(0.2f);
            Assert.False(pullSwitch._syncPlayerHand);

            // With the bow put away, the player must leave and come back in before the switch
            // takes them.
            bow.SetActive(false);
            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.1f);
            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.True(pullSwitch._syncPlayerHand);
        }

        [Fact]
        public void PullSwitchPowerDrainsWhileItIsNotFull()
        {
            MakePlayer(Outside);
            var pullSwitch = MakePullSwitch(new GameObject("ai").AddComponent<Blackboard>());
            // Worked number: a push of 50 gives power 5, a tenth of the push. Over 5 s the power
            // drains to about 4, roughly 0.2 a second.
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
            // The lever at x 1 is near the player at the origin, while the other interactable at x
            // 30 is far. One interact press must advance only the lever's index, from 0 to 1.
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
            // With a threshold of 20, the 5 kg crate alone leaves the plate unpressed, and adding
            // the 30 kg crate presses it.
            var plate = Place<PuzzleTriggerMassDetect>(Vector3.zero, MassPlate, Box);
            var light = Crate(new Vector3(0f, 0f, 10f), 5f);
            var heavy = Crate(new Vector3(0f, 0f, -10f), 30f);

            light.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(plate.Success);

            heavy.transform.position = new Vector3(1f, 0f, 0f);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(plate.Success);

            // Turned off and on again with the crates still on it, the plate weighs them again.
            plate.gameObject.SetActive(false);
            EngineLoop.RunSeconds(0.2f);
            plate.gameObject.SetActive(true);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(plate.Success);
        }

        [Fact]
        public void AnItemPutOnAPressurePlateTurnsOffThePlatesItCarries()
        {
            // The carried plate is parented to the item, keeping its world position, so it moves
            // with the item onto the main plate. There its component must be disabled.
            MakeFireSystem();
            Place<PuzzleTriggerMassDetect>(Vector3.zero, MassPlate, Box);
            var item = Crate(new Vector3(0f, 0f, 10f), 5f).gameObject.AddComponent<CraftMaterial>();
            var carried = Place<PuzzleTriggerMassDetect>(new Vector3(0f, 0f, 10f), MassPlate, Box);
            carried.transform.SetParent(item.transform, true);
            item.gameObject.SetActive(true); // items hide themselves on waking; placed in the world they show

            item.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(carried.enabled);
        }

        [Fact]
        public void TheNornPuzzleShowsWhatItsPressedPlatesCountUpTo()
        {
            var plate = Place<PuzzleTriggerMassDetect>(Vector3.zero, MassPlate, Box);
            var door = new GameObject("door");
            door.SetActive(false);
            // The door is shown once the count of pressed plates reaches 1. The 30 kg crate placed
            // at x 1 presses the only plate.
            Place<PuzzleNornPuzzle>(Outside, n =>
            {
                n.pressurePlates = new[] { plate };
                n.setActiveBasedOnSuccessAmount = new[] { new PuzzleNornPuzzle.GameObjectWithCount { go = door, count = 1 } };
            });

            EngineLoop.RunSeconds(0.2f);
            Assert.False(door.activeSelf);
            Crate(new Vector3(1f, 0f, 0f), 30f);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(door.activeSelf);
        }

        /// <summary>
        /// Shared pressure plate setup: a threshold of 20, a visual moved between an up point and a
        /// down point 0.2 below it in 0.2 s, and a 1 s fail delay.
        /// </summary>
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

        /// <summary>
        /// A 1-unit box collider with a rigidbody of the given mass and gravity off, so the crate
        /// stays where it is put and enters triggers only when moved.
        /// </summary>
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
        public void AWeightButtonMovesItsObjectsWhileWeighedDown()
        {
            var gate = new GameObject("gate").transform;
            var button = new GameObject("button");
            button.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
            var weight = button.AddComponent<WeightButton>();
            // The gate moves from y 0 to y 3 at speed 3, which takes about 1 s; the test waits 1.5
            // s.
            weight.affectedObjects = new[] { new WeightButton.ReactiveObjects { transform = gate, offPosition = Vector3.zero, onPosition = new Vector3(0f, 3f, 0f), speed = 3f } };

            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(Vector3.zero, gate.position);

            // The crate's unit box spans y 0 to 1, so it touches the top of the button's 0.2-high
            // box.
            var crate = Crate(new Vector3(0f, 0.5f, 0f), 10f);
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(new Vector3(0f, 3f, 0f), gate.position);
        }

        [Fact]
        public void AWeightButtonLetsItsObjectsBackOnceTheWeightIsTakenOff()
        {
            var gate = new GameObject("gate").transform;
            var button = new GameObject("button");
            button.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
            button.AddComponent<WeightButton>().affectedObjects = new[] { new WeightButton.ReactiveObjects { transform = gate, offPosition = Vector3.zero, onPosition = new Vector3(0f, 3f, 0f), speed = 3f } };
            var crate = Crate(new Vector3(0f, 0.5f, 0f), 10f);
            EngineLoop.RunSeconds(1.5f);

            // With the crate gone, the gate must return to y 0 within 1.5 s.
            crate.transform.position = Outside;
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(Vector3.zero, gate.position);
        }

        [Fact]
        public void AWeakHitTurnsAPuzzlePieceOffAndAHardOneSendsItsMoverToTheMagnet()
        {
            Make<Camera>().tag = "MainCamera";
            Make<LevelManager>();
            var magnet = Place<PuzzleDamageableObjectMagnet>(new Vector3(0f, 5f, 0f));
            var mover = Place<PuzzleMover>(Vector3.zero, m => { m.tag = "PuzzleGameObject"; m.targetMagnet = magnet; m.positionDuration = 0.5f; });
            var off = new GameObject("off");
            off.SetActive(false);
            // A hit must deal 10 to succeed. A failed hit shows the off object after 0.2 s.
            var piece = Place<PuzzleDamageableObject>(Vector3.zero, p => { p.requireDamageAmount = 10f; p.offStateGO = off; p.waitToSetUnsuccessfulTime = 0.2f; });
            var hitter = Make<HitRandomPuzzleDamageableObjects>();
            hitter.pdos = new[] { piece };

            // A hit of 5 is below the 10 required. After 0.3 s the off object is shown, and the
            // mover has not moved.
            hitter.hitDamage = 5f;
            hitter.HitRandomPDO();
            EngineLoop.RunSeconds(0.3f);
            Assert.True(off.activeSelf);
            Assert.Equal(Vector3.zero, mover.transform.position);

            // A hit of 20 succeeds. Within 0.7 s, past the 0.5 s position duration, the mover sits
            // on the magnet.
            hitter.hitDamage = 20f;
            hitter.HitRandomPDO();
            EngineLoop.RunSeconds(0.7f);
            Assert.Equal(magnet.transform.position, mover.transform.position);
        }

        // A piece that updates is ticked by the puzzle manager's fixed step: a piece that hit a magnet is pulled towards it.
        [Fact]
        public void APuzzlePieceThatHitAMagnetIsPulledTowardsItInThePuzzleManagersFixedStep()
        {
            Make<Camera>().tag = "MainCamera";
            Make<LevelManager>();
            var puzzles = Make<TalneRex.Manager.PuzzleSystemManager>();
            // The manager's Init coroutine is started by hand before the piece is placed.
            puzzles.StartCoroutine(puzzles.Init());
            Place<PuzzleMover>(Vector3.zero, m => m.tag = "PuzzleGameObject");
            var magnet = Place<PuzzleDamageableObjectMagnet>(new Vector3(5f, 0f, 0f));
            // The magnet is 5 units along x, and the piece is pushed toward it with force 5. Only
            // its x position is checked, 0.3 to 1 after 0.2 s.
            var piece = Place<PuzzleDamageableObjectWithUpdate>(Vector3.zero, p =>
            {
                p.rb = p.gameObject.AddComponent<Rigidbody>();
                p.upwardForce = Vector3.up;
                p.addForceOnUpdateTowardsMagnet = 5f;
                p._hitMagnets.Add(magnet);
            });

            EngineLoop.RunSeconds(0.2f);
            Assert.InRange(piece.transform.position.x, 0.3f, 1f);
        }

[Fact]
        public void AnItemIdPuzzleTriggerSucceedsOnlyWithItsOwnItemInside()
        {
            MakeFireSystem();
            var trigger = Place<PuzzleTriggerItemId>(Vector3.zero, t => t.itemId = "Idol", Box);
            // The rock's id does not match the trigger's "Idol", so it leaves the trigger
            // unsolved, while the idol solves it.
            Item rock = CrateItem("Rock"), idol = CrateItem("Idol");

            rock.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(trigger.Success);

            idol.transform.position = new Vector3(1f, 0f, 0f);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(trigger.Success);
        }

        // The idol comes from the puzzle pool, so destroying it on the puzzle's finish puts it back there.
        [Fact]
        public void AnItemIdPuzzleTriggerBringsItsDestroyedItemBackWhenARespawnStarts()
        {
            MakeFireSystem();
            Item idol = CrateItem("Idol");
            idol.gameObject.SetActive(false);
            // The idol template is deactivated, and a copy is spawned from the pool at the origin,
            // inside the trigger.
            PoolManager.TryGetPoolManager().SpawnObject<Item>(idol.transform, Vector3.zero, Quaternion.identity).gameObject.SetActive(true);
            var trigger = Place<PuzzleTriggerItemId>(Vector3.zero, t =>
            {
                t.itemId = "Idol";
                t.destroyItemOnPuzzleFinish = true;
                t.destroyItemEffect = new PoolNames.PoolManagerObj { transform = new GameObject("Dust").transform };
                t._itemPosition = Outside;
                t._itemRotation = Quaternion.identity;
            }, Box);

            // After the item is destroyed and a respawn has started, four frames must bring back
            // an active item with the "Idol" id at the stored position.
            trigger.DestroyItem();
            trigger.OnRespawnStarted();
            EngineLoop.Run(4);

            Assert.NotNull(trigger._item);
            Assert.Equal("Idol", trigger._item.staticDataID);
            Assert.True(trigger._item.gameObject.activeSelf);
            Assert.Equal(Outside, trigger._item.transform.position);
        }

        static Item CrateItem(string id)
        {
            // Each item is a 1 kg gravity-free crate at Outside with its id set.
            var item = Crate(Outside, 1f).gameObject.AddComponent<Item>();
            item.staticDataID = id;
            item.gameObject.SetActive(true);
            return item;
        }

        [Fact]
        public void PullingATetheredObjectSteersThePlayerUntilTheSlowMotionShotFires()
        {
            MakePlayer(Outside, go =>
            {
                // The player gets a body child holding the grounder and an animator with two
                // layers, plus a PlayerController.
                var body = new GameObject("Body");
                body.transform.SetParent(go.transform, false);
                body.AddComponent<RootMotion.FinalIK.GrounderFBBIK>();
                body.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer").AddLayer("Axe Layer");
                go.AddComponent<PlayerController>();
            });
            var spawner = new GameObject("spawner");
            spawner.SetActive(false);
            var tether = Place<TriggerPullableTetheredObject>(Vector3.zero, t =>
            {
                t.pullHeightTarget = new GameObject("height").transform;
                t.targetCCDIK = t.gameObject.AddComponent<RootMotion.FinalIK.CCDIK>();
                t.capsuleCollider = t.gameObject.AddComponent<CapsuleCollider>();
                t.meleeAttackReturnProjectileSpawner = spawner.AddComponent<MeleeAttackReturnProjectileSpawner>();
                t.meleeAttackReturnProjectileSpawner.spawnPoint = spawner.transform;
                t.meleeAttackReturnProjectileSpawner.projectile = new PoolNames.PoolManagerObj { transform = new GameObject("ball").transform };
                t.useTimeDilation = true;
                // A shot needs at least 1 s of pulling. It uses time dilation and despawns the
                // tether once fired.
                t.minTimeRequiredToShoot = 1f;
                t.despawnOnFired = true;
            }, Box);
            var motor = PlayerController.Instance.cMotor;

            Player.Instance.transform.position = Vector3.zero;
            // Entering hands the motor's movement to Target control aimed at the tether, and sets
            // the capsule radius to the pull radius. About a second later the shot has fired, the
            // motor is back to Manual and the tether is gone.
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(CharacterMotor.MovementControl.Target, motor.movementControl);
            Assert.Equal(tether.transform, motor.movementTarget);
            Assert.Equal(tether.triggerPullRadius, tether.capsuleCollider.radius);

            EngineLoop.RunSeconds(1f);
            Assert.Equal(CharacterMotor.MovementControl.Manual, motor.movementControl);
            Assert.False(tether.gameObject.activeSelf);
        }

        [Fact]
        public void ATetheredObjectAimedWithTheViewLeavesThePlayersMovementAloneUntilPulled()
        {
            // The player has a lock-on target, and the tether aims with the view. After 0.3 s the
            // motor must still be on Manual.
            MakePlayer(Outside, go => go.AddComponent<PlayerController>().lockOnTarget = new GameObject("lock").transform);
            var tether = Place<TriggerPullableTetheredObject>(Vector3.zero, t =>
            {
                t.pullHeightTarget = new GameObject("height").transform;
                t.capsuleCollider = t.gameObject.AddComponent<CapsuleCollider>();
                t.aimWithView = true;
                t.lockOnTarget = t.transform;
            }, Box);

            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(CharacterMotor.MovementControl.Manual, PlayerController.Instance.cMotor.movementControl);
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

            // Worked number: a linear 1 s move from y 0 to y 5 is near y 2.5 at half time. By 1.2
            // s the position and the 0.5 s scale tween are complete, and the mover reports done
            // and played.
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
            // Worked number: the full 10 units take 2 s. From x 5 half the distance is left, so
            // PlayWith returns 2 × 5 / 10 = 1.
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
                // An empty requireOrder array, so the plates may be pressed in any order.
                p.requireOrder = new GameObject[0];
            });

            // Each 25 kg crate is above the plate threshold of 20. One pressed plate is not enough
            // to solve the puzzle, and both must show the chest.
            Crate(new Vector3(-10f, 0f, 0f), 25f);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(plateA.Success);
            Assert.False(chest.activeSelf);

            Crate(new Vector3(10f, 0f, 0f), 25f);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(puzzle._totalSuccess);
            Assert.True(chest.activeSelf);
        }

        [Fact]
        public void APuzzleWithNoBacktrackingIsSolvedByItsPlatesPressedInOrder()
        {
            var plateA = Place<PuzzleTriggerMassDetect>(new Vector3(-10f, 0f, 0f), MassPlate, Box);
            var plateB = Place<PuzzleTriggerMassDetect>(new Vector3(10f, 0f, 0f), MassPlate, Box);
            var puzzle = Place<PuzzlePlayer>(Vector3.zero, p =>
            {
                p.conditionValues = new List<ActionEventTriggerValues>
                {
                    new ActionEventTriggerValues { GameObject = plateA.gameObject },
                    new ActionEventTriggerValues { GameObject = plateB.gameObject },
                };
                // The plates are pressed in the listed order, A then B, with no backtracking.
                p.requireOrder = new[] { plateA.gameObject, plateB.gameObject };
                p.requireOrderNoBacktracking = true;
            });

            Crate(new Vector3(-10f, 0f, 0f), 25f);
            EngineLoop.RunSeconds(0.3f);
            Crate(new Vector3(10f, 0f, 0f), 25f);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(puzzle._totalSuccess);
        }

        [Fact]
        public void AVentPushesThePlayerUpWhileItHoldsThemWithLessAirControl()
        {
            var player = MakePlayer(Outside);
            Make<WaterManager>();
            new GameObject("Ceiling").AddComponent<BoxCollider>().transform.position = new Vector3(0f, 30f, 0f);
            var go = new GameObject("Vent");
            go.SetActive(false);
            var capsule = go.AddComponent<CapsuleCollider>();
            capsule.isTrigger = true;
            // The capsule's centre at y 4 with height 6 spans y 1 to 7 within a radius of 2, so a
            // player at y 2 is inside. The vent stays on for 5 s and lives 100 s.
            capsule.center = new Vector3(0f, 4f, 0f);
            capsule.radius = 2f;
            capsule.height = 6f;
            var vent = go.AddComponent<TriggerVentPush>();
            vent.m_TriggerLinks = new TriggerLink[0];
            vent.ventParticle = go.AddComponent<ParticleSystem>();
            vent.ventEnabledTime = new Vector2(5f, 5f);
            vent.ventTotalLifeTime = new Vector2(100f, 100f);
            vent.windLoop = PoolNames.MasterAudioSound.none;
            vent._windLoopResult = null;
            vent.holdPlayerInVentDistance = 1f;
            vent.inAirMoveSpeedWhileHeldMultiplier = 0.5f;
            go.SetActive(true);
            // The maximum move is read before entering so it can be compared both inside and after
            // leaving.
            float maxMove = player.movementHandler.maximumMagnitude;

            player.transform.position = new Vector3(0f, 2f, 0f);
            EngineLoop.RunSeconds(0.5f);

            // Within half a second the vent has lifted the player above y 2.5 and halved the
            // in-air move. Leaving restores the full value.
            Assert.True(player.transform.position.y > 2.5f);
            Assert.Equal(maxMove * 0.5f, player.movementHandler.maximumMagnitude, 3);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal(maxMove, player.movementHandler.maximumMagnitude, 3);
        }

        // A vent may have no particle system; once its life is up it is gone.
        [Fact]
        public void AVentWithoutParticlesRunsItsLifeAndGoes()
        {
            MakePlayer(Outside);
            var exceptions = LoggedExceptions();
            var vent = Place<TriggerVentPush>(Vector3.zero, v =>
            {
                v.ventEnabledTime = new Vector2(5f, 5f);
                v.ventTotalLifeTime = new Vector2(0.5f, 0.5f);
                v.windLoop = PoolNames.MasterAudioSound.none;
                v._windLoopResult = null;
            });

            // With a 0.5 s life and no particle system, the vent is destroyed within a second, and
            // no exception is logged.
            EngineLoop.RunSeconds(1f);
            Assert.True(vent == null);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AMessageTriggerShowsItsTextAndPutsThePlayerBackWhereTheyCameIn()
        {
            // A full game from the menu provides the UI manager and its on-screen message.
            Player player = NewGameFromMenu("Ann").InGameMode.MainPlayer;
            player.transform.position = Outside;
            GenericOnScreenMessage message = UIManager.Instance.GenericOnScreenMessage;
            Place<TriggerShowGenericOnScreenMessage>(Vector3.zero, t =>
            {
                t.text = "Turn back";
                t.teleportOut = true;
                t.teleportTime = 1f;
                t.showMessageSound = PoolNames.MasterAudioSound.none;
            }, new Vector3(10f, 4f, 4f));

            // The 10-wide box spans x -5 to 5. The player enters at x 4 and the message opens with
            // its text.
            player.transform.position = new Vector3(4f, 0f, 0f);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(message.IsOpen);
            Assert.Equal("Turn back", message.messageText.text);

            // Moving deeper to x -3 and staying the 1 s teleport time puts the player back at the
            // entry point, (4, 0, 0).
            player.transform.position = new Vector3(-3f, 0f, 0f);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(new Vector3(4f, 0f, 0f), player.transform.position);
        }

        [Fact]
        public void AMessageTriggerLeftBeforeItsTimeLeavesThePlayerWhereTheyWent()
        {
            Player player = NewGameFromMenu("Ann").InGameMode.MainPlayer;
            player.transform.position = Outside;
            Place<TriggerShowGenericOnScreenMessage>(Vector3.zero, t =>
            {
                t.text = "Turn back";
                t.teleportOut = true;
                t.teleportTime = 1f;
                t.showMessageSound = PoolNames.MasterAudioSound.none;
            }, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            // Leaving within 0.2 s, before the teleport time, leaves the player at Outside.
            player.transform.position = Outside;
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(Outside, player.transform.position);
        }

        [Fact]
        public void AnObjectActivationTriggerShowsItsObjectsWhileThePlayerIsInside()
        {
            var player = MakePlayer(Outside);
            var bridge = new GameObject("Bridge");
            bridge.SetActive(false);
            Place<TriggerObjectActivation>(Vector3.zero, t =>
            {
                t.enableOnExit = true;
                // An empty link array puts no link condition on the bridge. It is shown while the
                // player is inside and hidden after they leave.
                t.objects = new[] { new TriggerObjectActivation.TriggeredObject { spawnedGameObject = bridge, onlyInstIfLinkBools = new TalneRex.Data.LinkBool[0] } };
            }, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.True(bridge.activeSelf);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(bridge.activeSelf);
        }

        [Fact]
        public void AnObjectActivationTriggerShowsAnObjectOnlyWhenAllItsLinksAreSet()
        {
            var player = MakePlayer(Outside);
            var bridge = new GameObject("Bridge");
            bridge.SetActive(false);
            // One link defaults to true and one to false, so not every link is set and the bridge
            // stays hidden.
            var links = new[] { new TalneRex.Data.LinkBool { _defaultValue = true }, new TalneRex.Data.LinkBool { _defaultValue = false } };
            Place<TriggerObjectActivation>(Vector3.zero, t =>
                t.objects = new[] { new TriggerObjectActivation.TriggeredObject { spawnedGameObject = bridge, onlyInstIfLinkBools = links } }, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(bridge.activeSelf);
        }

        // An object that the trigger loads as it inits is a copy of the scene's template beside it, placed and shown; the template stays hidden.
        [Fact]
        public void AnObjectActivationTriggerLoadsACopyOfItsTemplateAsItInits()
        {
            var template = new GameObject("Bridge");
            template.SetActive(false);
            template.AddComponent<TalneRex.DynamicResourceLoader>();
            Place<TriggerObjectActivation>(Vector3.zero, t =>
            {
                t.initOnStart = true;
                t.objects = new[] { new TriggerObjectActivation.TriggeredObject { gameObject = template, instantiate = true, setPositionAndRotation = true, position = new Vector3(1f, 2f, 3f),
                    loadDynamicResource = TriggerObjectActivation.ExternalTrigger.Init, onlyInstIfLinkBools = new TalneRex.Data.LinkBool[0] } };
            }, Box);

            // A single step is enough. The copy, named "Bridge(Clone)" by the usual Instantiate
            // naming, is found at (1, 2, 3).
            EngineLoop.Step();
            Assert.Empty(LoggedExceptions());
            Assert.False(template.activeSelf);
            GameObject bridge = GameObject.Find("Bridge(Clone)");
            Assert.NotNull(bridge);
            Assert.Equal(new Vector3(1f, 2f, 3f), bridge.transform.position);
        }

        // A campfire that needs firewood (its record loaded), with its rest timeline, and the player beside it with a camera; the player's data is new.
        static UnityEngine.Playables.PlayableDirector Campfire(out Player player, out TPCamera.ThirdPersonCameraController camera)
        {
            // Resets and initialises the data manager and loads the craft material records so the
            // wood id resolves. It also sets an inactive GameMain, gives the player a camera at
            // FOV 40, builds a 5 s fixed-length timeline that does not play on awake, and places
            // the campfire at x 1, needing wood.
            TalneRex.Manager.DataManager._instance = null;
            TalneRex.Manager.DataManager.Init();
            TalneRex.Manager.StaticDataManager._instance._sdCraftMaterial.LoadStaticData();
            player = MakePlayer(Vector3.zero);
            var main = new GameObject("GameMain");
            main.SetActive(false);
            GameMain.inst = main.AddComponent<GameMain>();
            camera = player.CameraController = Make<TPCamera.ThirdPersonCameraController>();
            camera.FOV = 40f;
            var go = new GameObject("Timeline");
            go.SetActive(false);
            var director = go.AddComponent<UnityEngine.Playables.PlayableDirector>();
            director.playOnAwake = false;
            var timeline = ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>();
            timeline.durationMode = UnityEngine.Timeline.TimelineAsset.DurationMode.FixedLength;
            timeline.fixedDuration = 5d;
            director.playableAsset = timeline;
            var dynamicTimeline = go.AddComponent<TalneRex.Streaming.DynamicTimeline>();
            dynamicTimeline.m_TriggerLinks = new TriggerLink[0];
            dynamicTimeline.playableDirector = director;
            go.SetActive(true);
            Place<Campfire>(new Vector3(1f, 0f, 0f), c =>
            {
                c.gameObject.AddComponent<BoxCollider>();
                c.playerSeatRock = new GameObject("Rock").transform;
                c.itemNeed = new[] { TalneRex.TalneRexConstants.WoodDataID };
                c.dynamicTimeline = dynamicTimeline;
            });
            return director;
        }

        /// <summary>
        /// Holds interact for one step, releases it, then gives the interaction a second to run.
        /// </summary>
        static void PressInteract()
        {
            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            EngineLoop.RunSeconds(1f);
        }

        [Fact]
        public void RestingAtACampfirePlaysItsTimelineAndTurnsTheCameraToTheCampfireView()
        {
            var director = Campfire(out Player player, out var camera);
            // Wood is added to the inventory, so the interaction is accepted. The timeline plays,
            // the camera takes the campfire FOV, and hpOnCamera's counter is 1.
            TalneRex.Manager.DataManager.Instance.PlayerData.AddToInventory(GameData.CreateItem(TalneRex.TalneRexConstants.WoodDataID));

            PressInteract();

            Assert.Equal(UnityEngine.Playables.PlayState.Playing, director.state);
            Assert.Equal(PlayerCamera.CampfireFov, camera.FOV);
            Assert.Equal(1, player.hpOnCamera.counter);
        }

        // The campfire answers that it needs firewood: the interact input leaves it be.
        [Fact]
        public void ACampfireWithoutFirewoodRefusesTheInteraction()
        {
            var director = Campfire(out Player player, out var camera);

            PressInteract();

            // Without wood the timeline does not play, and the FOV stays at the 40 set by
            // Campfire.
            Assert.NotEqual(UnityEngine.Playables.PlayState.Playing, director.state);
            Assert.Equal(40f, camera.FOV);
        }

        [Fact]
        public void AStompTriggerOnlyTakesThePlayerWhenItHasATargetForTheirSide()
        {
            var player = MakePlayer(Outside);
            // Both triggers overlap at the origin. Only the one with a front-target name takes the
            // player.
            var untargeted = Place<TriggerStomp>(Vector3.zero, null, Box);
            var targeted = Place<TriggerStomp>(Vector3.zero, t => t.bvPlayerFrontTarget = "StompTarget", Box);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.3f);

            Assert.True(targeted.Acted);
            Assert.False(untargeted.Acted);
        }

        [Fact]
        public void AnAreaNamingADifficultyRecordHurtsThePlayerByTheDamageOfTheirDifficulty()
        {
            var player = MakePlayer(Vector3.zero);
            float health = player.stats.current.health.value;
            // With difficulty Expert, the damage taken is the record's third value, 30, rather
            // than damageAmount 1. The finally block clears the substituted data manager.
            TalneRex.Manager.StaticDataManager._instance._sdDifficulty._allRecords["LavaDamage"] = new[] { 0f, 5f, 30f };
            TalneRex.Manager.DataManager._instance = new TalneRex.Manager.DataManager { _playerData = new TalneRex.Data.PlayerData { _difficulty = TalneRex.Data.Difficulty.Expert } };
            try
            {
                var area = Place<AreaTriggerPlayer>(Vector3.zero, a =>
                {
                    a.damageAmount = 1f;
                    a.damageDifficulty = "LavaDamage";
                    a.attackTimeGap = 1f;
                    a.triggerAreas = new[] { new AreaTriggerPlayer.TriggerAreaInfo() };
                    a._enterIndex = new System.Collections.Generic.List<int>();
                });
                var lava = Place<MeshCollision>(Vector3.zero, m =>
                {
                    m.collisionArea = ScriptableObject.CreateInstance<CollisionArea>();
                    m.collisionArea.areas = new ulong[1];
                    m._areaTriggerPlayer = area;
                }, Box);
                // A step with no triangle entered leaves health untouched.
                EngineLoop.Step();
                Assert.Equal(health, player.stats.current.health.value);

                // Entering triangle 0 of the area, whose mask is empty, applies the difficulty
                // damage once.
                MeshCollision.PlayerEnterTriangleIndex(null, lava, 0, player, false);
                EngineLoop.Step();
                Assert.Equal(health - 30f, player.stats.current.health.value);
            }
            finally { TalneRex.Manager.DataManager._instance = null; }
        }

        // An autosave trigger as the world holds it: its link names the prefs, a field and a default, and takes the game's prefs as it inits.
        [Fact]
        public void AnAutoSaveTriggerLinkedToThePrefsSavesOnceWhenThePlayerEntersIt()
        {
            string file = System.IO.Path.Combine(Application.persistentDataPath, "Checkpoint" + TalneRex.Manager.DataManager.SaveFileExtension);
            // The save file is deleted first so that its existence shows a save made by this test.
            System.IO.File.Delete(file);
            Player player = NewGameFromMenu("Checkpoint").InGameMode.MainPlayer;
            // The trigger sits Outside's offset away from the player's spawn point, and no save
            // happens until the player is moved there.
            Vector3 spot = player.transform.position + Outside;
            Place<TriggerAutoSave>(spot, t => t.linkDataOnAutoSave = new TalneRex.Data.LinkBool
                { _className = TalneRex.Manager.DataManager.LinkPrefsData, _fieldName = "CaveEntranceAutoSave", _defaultValue = true }, Box);
            EngineLoop.RunSeconds(0.5f);
            Assert.False(System.IO.File.Exists(file));

            player.transform.position = spot;
            EngineLoop.RunSeconds(1f);
            Assert.True(System.IO.File.Exists(file));
            // Not again while the player stays in it.
            System.IO.File.Delete(file);
            EngineLoop.RunSeconds(1f);
            Assert.False(System.IO.File.Exists(file));
        }

        // The stomp trigger (obsolete, so only a scene adds it) pushes when the player lands from above its minimum height,
        // the force scaled from 0 at the minimum to 1 at the maximum, and puts out the dragon foot's fire.
        [Fact]
        public void LandingFromAHighFallStompsWithAForceScaledByTheFallHeight()
        {
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            // The ground's top face is at y 0, and the player starts at y 5.
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(20f, 1f, 20f);
            Player player = MakePlayer(new Vector3(0f, 5f, 0f));
            var fire = new GameObject("FootFire");
            player.dragonFoot.spawnedParticles.Add(fire);
            // Both components are looked up by type name in the assembly that holds TriggerParent
            // and used through dynamic.
            dynamic push = new GameObject("Push").AddComponent(typeof(TriggerParent).Assembly.GetType("TriggerPush"));
            var go = new GameObject("Stomp");
            go.SetActive(false);
            dynamic stomp = go.AddComponent(typeof(TriggerParent).Assembly.GetType("AutoStompPush"));
            stomp.m_TriggerLinks = new TriggerLink[0];
            stomp._hitInfos = new List<TalneRex.HitInfo>();
            stomp.m_TriggerPush = push;
            stomp.m_MinHeight = 1f;
            stomp.m_MaxHeight = 9f;
            go.SetActive(true);
            // Before any landing, the foot's fire particle is still listed.
            EngineLoop.Run(3);
            Assert.Single(player.dragonFoot.spawnedParticles);

            // Worked number: dropping the player from y 5 to the ground is a 5-unit fall. With a
            // minimum of 1 and a maximum of 9, the scale is (5 - 1) / (9 - 1) = 0.5, hence the
            // range of 0.4 to 0.6. The loop steps at most ten times, stopping once the fire is put
            // out.
            player.transform.position = Vector3.zero;
            for (int i = 0; i < 10 && player.dragonFoot.spawnedParticles.Count > 0; i++)
                EngineLoop.Step();
            Assert.Empty(player.dragonFoot.spawnedParticles);
            Assert.InRange((float)push.m_forceScale, 0.4f, 0.6f);
        }
    }
}
