using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Every test starts on a clean stand-in engine: the engine's state is static, as Unity's is.
    public abstract class EngineTest : IDisposable
    {
        /// <summary>
        /// A per-process folder under temp, so test runs never read or write each other's saved
        /// files.
        /// </summary>
        static EngineTest() => Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Environment.ProcessId));

        protected EngineTest()
        {
            // Objects, time and input left by an earlier test would otherwise carry into this one.
            EngineLoop.Reset();
            // The asset cache is the game's, kept across scenes: a load left pending by the last test would hold the next boot.
            TalneRex.Manager.AddressableCache._instance = null;
            // So are the game's singletons and its data: each test is a fresh start of the game.
            ((System.Collections.IDictionary)typeof(SingletonManager).GetField("_instances",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            TalneRex.Manager.DataManager._instance = null;
            // These static flags would stop a second GameMain from booting or leave it paused or
            // mid-scene-change.
            GameMain.alreadyCreate = false;
            GameMain._changingScene = false;
            GameMain._shuttingDown = false;
            GameMain._paused = false;
            // Fresh empty tables each test, so no test sees records another one filled.
            MakeStaticTables();
        }

        // The static data tables that the game holds from its boot on (each actor looks itself up as it wakes); a test fills the records it needs.
        protected static TalneRex.Manager.StaticDataManager MakeStaticTables()
        {
            var tables = Make<TalneRex.Manager.StaticDataManager>();
            // Every public table field gets a new empty asset of its exact type, so none is null
            // when an actor looks itself up.
            foreach (var field in typeof(TalneRex.Manager.StaticDataManager).GetFields())
                if (typeof(TalneRex.Data.StaticData).IsAssignableFrom(field.FieldType))
                    field.SetValue(tables, ScriptableObject.CreateInstance(field.FieldType));
            TalneRex.Manager.StaticDataManager._instance = tables;
            return tables;
        }
        /// <summary>
        /// Reset again on the way out, so nothing made here outlives the test.
        /// </summary>
        public void Dispose() => EngineLoop.Reset();

        // The exceptions logged from now on, as the game's log shows them.
        protected static System.Collections.Generic.List<string> LoggedExceptions()
        {
            var exceptions = new System.Collections.Generic.List<string>();
            // Only LogType.Exception entries are kept; errors and warnings are not.
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            return exceptions;
        }

        protected static T Make<T>(string name = null, GameObject parent = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            // Not keeping world position, so the new object sits at its parent's origin.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        // A key pressed for one frame and let go on the next.
        protected static void Press(KeyCode key)
        {
            // Down for one frame and up on the next, so both the press and the release are seen.
            Input.SetKey(key, true);
            EngineLoop.Step();
            Input.SetKey(key, false);
            EngineLoop.Step();
        }

        // The player accepts the EULA that the menu shows first, as the game's intro window takes it.
        protected static void AcceptEula(GameMain gameMain)
        {
            var intro = gameMain._uiManager.GetComponentInChildren<IntroLogic>(true);
            intro.EULAScrollChange(Vector2.zero);
            intro.Continue();
        }

        // A new game as the player starts it from the main menu: a name entered, then the difficulty chosen.
        protected static GameMain NewGameFromMenu(string inName)
        {
            GameMain gameMain = FirstScene.Build();
            // Eight seconds of game time bring the boot through to the menu before the EULA is
            // accepted.
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);
            MainMenuLogic menu = gameMain._uiManager.MainMenu;
            menu.NewGame();
            menu.nameInput.text = inName;
            menu.EnterName();
            menu.SelectDifficulty();
            // At most 60 frames. The game is returned even if it never reaches InGameMode, and the
            // caller's asserts catch that.
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();
            return gameMain;
        }

        // The fire system that a game scene holds: every item registers with it as it wakes.
        protected static TalneRex.Manager.FireSystemManager MakeFireSystem()
        {
            var fires = Make<TalneRex.Manager.FireSystemManager>();
            // Init is a coroutine. It is started on the manager itself so that it runs over the
            // engine's frames.
            fires.StartCoroutine(fires.Init());
            return fires;
        }

        // The item system that a game scene holds: items read their durability and mass per material from it.
        protected static ItemSystemManager MakeItemSystem()
        {
            var items = Make<ItemSystemManager>();
            items.StartCoroutine(items.Init());
            return items;
        }

        protected static readonly Vector3 Box = new Vector3(4f, 4f, 4f);

        // Like a scene object: fields set before Awake, in a trigger box when a size is given.
        protected static T Place<T>(Vector3 position, Action<T> setup = null, Vector3? boxSize = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            // Inactive until setup is done, so Awake and OnEnable see the fields set, as from a
            // scene.
            go.SetActive(false);
            go.transform.position = position;
            if (boxSize.HasValue)
            {
                var box = go.AddComponent<BoxCollider>();
                box.size = boxSize.Value;
                box.isTrigger = true;
            }
            var c = go.AddComponent<T>();
            // An empty array, not null, for the links a trigger parent walks.
            if (c is TriggerParent parent) parent.m_TriggerLinks = new TriggerLink[0];
            setup?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        // The player's survival stats as the world's player holds them, out of any weather: exhaustion, and cold shaking the
        // player from 50 on, a shake costing 5 health and coming round every half second.
        protected static Exhaustion MakeExhaustion(Player inPlayer)
        {
            Make<CameraEffectsManager>();
            Make<UIManager>();
            var exhaustion = inPlayer.gameObject.AddComponent<Exhaustion>();
            exhaustion.exIncreaseByStamina = 0.5f;
            exhaustion.exhaustionMultiplier = 1f;
            exhaustion.exhaustionRecoverDelay = 1f;
            // A flat 10 across 0 to 1.
            exhaustion.exhaustionRecoverRateCurve = AnimationCurve.Constant(0f, 1f, 10f);
            exhaustion.highExThreshold = 90f;
            exhaustion.exEffectsPlayTime = AnimationCurve.Constant(0f, 1f, 0.5f);
            exhaustion.heavyBreathingVolume = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            exhaustion.lowHealthHeartRateMultiplier = AnimationCurve.Constant(0f, 100f, 1f);
            exhaustion.coldWeatherThreshold = 100f;
            // Linear from (50, 0) to (100, 1): a value of 75 reads 0.5.
            exhaustion.m_CrosshairAdd = AnimationCurve.Linear(50f, 0f, 100f, 1f);
            exhaustion.coldLoseHealthThreshold = 50f;
            exhaustion.coldLoseHealthTime = AnimationCurve.Linear(0f, 0f, 10f, 1f);
            exhaustion.coldLoseHealthAmount = AnimationCurve.Constant(0f, 1f, 5f);
            exhaustion.coldLoseHealthCoverage = AnimationCurve.Linear(0f, 0f, 10f, 1f);
            exhaustion.coldLoseHealthWait = 0.2f;
            exhaustion.minHealthLoseThreshold = 10f;
            exhaustion.coldRecoverRateCurve = AnimationCurve.Constant(0f, 1f, 1f);
            exhaustion.steamBreath = exhaustion.gameObject.AddComponent<ParticleSystem>();
            exhaustion.onHitController = Make<TPCamera.ThirdPersonCameraController>();
            return exhaustion;
        }

        // The player as a scene holds it: tagged, on a character controller, in full health.
        protected static Player MakePlayer(Vector3 position, Action<GameObject> setup = null)
        {
            var go = new GameObject("Player");
            // The tag, position, controller and caller's setup all come before Player wakes.
            go.SetActive(false);
            go.tag = "Player";
            go.transform.position = position;
            var cc = go.AddComponent<CharacterController>();
            cc.height = 2f; cc.radius = 0.5f; cc.center = Vector3.up;
            setup?.Invoke(go);
            var player = go.AddComponent<Player>();
            player.stats.current.health.max = 100f;
            player.stats.current.health.value = 100f;
            go.SetActive(true);
            return player;
        }

        // The player of a world scene: its animator, its data (a new game's), the game's controls and a hand to hold a weapon in.
        protected static Player MakeArmedPlayer(Vector3 position, Action<GameObject> setup = null)
        {
            // The animator is in place before Player wakes, then the caller's own setup runs.
            var player = MakePlayer(position, go => { go.AddComponent<Animator>(); setup?.Invoke(go); });
            var data = new TalneRex.Data.PlayerData();
            // The record and the actor link are set before ResetData hands the data over.
            data._sdRecord = new TalneRex.Data.SRPlayer();
            data._actor = player;
            player.ResetData(data);
            player._controls = Controls.CreateWithDefaultBindings();
            player.weaponBone = new GameObject("Hand").transform;
            player.weaponBone.SetParent(player.transform, false);
            player.weaponBone.localPosition = new Vector3(0f, 1f, 0.5f);
            return player;
        }

        // An item's prefab at its address, as the game loads it: set up, not woken yet.
        protected static T Prefab<T>(string address, Action<T> setup) where T : Item
        {
            // The address's last part: "Items/GrapplingHook01" gives "GrapplingHook01".
            var go = new GameObject(System.IO.Path.GetFileName(address));
            // A prefab stays unwoken. Only copies made from it run.
            go.SetActive(false);
            var item = go.AddComponent<T>();
            // Empty, not null, so the item never walks a missing list.
            item.damageStates = new Item.DamageState[0];
            setup(item);
            UnityEngine.AddressableAssets.Addressables.Register(address, go);
            return item;
        }
    }
}
