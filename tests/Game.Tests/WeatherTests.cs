/*
 * Exercises the weather manager, vibration manager and fire system by building their objects in
 * code, advancing the engine loop by frames or seconds, then asserting on the resulting state. The
 * constructor installs a data manager with empty world data before each test, and Dispose removes
 * it. The fire tests share one helper that sets up the fire manager and its effects pool, and
 * another that places lightable receivers.
 */
using System;
using DarkTonic.MasterAudio;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.Objects;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J26: the weather manager moves the time of day and the weather on the loop, the weather-based sounds
    // follow; fire spreads from a burning receiver to the receivers in its flames.
    public class WeatherTests : EngineTest, IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own data manager; Dispose
        /// nulls it and then runs the base cleanup.
        /// </summary>
        public WeatherTests() => DataManager._instance = new DataManager { _worldData = new WorldData() };
        public new void Dispose() { DataManager._instance = null; base.Dispose(); }

        static WeatherManager MakeWeather(PlaylistController inSounds)
        {
            var go = new GameObject("Weather");
            // The object stays inactive while fields are filled, so the component's Awake and
            // OnEnable only run once it is configured at the final SetActive.
            go.SetActive(false);
            var weather = go.AddComponent<WeatherManager>();
            weather.weatherSettings = new[] { new WeatherManager.WeatherSetting(), new WeatherManager.WeatherSetting { levelFrequency = 0f },
                new WeatherManager.WeatherSetting { levelFrequency = 0f }, new WeatherManager.WeatherSetting { levelFrequency = 0f } };
            // At this speed one real second advances the clock one game minute, which the
            // time-of-day assertion relies on.
            weather.globalSpeed = 60f;
            // Equal minimum and maximum make the blizzard timer fixed rather than random.
            weather.blizzardMinTimer = weather.blizzardMaxTimer = 60f;
            weather.weatherLevelTransition = 0.02f;
            weather.weatherSounds = inSounds;
            weather.weatherSoundVibrationTags = new[] { "", "", "", "", "" };
            weather.farFogRing = new GameObject("FogRing").AddComponent<ParticleSystem>();
            go.SetActive(true);
            return weather;
        }

        [Fact]
        public void WeatherTurnsToTheBlizzardOverTimeAndItsSoundsFollow()
        {
            MakePlayer(Vector3.zero).gameObject.AddComponent<PlayerController>();
            Make<VibrationManager>();
            RenderSettings.skybox = new Material(Shader.Find("Skybox"));
            MasterAudio.AddSoundGroup("MicroSoundBank", 1f);
            MasterAudio.AddSoundGroup("CalmWind", 5f);
            MasterAudio.AddSoundGroup("StormWind", 5f);
            var weather = MakeWeather(Make<PlaylistController>());
            weather.WeatherActiveToggle(true);

            var wind = new GameObject("Wind");
            // Kept inactive so the weather link registers the sound only after both components are
            // set up.
            wind.SetActive(false);
            new GameObject("Source", typeof(AudioSource)).transform.SetParent(wind.transform, false);
            var sounds = wind.AddComponent<WeatherBasedSounds>();
            // Index 2 is the storm sound; the test expects it chosen once intensity reaches 1.
            sounds.sounds = new[] { new PoolNames.MasterAudioSound("CalmWind", null), new PoolNames.MasterAudioSound("CalmWind", null), new PoolNames.MasterAudioSound("StormWind", null) };
            sounds.sound = sounds.sounds[0];
            var link = wind.AddComponent<WeatherObject>();
            link.registerWeatherBasedSound = true;
            link.weatherBasedSound = sounds;
            wind.SetActive(true);

            EngineLoop.RunSeconds(0.5f);
            // Half a second in, the weather has not yet begun to rise.
            Assert.Equal(0f, weather.WeatherIntensity);

            EngineLoop.RunSeconds(4f);
            // After 0.5 + 4 = 4.5 seconds at speed 60, the clock moves 4.5 × 60 / 3600 = 0.075
            // hours, so 12 becomes 12.075.
            Assert.Equal(12f + 4.5f * 60f / 3600f, weather.TimeOfDay, 3);
            Assert.Equal(3, weather._snowLevel.Index);
            Assert.Equal(1f, weather.WeatherIntensity);
            Assert.Same(sounds.sounds[2], sounds.sound);

            // Toggling the object off and on replays its current sound, so the storm group should
            // play and the calm one should not.
            wind.SetActive(false);
            wind.SetActive(true);
            Assert.True(MasterAudio.GroupIsPlaying("StormWind"));
            Assert.False(MasterAudio.GroupIsPlaying("CalmWind"));
        }

        [Fact]
        public void AForceStoppedVibrationEndsWithoutTellingItsOwner()
        {
            var vibrations = Place<VibrationManager>(Vector3.zero, v => v.settings = new[] { new VibrationManager.VibrationSetting { name = "Rumble" } });
            bool told = false;
            // The callback flips the flag, so the test can check whether stopping reports back.
            var rumble = vibrations.SetVibration("Rumble", vibrations.transform, null, () => told = true);
            EngineLoop.Step();

            // With false, the vibration is expected to end by the next step without running the
            // callback.
            rumble.ForceStop(false);
            EngineLoop.Step();
            Assert.Null(vibrations.GetActiveVibration("Rumble", vibrations.transform));
            Assert.False(told);
        }

        /// <summary>
        /// Each receiver can burn after one second of exposure and gets a mesh to attach its fire
        /// effect to.
        /// </summary>
        static FireSystemReceiver MakeReceiver(Vector3 inPosition) => Place<FireSystemReceiver>(inPosition, r =>
        {
            r.canLightOnFire = true;
            r.fireResistanceTime = 1f;
            r.fireEffectAttach = r.gameObject.AddComponent<AssignableMesh>();
            r.gameObject.AddComponent<AttachPoint>();
        });

        // The fire system of a game scene with the pool of fire and smoke effects that a receiver set on fire takes.
        static void MakeFireWithItsEffects()
        {
            var fires = Make<FireSystemManager>();
            // Init is a coroutine, so it must be started on the manager rather than called
            // directly.
            fires.StartCoroutine(fires.Init());
            Make<TalneRex.GameController>();
            var holder = new GameObject("Prefabs");
            // The inactive holder keeps the prefab out of the live scene; the smoke effect is its
            // child, and the prefab is pooled under the receiver's fire effects pool name.
            holder.SetActive(false);
            var vfx = new GameObject("FireVfx", typeof(AssignableMeshEffect));
            vfx.transform.SetParent(holder.transform, false);
            new GameObject("SmokeVfx", typeof(AssignableMeshEffect)).transform.SetParent(vfx.transform, false);
            PathologicalGames.PoolManager.Pools.Create(FireSystemReceiver.FireEffectsPool).CreatePrefabPool(new PathologicalGames.PrefabPool(vfx.transform));
        }

        [Fact]
        public void AFireLightsAReceiverInItsFlamesAfterItsResistanceTimeAndSparesOneFarAway()
        {
            MakeFireWithItsEffects();

            var burning = MakeReceiver(Vector3.zero);
            var near = MakeReceiver(new Vector3(2f, 0f, 0f));
            var far = MakeReceiver(new Vector3(30f, 0f, 0f));
            // Two frames let the new receivers initialise before the fire starts.
            EngineLoop.Run(2);
            burning.SetOnFire();

            EngineLoop.RunSeconds(0.5f);
            // 0.5 seconds is under the one-second resistance, so the near receiver has not caught
            // yet; by 1.5 seconds it has, while the one 30 units away stays out of reach.
            Assert.False(near.OnFire);

            EngineLoop.RunSeconds(1f);
            Assert.True(near.OnFire);
            Assert.NotNull(near._fireVfx);
            Assert.False(far.OnFire);
        }

        // A character beside a fire, in its damage bounds but not catching fire, loses its damage per second while it stays there.
        [Fact]
        public void AFireDamagesACharacterBesideItEveryDamageInterval()
        {
            MakeFireWithItsEffects();

            var burning = MakeReceiver(Vector3.zero);
            var character = CombatTests.Enemy<Character>("Beside", new Vector3(2f, 0f, 0f), 100f, e => e.gameObject.AddComponent<FireSystemReceiver>());
            EngineLoop.Run(2);
            burning.SetOnFire();

            EngineLoop.RunSeconds(1f);
            // One second beside the fire is expected to cost about 10 health, with 2.5 of
            // tolerance for frame timing.
            Assert.InRange(character.Health, 100f - 10f - 2.5f, 100f - 10f + 2.5f);
        }
    }
}
