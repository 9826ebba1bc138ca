/*
 * Tests for a Player's animator-driven movement: climbing, pendulum swings, falls and fall
 * catches, spawn, push-fly, eating and jump states, plus exhaustion, the controller capsule,
 * animation curves, normalized time, painted collision areas and shake taps. Most tests build a
 * controller from layers, states, parameters and transitions, attach state behaviours to some
 * states, and pass it to MakePlayer. They then advance the engine loop by steps, frame counts or
 * seconds and assert on the animator's current state, its parameters and the player's fields. The
 * two new-game tests go through CutsceneTests.NewGameInTheWorld and drive the real "vertical"
 * input axis instead of setting the stick directly.
 */
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LocomotionTests : EngineTest
    {
        // A player whose animator has the given controller, set before the player wakes so that its states get Init(Character).
        static Player MakePlayer(RuntimeAnimatorController inController)
        {
            var go = new GameObject("Player");
            // The Animator is added only when a controller is given, so MakePlayer(null) yields a
            // player with no animator; the exhaustion and shake-tap tests use that form.
            if (inController != null)
                go.AddComponent<Animator>().runtimeAnimatorController = inController;
            return go.AddComponent<Player>();
        }

        /// <summary>
        /// Maps the base layer's current state to one of the three names the climb controller uses.
        /// Any other state gives "?", so a failed assertion shows an unexpected state by value.
        /// </summary>
        static string State(Animator inAnimator)
        {
            var info = inAnimator.GetCurrentAnimatorStateInfo(0);
            return info.IsName("Climb") ? "Climb" : info.IsName("Pendulum") ? "Pendulum" : info.IsName("Idle") ? "Idle" : "?";
        }

        /// <summary>
        /// Idle goes to Climb on the "Climb" trigger, and Climb goes to Pendulum whenever the
        /// integer PendulumType is not 0. The value the Locomotion behaviour writes to PendulumType
        /// therefore both names the kind of swing and fires the transition. Only the Climb state
        /// carries a behaviour.
        /// </summary>
        static RuntimeAnimatorController ClimbController() => new RuntimeAnimatorController().AddLayer("Base Layer")
            .AddState(0, "Idle", 1f, true)
            .AddState(0, "Climb", 1f, true, null, ScriptableObject.CreateInstance<Locomotion>())
            .AddState(0, "Pendulum", 1f, true)
            .AddParameter("Climb", AnimatorControllerParameterType.Trigger)
            .AddParameter("PendulumType", AnimatorControllerParameterType.Int)
            .AddTransition(0, "Idle", "Climb", "Climb")
            .AddTransition(0, "Climb", "Pendulum", "PendulumType", AnimatorConditionMode.NotEqual, 0f);

        [Fact]
        public void PlayerClimbsOnTheWallAndSwingsOffWhenStaminaRunsLow()
        {
            var player = MakePlayer(ClimbController());
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            // The wall's centre is at z 0.4 and it is 0.2 deep, so its near face is at z 0.3, just
            // ahead of the player at the origin; its 4 by 4 face covers the player's whole height.
            wall.transform.position = new Vector3(0f, 0f, 0.4f);
            wall.size = new Vector3(4f, 4f, 0.2f);
            // Enters the climb with a surface normal of -forward, which points from the wall back
            // toward the player.
            player.EnterClimb(new Player.ClimbableSurface { transform = wall.transform }, -Vector3.forward, true);
            // The first two slots of m_climbableBelow are filled with the same wall, so each slot
            // the climb reads has a surface.
            player.m_climbableBelow[0] = new Player.ClimbableSurface { transform = wall.transform };
            player.m_climbableBelow[1] = new Player.ClimbableSurface { transform = wall.transform };
            EngineLoop.Step();

            // Forward stick plus TryToClimb(1f). Within three frames the test expects the Climb
            // state, a Free climb direction and root motion applied by the animator.
            player.PhysicsCharacter.UnityInputStick = Vector3.forward;
            player.TryToClimb(1f);
            EngineLoop.Run(3);
            Assert.Equal("Climb", State(player.Animator));
            Assert.Equal(ClimbDirection.Free, player.m_climbDirection);
            Assert.True(player.Animator.applyRootMotion);

            // At stamina 10 the locomotion is expected to write LowStamina into PendulumType.
            // Because that value is non-zero, the NotEqual-0 transition then moves the animator to
            // Pendulum within three more frames.
            player.CurrentStamina = 10f;
            EngineLoop.Run(3);
            Assert.Equal((int)PendulumTransitionType.LocomotionLowStamina, player.Animator.GetInteger("PendulumType"));
            Assert.Equal("Pendulum", State(player.Animator));
        }

        [Fact]
        public void ClimbingWithNoWallAheadSwingsIntoAPendulumAtOnce()
        {
            var player = MakePlayer(ClimbController());
            EngineLoop.Step();
            player.PhysicsCharacter.UnityInputStick = Vector3.forward;
            player.TryToClimb(1f);
            EngineLoop.Run(4);
            Assert.Equal((int)PendulumTransitionType.Bump, player.Animator.GetInteger("PendulumType"));
            Assert.Equal("Pendulum", State(player.Animator));
        }

        [Fact]
        public void FallingPlayerCatchesTheWallAheadOnceTheFallStartTimeHasPassed()
        {
            var fall = ScriptableObject.CreateInstance<FallBehavior>();
            fall.fallStartTurnTime = 0.5f;
            fall.fallTimeInSecond = 1f;
            fall.totalJumpFallTime = 1f;
            fall.climbLeftHandOriginal = new Vector3(-0.3f, 1.6f, 0.3f);
            var player = MakePlayer(new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Fall", 1f, true, null, fall).AddState(0, "Climb", 1f, true)
                .AddParameter("Climb", AnimatorControllerParameterType.Trigger).AddTransition(0, "Fall", "Climb", "Climb"));
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.transform.position = new Vector3(0f, 1f, 0.7f);
            wall.size = new Vector3(4f, 4f, 0.2f);

            // At 0.4 s the 0.5 s start time has not passed, so the player still falls. At 0.7 s it
            // has passed, and the wall ahead must be caught: the animator is in Climb and the FSM
            // state is Climb.
            EngineLoop.RunSeconds(0.4f);
            Assert.True(player.Animator.GetCurrentAnimatorStateInfo(0).IsName("Fall"));
            EngineLoop.RunSeconds(0.3f);
            Assert.True(player.Animator.GetCurrentAnimatorStateInfo(0).IsName("Climb"));
            Assert.Equal(EnumCharacterState.Climb, player.currentFSMState);
        }

        // The fall catch sends the hands to its targets each frame and lets them go when it ends.
        [Fact]
        public void AFallCatchSendsTheHandsToItsTargetsUntilItEnds()
        {
            // The exceptions gathered from here on are asserted empty at the end, so an error
            // raised while handing the hand targets over fails the test.
            var errors = LoggedExceptions();
            var fallCatch = ScriptableObject.CreateInstance<FallCatchBehavior>();
            fallCatch.fallCatchSound = PoolNames.MasterAudioSound.none;
            // FallCatch lasts 0.5 s, does not loop and has an unconditioned transition to Climb.
            // At 0.3 s the catch is still running; by 0.7 s it has ended.
            var player = MakePlayer(new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "FallCatch", 0.5f, false, null, fallCatch).AddState(0, "Climb", 1f, true).AddTransition(0, "FallCatch", "Climb"));
            var catching = player.Animator.GetBehaviour<FallCatchBehavior>();

            EngineLoop.RunSeconds(0.3f);
            // While catching, the player's LeftHandTargetDetail is the very object the behaviour
            // holds, and it has a hand assigned. After the catch ends, the player holds a
            // different object.
            Assert.Same(catching._leftHandTarget, player.LeftHandTargetDetail);
            Assert.NotNull(player.LeftHandTargetDetail.hand);
            EngineLoop.RunSeconds(0.4f);
            Assert.NotSame(catching._leftHandTarget, player.LeftHandTargetDetail);
            Assert.Empty(errors);
        }

        // A fall catch with no leap left to its hand hold drains the stamina at its maximum rate, not all at once.
        [Fact]
        public void AFallCatchWithNoLeapLeftDrainsTheStaminaAtItsMaximumRate()
        {
            var fallCatch = ScriptableObject.CreateInstance<FallCatchBehavior>();
            fallCatch.fallCatchSound = PoolNames.MasterAudioSound.none;
            // Worked number: at a maximum drain of 10 per second, 0.3 s gives about 3, so the
            // asserted range of 2 to 4 shows the drain spread over time. A single deduction of 10
            // would fall outside it.
            fallCatch.maxStaminaDrain = 10f;
            var player = MakePlayer(new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "FallCatch", 0.5f, false, null, fallCatch).AddState(0, "Climb", 1f, true).AddTransition(0, "FallCatch", "Climb"));
            float before = player.CurrentStamina;

            EngineLoop.RunSeconds(0.3f);
            Assert.InRange(before - player.CurrentStamina, 2f, 4f);
        }

        // The pendulum state starts the pendulum controller and the player's frame swings its body-to-hand segment.
        [Fact]
        public void ThePendulumStateSwingsThePendulumSegments()
        {
            // The object is built inactive, so the animator, the pendulum controller with its
            // segments, the Player and the bones are all in place before any of them wakes;
            // go.SetActive(true) then wakes them together.
            var go = new GameObject("Player");
            go.SetActive(false);
            go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Pendulum", 1f, true, null, ScriptableObject.CreateInstance<PendulumBehavior>());
            var pendulum = go.AddComponent<PendulumController>();
            // Only bodyToHand gets swing settings. footToBody gets just its distance limits.
            pendulum.bodyToHand = new PendulumSegment { maxDisToRoot = 1.5f, minDisToRoot = 0.5f, smoothTime = 0.2f, gravityScale = 0.02f, swingScale = 0.5f, swingForwardScale = 0.1f };
            pendulum.footToBody = new PendulumSegment { maxDisToRoot = 1f, minDisToRoot = 0.5f };
            pendulum.rotationSpeed = 1f;
            var player = go.AddComponent<Player>();
            player.pendulumController = pendulum;
            // Creates a named child of the player at the given local position, used as a bone.
            System.Func<string, Vector3, Transform> bone = (name, at) =>
            {
                var t = new GameObject(name).transform;
                t.SetParent(go.transform, false);
                t.localPosition = at;
                return t;
            };
            player.controller.bones.body = bone("Body", new Vector3(0f, 1f, 0f));
            // Both hands share one transform at (-0.2, 2, 0). Its distance from the body at (0, 1,
            // 0) is about 1.02 (the square root of 0.04 + 1), inside the segment's range of 0.5 to
            // 1.5.
            player.controller.bones.hand_L = player.controller.bones.hand_R = bone("Hand", new Vector3(-0.2f, 2f, 0f));
            player.controller.bones.foot_L = bone("Foot", Vector3.zero);
            go.SetActive(true);

            // One step into the Pendulum state sets penduluming. The segment controller's position
            // is recorded then and must differ after ten more frames.
            EngineLoop.Step();
            Assert.True(player.penduluming);
            var segment = pendulum.bodyToHand.segmentController.transform;
            Vector3 start = segment.position;
            EngineLoop.Run(10);
            Assert.NotEqual(start, segment.position);
        }

        [Fact]
        public void SpawnStateSpawnsItsObjectPartWayAndPutsItBackOnExit()
        {
            // The spawn entry fires at normalized time 0.5 of a 1 s non-looping Throw state, so
            // around 0.5 s. The test checks at 0.3 s that nothing is out, at 0.7 s that the rock
            // is out, and at 1.2 s, after Throw has passed to Idle, that despawnOnExit has put it
            // back.
            var rock = new GameObject("Rock").transform;
            var spawn = ScriptableObject.CreateInstance<SpawnGameObjectBehavior>();
            spawn.gameObjects = new[] { new SpawnGameObjectBehavior.SpawnGameObject
            {
                spawnObj = new PoolNames.PoolManagerObj { transform = rock, pool = PoolNames.PoolManagerPoolNames.Spawnables },
                normalizedTime = 0.5f, despawnOnExit = true
            } };
            var player = MakePlayer(new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Throw", 1f, false, null, spawn).AddState(0, "Idle", 1f, true).AddTransition(0, "Throw", "Idle"));
            player.transform.position = new Vector3(2f, 0f, 0f);
            // The pool is created after the player but before any step, so it exists by the time
            // the spawn fires at half the state.
            var pool = PathologicalGames.PoolManager.Pools.Create("Spawnables");

            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(0, pool.Count);
            EngineLoop.RunSeconds(0.4f);
            Transform spawned = player.Animator.GetBehaviours<SpawnGameObjectBehavior>()[0].gameObjects[0]._spawnedObj;
            Assert.True(pool.IsSpawned(spawned));
            // The spawned rock is expected at the player's position, (2, 0, 0).
            Assert.Equal(new Vector3(2f, 0f, 0f), spawned.position);
            EngineLoop.RunSeconds(0.5f);
            Assert.False(pool.IsSpawned(spawned));
        }

        // An entry set to play its effect only on exit plays it on the object it spawned as the state ends.
        [Fact]
        public void SpawnStatePlaysTheEffectOfItsSpawnedObjectOnExitWhenSetToPlayOnlyOnExit()
        {
            bool played = false;
            var call = new UnityEngine.Events.UnityEvent();
            // The listener sets the flag, so played shows whether the effect's single MethodCall
            // event ran.
            call.AddListener(() => played = true);
            var fx = new GameObject("Fx").AddComponent<EffectController>();
            fx.pool = PoolNames.PoolManagerPoolNames.NoPool;
            fx.sequence = new System.Collections.Generic.List<EffectController.EffectValues>
            {
                new EffectController.EffectValues { type = EffectController.EffectEventType.MethodCall, methodCall = call }
            };
            var spawn = ScriptableObject.CreateInstance<SpawnGameObjectBehavior>();
            spawn.gameObjects = new[] { new SpawnGameObjectBehavior.SpawnGameObject
            {
                spawnObj = new PoolNames.PoolManagerObj { transform = fx.transform, pool = PoolNames.PoolManagerPoolNames.Spawnables },
                normalizedTime = 0.5f, playEffectController = true, playOnlyOnExit = true
            } };
            MakePlayer(new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Throw", 1f, false, null, spawn).AddState(0, "Idle", 1f, true).AddTransition(0, "Throw", "Idle"));
            PathologicalGames.PoolManager.Pools.Create("Spawnables");

            // At 0.7 s the object has spawned (past 0.5) but its effect has not played, because
            // playOnlyOnExit is set. At 1.2 s the 1 s Throw state has ended, and the effect must
            // have played.
            EngineLoop.RunSeconds(0.7f);
            Assert.False(played);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(played);
        }

        [Fact]
        public void PushFlyStateHandsAnAIOverToItsFlyingRagdollAtTheStartTime()
        {
            var fly = ScriptableObject.CreateInstance<PushFlyBehavior>();
            // The ragdoll takeover is set to start at normalized time 0.5 of the 1 s PushFly
            // state.
            fly.puppetStartTime = 0.5f;
            var go = new GameObject("Player");
            go.SetActive(false);
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "PushFly", 1f, false, null, fly).AddState(0, "Idle", 1f, true).AddTransition(0, "PushFly", "Idle")
                .AddParameter("ActionInteger", AnimatorControllerParameterType.Int);
            // A hips transform is registered as the animator's Hips bone through SetBoneTransform.
            var hips = new GameObject("Hips").transform;
            hips.SetParent(go.transform, false);
            animator.SetBoneTransform(HumanBodyBones.Hips, hips);
            var ragdoll = Make<RagdollController>();
            // The ragdoll's toggled object carries the same "Hips" name. It starts inactive, and
            // its transform is the key later read in hipAnimator._mappingWeights.
            var ragdollObject = new GameObject("Hips");
            ragdollObject.transform.SetParent(ragdoll.transform, false);
            ragdollObject.SetActive(false);
            ragdoll.toggleRagdollObjects = new[] { ragdollObject };
            var player = go.AddComponent<Player>();
            player.ragdollController = ragdoll;
            player.isAI = true;
            player.puppetMaster = Make<RootMotion.Dynamics.PuppetMaster>();
            go.SetActive(true);
            // The action integer is set once the object is active and before the first step.
            player.Animator.SetInteger(AnimatorGenericAction.KeyActionInteger, 40);

            // Timeline: at 0.3 s the state runs as Addictive with the ragdoll off. At 0.6 s, past
            // the start time, the ragdoll is on, the puppet's pin weight is 0 and the hips mapping
            // weight is below 0.2. At 1.2 s PushFly has ended, and the player is back in Locmotion
            // without extended time scale.
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(Player.AnimatorInfo.Addictive, player.currentAnimatorInfo);
            Assert.False(ragdollObject.activeSelf);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(ragdollObject.activeSelf);
            Assert.Equal(0f, player.puppetMaster.pinWeight);
            Assert.True(player.ragdollController.hipAnimator._mappingWeights[ragdollObject.transform] < 0.2f);
            EngineLoop.RunSeconds(0.6f);
            Assert.False(player.extendedTimeScaleCharacter);
            Assert.Equal(Player.AnimatorInfo.Locmotion, player.currentAnimatorInfo);
        }

        [Fact]
        public void EatingStateSetsTheActionAndConsumesTheFoodWhenItEnds()
        {
            var eat = ScriptableObject.CreateInstance<InventoryActionBehavior>();
            // The Eat state lasts 0.5 s. After one step its action is current but the food is not
            // yet consumed; by 0.6 s the state has ended and the food is consumed.
            eat.action = AnimatorAction.ConsumeFood;
            var player = MakePlayer(new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Eat", 0.5f, false, null, eat).AddState(0, "Idle", 1f, true).AddTransition(0, "Eat", "Idle"));
            EngineLoop.Step();
            Assert.Equal(AnimatorAction.ConsumeFood, player.CurrentAction.index);
            Assert.False(player.consumedFood);
            EngineLoop.RunSeconds(0.6f);
            Assert.True(player.consumedFood);
        }

        // Jump hooks onto the character's passive system as it gets its player; the states after it get theirs too.
        [Fact]
        public void AJumpAndTheStatesAfterItGetThePlayer()
        {
            // Jump is the first state added, with Climb after it. CompositionHolder is added only
            // after the Player, yet after one step the jump behaviour is expected to have its
            // player and to have set the collider's ground offset to 0.08.
            var player = MakePlayer(new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Jump", 1f, false, null, ScriptableObject.CreateInstance<JumpBehavior>())
                .AddState(0, "Climb", 1f, true, null, ScriptableObject.CreateInstance<Locomotion>()));
            player.gameObject.AddComponent<CompositionHolder>();

            EngineLoop.Step();
            Assert.Same(player, player.Animator.GetBehaviour<JumpBehavior>()._player);
            Assert.Equal(0.08f, player.colliderExpanded.offsetAtGround);
            Assert.Same(player, player.Animator.GetBehaviour<Locomotion>()._player);
        }

        [Fact]
        public void StateBehavioursGetTheCharacterThatOwnsTheAnimator()
        {
            var player = MakePlayer(ClimbController());
            // No step is run, so the behaviour must hold its player as soon as MakePlayer returns.
            Assert.Same(player, player.Animator.GetBehaviour<Locomotion>()._player);
        }

        [Fact]
        public void ExhaustionRisesWithEffortAndFallsAtRest()
        {
            var player = MakePlayer(null);
            var exhaustion = MakeExhaustion(player);
            EngineLoop.Step();

            // Thirty moves, each reporting a stat change of 60, are expected to total about 15
            // exhaustion, roughly 0.5 per move.
            for (int i = 0; i < 30; i++)
            {
                player.rigidbodyExpanded.DoMove(Vector3.zero, new StatChangeData { value = 60f });
                EngineLoop.Step();
            }
            Assert.InRange(exhaustion.CurrentExhaustion, 14f, 16f);

            // The half second of rest leaves exhaustion unchanged. Recovery is under way only in
            // the following second (9 to 13), and it reaches 0 within two more.
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(exhaustion.CurrentExhaustion, 14f, 16f);

            EngineLoop.RunSeconds(1f);
            Assert.InRange(exhaustion.CurrentExhaustion, 9f, 13f);
            EngineLoop.RunSeconds(2f);
            Assert.Equal(0f, exhaustion.CurrentExhaustion);
        }

        [Fact]
        public void StaminaComingBackAddsNoExhaustion()
        {
            var player = MakePlayer(null);
            var exhaustion = MakeExhaustion(player);
            EngineLoop.Step();
            // Dropping stamina to 50 gives 25 exhaustion, as asserted below. Raising it back to
            // 100 adds nothing.
            player.CurrentStamina = 50f;
            float tired = exhaustion.CurrentExhaustion;
            player.CurrentStamina = 100f;
            Assert.Equal(tired, exhaustion.CurrentExhaustion);
            Assert.Equal(25f, tired);
        }

        [Fact]
        public void ExhaustionOverTimeKeepsRisingAndHoldsOffRecovery()
        {
            var player = MakePlayer(null);
            var exhaustion = MakeExhaustion(player);
            // Worked number: 4 per second over 2 s is 8, hence the range of 7.5 to 8.5.
            exhaustion.exIncreaseBySecond = 4f;
            exhaustion.IncreaseOverTime = true;
            EngineLoop.RunSeconds(2f);
            Assert.InRange(exhaustion.CurrentExhaustion, 7.5f, 8.5f);
        }

        [Fact]
        public void PastTheHighThresholdTheExhaustionEffectQueuesAndPlays()
        {
            var player = MakePlayer(null);
            var exhaustion = MakeExhaustion(player);
            EngineLoop.Step();
            // Two drops and one rise in stamina: only the drops add exhaustion, which then stands
            // at 100.
            player.CurrentStamina = 0f;
            player.CurrentStamina = 100f;
            player.CurrentStamina = 0f;
            Assert.Equal(100f, exhaustion.CurrentExhaustion);
            // One step is enough for the high-threshold effect to be queued. By 0.6 s its timer
            // has fallen below 0.5.
            EngineLoop.Step();
            Assert.Contains(Exhaustion.ExEffects.Exhaustion, exhaustion._effectQueue);
            EngineLoop.RunSeconds(0.6f);
            Assert.True(exhaustion._exEffectsTimer < 0.5f);
        }

        [Fact]
        public void ControllerCapsuleFollowsTheBodyCapsuleAndInputTogglesBoneSway()
        {
            var root = new GameObject("PlayerRoot");
            var body = new GameObject("Body");
            body.transform.SetParent(root.transform, false);
            var characterController = body.AddComponent<CharacterController>();
            var capsule = body.AddComponent<CapsuleCollider>();
            body.AddComponent<GrounderFBBIK>();
            // The body capsule's centre is at y 0.9 with a regular height of 1.8. After one step
            // the character controller must copy that centre and height.
            capsule.center = new Vector3(0f, 0.9f, 0f);
            var controller = root.AddComponent<PlayerController>();
            controller.regularCapsuleHeight = 1.8f;
            controller._cacheControllerTargetHeight = 1.8f;

            EngineLoop.Step();
            Assert.Equal(capsule.center, characterController.center);
            Assert.Equal(1.8f, characterController.height);

            // The flag is compared with its own earlier value rather than a fixed one, so the test
            // holds whatever the starting value is. KeypadMultiply must flip it.
            bool sway = controller._dynamicBoneVelocityAdjustment;
            Input.SetKey(KeyCode.KeypadMultiply, true);
            EngineLoop.Step();
            Assert.NotEqual(sway, controller._dynamicBoneVelocityAdjustment);
        }

        [Fact]
        public void AnimatorCurveIsReadFromTheCharactersEffectorCurvesAtTheStateTime()
        {
            var controller = new RuntimeAnimatorController().AddLayer("Base Layer").AddState(0, "Leap", 1f, false);
            var go = new GameObject("Leaper");
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            // The curve for "Hand" runs linearly from 0 at time 0 to 2 at time 1. A tagValue near
            // 1 after 31 frames therefore means it was read near normalized time 0.5 of the 1 s
            // Leap state.
            go.AddComponent<EffectorCurves>().m_AllCurves = new[] { new EffectorCurve { m_StringID = "Hand", m_ShiftTarget = AnimationCurve.Linear(0f, 0f, 1f, 2f) } };
            var collect = go.AddComponent<Kit.AnimCurveCollect>();
            collect.Setup(animator, "Hand");

            EngineLoop.Run(31);
            Assert.InRange(collect.tagValue, 0.95f, 1.05f);

            // For a tag with no effector curve, tagValue falls back to the animator float of that
            // name. It is read at once, with no step.
            collect.Setup(animator, "Missing");
            animator.SetFloat("Missing", 0.25f);
            Assert.Equal(0.25f, collect.tagValue);
        }

        [Fact]
        public void NormalizedTimeLoopsForLoopingStatesAndStopsAtTheEndOtherwise()
        {
            var controller = new RuntimeAnimatorController().AddLayer("Base Layer").AddState(0, "Loop", 1f, true).AddState(0, "Once", 1f, false);
            var animator = Make<Animator>();
            animator.runtimeAnimatorController = controller;
            // The looping 1 s state is at 1.5 s, so its normalized time is the fraction 0.5. The
            // non-looping state, after 1.5 s, is clamped at 1.
            EngineLoop.RunSeconds(1.5f);
            Assert.InRange(BaseBehavior.GetNormalizedTime(animator, animator.GetCurrentAnimatorStateInfo(0), 0), 0.45f, 0.55f);
            animator.Play("Once");
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(1f, BaseBehavior.GetNormalizedTime(animator, animator.GetCurrentAnimatorStateInfo(0), 0));
        }

        [Fact]
        public void PaintedAreasAreReadPerTriangle()
        {
            var area = ScriptableObject.CreateInstance<CollisionArea>();
            // Two triangles. Triangle 0 holds the Climb bit and the bit two places past the
            // reserved areas (trigger index 2); triangle 1 holds only Damage.
            area.areas = new[] { (ulong)CollisionArea.ReserveArea.Climb | 1UL << (CollisionArea.ReserveAreaCount + 2), (ulong)CollisionArea.ReserveArea.Damage };
            Assert.True(area.IsClimbArea(0));
            Assert.False(area.IsClimbArea(1));
            Assert.True(area.IsDamageArea(1));
            Assert.True(area.IsTriggerArea(0, 2));
            Assert.False(area.IsTriggerArea(1, 2));
            // Triangle 1 sets no bit past the reserved ones, so its trigger details are null.
            // Index 5 lies beyond the two entries and reads as no climb area.
            Assert.True(area.IsNullDetails(1, CollisionArea.ReserveArea.Trigger));
            Assert.False(area.IsClimbArea(5));
        }

        [Fact]
        public void ShakeTapsGiveLessGripEachTimeAndNotTooSoon()
        {
            var player = MakePlayer(null);
            var pendulum = ScriptableObject.CreateInstance<PendulumBehavior>();
            pendulum._player = player;
            // The grab-hold stamina starts at 0.2. The first shake tap raises it to about 0.35, a
            // gain of 0.15.
            player.m_grabHoldStaminaRecoverer.currentStamina = 0.2f;
            EngineLoop.Step();

            var first = pendulum.ShakeTap();
            pendulum.ProcessShakeTapResult(first);
            Assert.Equal(PendulumBehavior.ShakeTapResult.Shaken, first);
            float afterFirst = player.m_grabHoldStaminaRecoverer.currentStamina;
            Assert.InRange(afterFirst, 0.34f, 0.36f);

            // A tap straight after the first is TooSoon and is not processed. After 0.2 s a tap
            // counts again, but it gains less than 0.15, and the two processed taps leave the bump
            // prompt counter at 2.
            Assert.Equal(PendulumBehavior.ShakeTapResult.TooSoon, pendulum.ShakeTap());
            EngineLoop.RunSeconds(0.2f);
            pendulum.ProcessShakeTapResult(pendulum.ShakeTap());
            Assert.True(player.m_grabHoldStaminaRecoverer.currentStamina - afterFirst < 0.15f);
            Assert.Equal(2, player.m_bumpPromptStickStick);
        }

        // In a new game the move input is the stick the player climbs by: hanging where no wall lies ahead, the player holds on
        // while the input rests, and swings off into a pendulum once it is pushed up.
        [Fact]
        public void InANewGameTheMoveInputPushedUpSwingsAClimbWithNoWallAheadIntoAPendulum()
        {
            // The callback gives the actor prefab the climb controller before the game spawns the
            // player. No wall is placed, and with the input at rest the player stays in Climb for
            // four frames.
            Player player = CutsceneTests.NewGameInTheWorld(() =>
                GameData.Instance.PrefabActor.prefab.AddComponent<Animator>().runtimeAnimatorController = ClimbController());
            player.TryToClimb(1f);
            EngineLoop.Run(4);
            Assert.Equal("Climb", State(player.Animator));

            // Pushing the vertical axis up for four frames leads to a Bump pendulum. The axis is
            // set back to 0 before the asserts.
            Input.SetAxis("vertical", 1f);
            EngineLoop.Run(4);
            Input.SetAxis("vertical", 0f);
            Assert.Equal((int)PendulumTransitionType.Bump, player.Animator.GetInteger("PendulumType"));
            Assert.Equal("Pendulum", State(player.Animator));
        }

        // In a new game the move input steers the swim too: at rest the swim state holds still, pushed up it swims forward.
        [Fact]
        public void InANewGameTheMoveInputPushedUpSwimsForward()
        {
            var exceptions = LoggedExceptions();
            Player player = CutsceneTests.NewGameInTheWorld(() =>
                GameData.Instance.PrefabActor.prefab.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                    .AddLayer("Base Layer").AddState(0, "Swim", 1f, true, null, ScriptableObject.CreateInstance<SwimLocomotion>()));
            // With no input, the swim state gives a RunForward of 0 and no action hold.
            EngineLoop.Run(4);
            Assert.Equal(0f, player.Animator.GetFloat("RunForward"));
            Assert.False(player.isActionHolding);

            // A second with the vertical axis at 1 sets the swim target to 2, twice the input.
            // RunForward eases to between 1.9 and 2 while RunHorizontal stays 0, and the action is
            // held.
            Input.SetAxis("vertical", 1f);
            EngineLoop.RunSeconds(1f);
            Input.SetAxis("vertical", 0f);
            Assert.Equal(2f, player.Animator.GetBehaviour<SwimLocomotion>()._targetAxisY);
            Assert.InRange(player.Animator.GetFloat("RunForward"), 1.9f, 2f);
            Assert.Equal(0f, player.Animator.GetFloat("RunHorizontal"));
            Assert.True(player.isActionHolding);
            Assert.Empty(exceptions);
        }
    }
}
