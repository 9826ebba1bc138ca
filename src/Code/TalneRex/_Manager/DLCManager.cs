using System.Collections;
using UnityEngine;
using Facepunch.Steamworks;
using TalneRex.Utility;

namespace TalneRex.Manager
{
    public class DLCManager : AbstractGameManager
    {
        public enum DLC
        {
            RavenPack,
            OverlordPack,
            ElitePouchPack,
            EliteGrapplingHookPack,
            EliteOutfitPack,
            WolfPack,
            HalloweenPack
        }
        
        public enum ManagerType { Scene, Runtime }

        public static DLCManager _instance = null;
        [Tooltip("Whether the manager came with the scene's manager list or was made when first asked for")]
        public ManagerType managerType = ManagerType.Scene;
        public const string ElitePouchID = "ID_BagElite";
        public const string RavenPetID = "ID_PetRaven";
        public const string OutfitRavenBody = "ID_OutfitRavenBody";
        public const string OutfitRavenGloves = "ID_OutfitRavenGloves";
        public const string OutfitRavenBoots = "ID_OutfitRavenBoots";

        public const string OverlordPetID = "ID_PetOverlord";
        public const string OutfitOverlordBody = "ID_OutfitOverlordBody";
        public const string OutfitOverlordGloves = "ID_OutfitOverlordGloves";
        public const string OutfitOverlordBoots = "ID_OutfitOverlordBoots";

        public const string OutfitWolfBody = "ID_OutfitWolfBody";
        public const string OutfitWolfGloves = "ID_OutfitWolfGloves";
        public const string OutfitWolfBoots = "ID_OutfitWolfBoots";

        public const string OutfitEliteBody = "ID_OutfitEliteBody";
        public const string OutfitEliteGloves = "ID_OutfitEliteGloves";
        public const string OutfitEliteBoots = "ID_OutfitEliteBoots";

        public const string OutfitHalloweenBody = "ID_OutfitHalloweenBody";
        public const string OutfitHalloweenGloves = "ID_OutfitHalloweenGloves";
        public const string OutfitHalloweenBoots = "ID_OutfitHalloweenBoots";
        public const string PetPumpkin = "ID_PetPumpkin";

        public const string OutfitHalloween2Body = "ID_OutfitHalloween2Body";
        public const string OutfitHalloween2Gloves = "ID_OutfitHalloween2Gloves";
        public const string OutfitHalloween2Boots = "ID_OutfitHalloween2Boots";

        public uint steamAppID = 0;
        public uint steamRavenPackID = 0;
        public uint steamOverlordPackID = 0;
        public uint steamElitePouchPackID = 0;
        public uint steamEliteGrapplingHookPackID = 0;
        public uint steamEliteOutfitPackID = 0;
        public uint steamWolfPackID = 0;
        public uint steamHalloweenPackID = 0;

        public const string PSRavenPackID = "RAVENPACK0000000";
        public const string PSOverlordPackID = "OVERLORDPACK0000";
        public const string PSElitePouchPackID = "ELITEPOUCHPACK00";
        public const string PSEliteGrapplingHookPackID = "ELITEGRAPPACK000";
        public const string PSEliteOutfitPackID = "ELITEOUTFITPACK0";
        public const string PSWolfPackID = "WOLFPACK00000000";
        public const string PSHalloweenPackID = "HALLOWEENPACK000";

        public const string XboxRavenPackID = "<XBOX_RAVEN_PACK_ID>";
        public const string XboxOverlordPackID = "<XBOX_OVERLORD_PACK_ID>";
        public const string XboxElitePouchPackID = "<XBOX_ELITE_POUCH_PACK_ID>";
        public const string XboxEliteGrapplingHookPackID = "<XBOX_ELITE_GRAPPLING_HOOK_PACK_ID>";
        public const string XboxEliteOutfitPackID = "<XBOX_ELITE_OUTFIT_PACK_ID>";
        public const string XboxWolfPackID = "<XBOX_WOLF_PACK_ID>";
        public const string XboxHalloweenPackID = "<XBOX_HALLOWEEN_PACK_ID>";

        public AchievementPair[] achievementPairs;

        [System.Serializable]
        public class AchievementPair
        {
            [Tooltip("Steam Achievement ID. We are using this as main to find others in different platform")]
            public string steamAchievement;
            [Tooltip("Steam stat for this achievement")]
            public string steamStat;
            [Tooltip("Stat count needed to trigger this achievement")]
            public int statCount;
            [Tooltip("PlayStation 4 Trophy ID")]
            public int ps4Trophy;
            [Tooltip("PlayStation 5 Trophy ID")]
            public int ps5Trophy;
            [Tooltip("Xbox Achievement ID")]
            public string xboxAchievement;
        }

        public enum ActivityOutcome
        {
            Completed,
            Failed,
            Abandoned
        }

        public Client _steamClient = null;

        public string UserName => _steamClient != null ? _steamClient.Username : "";
        public string CurrentLanguage => _steamClient != null ? _steamClient.CurrentLanguage : "";
        public ulong OwnerSteamID => _steamClient != null ? _steamClient.SteamId : 0;
        public ulong UserSteamID => _steamClient != null ? _steamClient.SteamId : 0;

        public static bool Available => _instance != null;

        public static DLCManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject managerObj = new GameObject("DLC Manager");
                    DontDestroyOnLoad(managerObj);

                    _instance = managerObj.AddComponent<DLCManager>();
                    _instance.managerType = ManagerType.Runtime;
                    _instance.StartCoroutine(_instance.Init());
                }

                return _instance;
            }
        }

        public override IEnumerator Init()
        {
#if UNITY_STANDALONE || UNITY_META
            float timer = 0f;
            _steamClient = new Client(steamAppID);
            while (!_steamClient.IsValid)
            {
                timer += Time.deltaTime;

                if(timer >= Constant.CONNECTION_LIMIT)
                {
                    Debug.LogError("DLC Manager Failed To Connect");
                    yield break;
                }

                yield return null;
            }

            Debug.Log("Client Connected");
            ProcessDLC();
#endif
            yield return null;
        }

        public void SetAchievementStat(string inName, int inCount)
        {
            if (_steamClient != null && _steamClient.IsValid)
                _steamClient.Stats.Set(inName, inCount);
        }

        public void CaptureScreenshot()
        {
            if (_steamClient != null && _steamClient.IsValid)
                _steamClient.Screenshots.Trigger();
        }

        // Achievements are stats that reach their count: the pair's stat is set to it.
        public void TriggerAchievement(string inID)
        {
            if (achievementPairs == null)
                return;
            foreach (AchievementPair pair in achievementPairs)
                if (pair.steamAchievement == inID)
                    SetAchievementStat(pair.steamStat, pair.statCount);
        }

        public override void Destroy()
        {
            if (_steamClient != null)
            {
                _steamClient.Dispose();
                _steamClient = null;
            }
        }

        public bool HasDLC(DLC inDLC)
        {
#if UNITY_STANDALONE || UNITY_META
            switch (inDLC)
            {
                case DLC.RavenPack:
                    if(_steamClient != null)
                        return _steamClient.App.IsDlcInstalled(steamRavenPackID);
                    break;
                case DLC.OverlordPack:
                    if(_steamClient != null)
                        return _steamClient.App.IsDlcInstalled(steamOverlordPackID);
                    break;
                case DLC.ElitePouchPack:
                    if(_steamClient != null)
                        return _steamClient.App.IsDlcInstalled(steamElitePouchPackID);
                    break;
                case DLC.EliteGrapplingHookPack:
                    if(_steamClient != null)
                        return _steamClient.App.IsDlcInstalled(steamEliteGrapplingHookPackID);
                    break;
                case DLC.EliteOutfitPack:
                    if(_steamClient != null)
                        return _steamClient.App.IsDlcInstalled(steamEliteOutfitPackID);
                    break;
                case DLC.WolfPack:
                    if(_steamClient != null)
                        return _steamClient.App.IsDlcInstalled(steamWolfPackID);
                    break;
                case DLC.HalloweenPack:
                    if(_steamClient != null)
                        return _steamClient.App.IsDlcInstalled(steamHalloweenPackID);
                    break;
            }
#endif
            return false;
        }

        public void ProcessDLC()
        {
            if (_steamClient == null || !_steamClient.IsValid)
            {
                Debug.Log("Client not Initialized");
                return;
            }

            bool hasRavenPack = _steamClient.App.IsDlcInstalled(steamRavenPackID);
            bool hasOverlordPack = _steamClient.App.IsDlcInstalled(steamOverlordPackID);
            bool hasElitePouchPack = _steamClient.App.IsDlcInstalled(steamElitePouchPackID);
            bool hasEliteGrapplingHookPack = _steamClient.App.IsDlcInstalled(steamEliteGrapplingHookPackID);
            bool hasEliteOutfitPack = _steamClient.App.IsDlcInstalled(steamEliteOutfitPackID);
            bool hasWolfPack = _steamClient.App.IsDlcInstalled(steamWolfPackID);
            bool hasHalloweenPack = _steamClient.App.IsDlcInstalled(steamHalloweenPackID);

            Debug.Log($"Raven Pack = {hasRavenPack}");
            Debug.Log($"Overlord Pack = {hasOverlordPack}");
            Debug.Log($"Elite Pouch = {hasElitePouchPack}");
            Debug.Log($"Elite Grappling Hook Pack = {hasEliteGrapplingHookPack}");
            Debug.Log($"Elite Outfit Pack =  {hasEliteOutfitPack}");
            Debug.Log($"Wolf Pack = {hasWolfPack}");
            Debug.Log($"Halloween Pack = {hasHalloweenPack}");

            Debug.Log($"CurrentLanguage = {CurrentLanguage}");

            if (ObjectiveManager.Instance != null)
            {
                ObjectiveManager.Instance.Unlocked(ID.PetRaven, hasRavenPack);
                ObjectiveManager.Instance.Unlocked(ID.PetRonin, hasOverlordPack);
            }

            if (GearDataManager.Instance != null)
            {
                GearDataManager.Instance.Unlocked(new Gear.GearData(ElitePouchID, Gear.GearType.Wearable), hasElitePouchPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(RavenPetID, Gear.GearType.Consumable), hasRavenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitRavenBody, Gear.GearType.Outfit), hasRavenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitRavenGloves, Gear.GearType.Consumable), hasRavenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitRavenBoots, Gear.GearType.Consumable), hasRavenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OverlordPetID, Gear.GearType.Consumable), hasOverlordPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitOverlordBody, Gear.GearType.Outfit), hasOverlordPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitOverlordGloves, Gear.GearType.Consumable), hasOverlordPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitOverlordBoots, Gear.GearType.Consumable), hasOverlordPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitEliteBody, Gear.GearType.Outfit), hasEliteOutfitPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitEliteGloves, Gear.GearType.Consumable), hasEliteOutfitPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitEliteBoots, Gear.GearType.Consumable), hasEliteOutfitPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitWolfBody, Gear.GearType.Outfit), hasWolfPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitWolfGloves, Gear.GearType.Consumable), hasWolfPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitWolfBoots, Gear.GearType.Consumable), hasWolfPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloweenBody, Gear.GearType.Outfit), hasHalloweenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloweenGloves, Gear.GearType.Consumable), hasHalloweenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloweenBoots, Gear.GearType.Consumable), hasHalloweenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloween2Body, Gear.GearType.Outfit), hasHalloweenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloween2Gloves, Gear.GearType.Consumable), hasHalloweenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloween2Boots, Gear.GearType.Consumable), hasHalloweenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(PetPumpkin, Gear.GearType.Consumable), hasHalloweenPack);
                GearDataManager.Instance.Unlocked(new Gear.GearData(ElitePouchID, Gear.GearType.Wearable), hasElitePouchPack);
            }
        }

        public void BossDie()
        {
#if UNITY_STANDALONE || UNITY_META
            bool unlockedPouch = ((MagicArrowUse.HasUnlockedElitePouch == 0 && StaticSettings.Player.HP <= 10) ||
                                StaticSettings.Player.PouchPresence && StaticSettings.Player.MagicArrowUse == 0) && StaticSettings.NormalGameMode;
            bool grapplinghook = StaticSettings.Player.CurrentObjective >= (int)ID.BookExplainGreyWolf;
            bool unlockOutfit = StaticSettings.DataPhase == 0 && !StaticSettings.UnlockedElitePouch;
            bool wolfPack = StaticSettings.DataPhase == 0;
            bool unlockHalloween = StaticSettings.DataPhase == 0;
            bool unlockHalloween2 = StaticSettings.DataPhase == 0;

            if (ObjectiveManager.Instance != null)
            {
                if (unlockedPouch) ObjectiveManager.Instance.Unlocked(ID.UnlockedElitePouch, true);
                if (grapplinghook) ObjectiveManager.Instance.Unlocked(ID.ObtainedGrapplingHook, true);
            }

            if (GearDataManager.Instance != null)
            {
                if (unlockedPouch) GearDataManager.Instance.Unlocked(new Gear.GearData(ElitePouchID, Gear.GearType.Wearable), unlockedPouch);
                if (grapplinghook) GearDataManager.Instance.Unlocked(new Gear.GearData(ElitePouchID, Gear.GearType.Wearable), grapplinghook);
                if (unlockOutfit) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitRavenBody, Gear.GearType.Outfit), unlockOutfit);
                if (unlockOutfit) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitRavenBoots, Gear.GearType.Consumable), unlockOutfit);
                if (unlockOutfit) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitRavenGloves, Gear.GearType.Consumable), unlockOutfit);
                if (wolfPack) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitWolfBody, Gear.GearType.Outfit), wolfPack);
                if (wolfPack) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitWolfGloves, Gear.GearType.Consumable), wolfPack);
                if (wolfPack) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitWolfBoots, Gear.GearType.Consumable), wolfPack);
                if (unlockHalloween) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloweenBody, Gear.GearType.Outfit), unlockHalloween);
                if (unlockHalloween) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloweenGloves, Gear.GearType.Consumable), unlockHalloween);
                if (unlockHalloween) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloweenBoots, Gear.GearType.Consumable), unlockHalloween);
                if (unlockHalloween2) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloween2Body, Gear.GearType.Outfit), unlockHalloween2);
                if (unlockHalloween2) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloween2Gloves, Gear.GearType.Consumable), unlockHalloween2);
                if (unlockHalloween2) GearDataManager.Instance.Unlocked(new Gear.GearData(OutfitHalloween2Boots, Gear.GearType.Consumable), unlockHalloween2);
                if (unlockHalloween || unlockHalloween2) GearDataManager.Instance.Unlocked(new Gear.GearData(PetPumpkin, Gear.GearType.Consumable), true);

                GearDataManager.Instance.UpdateStatus();
            }

            if (unlockedPouch)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransform(StaticSettings.UnboxingElitePouchBark, Player.Instance.transform);
            }
            

            if((MagicArrowUse.HasUnlockedElitePouch == -1 || MagicArrowUse.HasUnlockedElitePouch == 0)  && StaticSettings.NormalGameMode)
                SetAchievementStat("noelitepouch", 1);

            if (StaticSettings.DataPhase == 0)
            {
                if (MagicArrowUse.HasUnlockedElitePouch == 0)
                    SetAchievementStat("nomagicarrowused", 1);

                if (StaticSettings.Player.HP == MagicArrowUse.Player_HP_BeforeBossFight)
                    SetAchievementStat("noproutine", 1);

                if (StaticSettings.Player.Spirit == MagicArrowUse.Player_Spirit_BeforeBossFight)
                    SetAchievementStat("nospiritloss", 1);
            }
#endif
        }

        public void Update()
        {
#if UNITY_STANDALONE || UNITY_META
            _steamClient.Update();
#endif
        }

        public void HasElitePouckPack() => SetAchievementStat("has_elitepouch_pack", 1);
        public void HasRavenPack() => SetAchievementStat("has_raven_pack", 1);
        public void HasOverlordPack() => SetAchievementStat("has_overlord_pack", 1);
        public void HasEliteOutfitPack() => SetAchievementStat("has_eliteoutfit_pack", 1);
        public void HasWolfPack() => SetAchievementStat("has_wolf_pack", 1);
        public void HasHalloweenPack() => SetAchievementStat("has_halloween_pack", 1);
    }
}
