/*
 * Names the game's audio groups and object pools as enums, and wraps playback and spawning around
 * them. MasterAudioSound resolves a group name, either its own text or the name of a
 * MasterAudioGroupNames member, and passes it to MasterAudio's play calls. It keeps the last play
 * result so that Stop can end that sound. PoolManagerObj finds or creates a PathologicalGames pool
 * from a PoolManagerPoolNames member's name, spawns its prefab there and records where the copy
 * landed. A later spawn can then drop onto the ground under that recorded place. Its sphere-cast
 * helper writes its hit into the static LineCollisionSphere.hitInfo, so any caller reading that
 * field sees the most recent cast from any object.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace PoolNames
{
	/// <summary>
	/// When playSound is set, MasterAudioSound.SoundType takes a member's name through ToString as
	/// the group name, so renaming a member changes which MasterAudio group plays. Unity stores
	/// enum fields as their number, so each member must keep its written value.
	/// </summary>
	public enum MasterAudioGroupNames
	{
		/// <summary>
		/// With playSound set, this member still produces the text "NONE" as a group name, since
		/// SoundType only treats an empty string as no sound.
		/// </summary>
		NONE = -1,
		FootstepsCompactGravel = 0,
		FootstepsLooseSnow = 1,
		FootstepsHuge = 2,
		Wind = 3,
		BossSwipes = 4,
		BossAlert = 5,
		BossAttackGrowls = 6,
		PlayerOnHitGroans = 7,
		PlayerStomachGrowls = 8,
		PlayerHeartbeatsx1 = 9,
		PlayerHeartbeatsx15 = 10,
		PlayerHeartbeatsx2 = 11,
		PlayerHeavyBreathing = 12,
		PlayerShivering = 13,
		PlayerInjured = 14,
		/// <summary>
		/// Numbers skip here (15, then 18), and again further on. A new member needs a number of
		/// its own rather than a shift of the ones after it, or saved fields would point at other
		/// groups.
		/// </summary>
		HookShotRopeRelease = 16,
		HookShotRopeLoop = 17,
		HookShotPull = 19,
		PlayerCoughs = 20,
		PlayerYawns = 21,
		CrowIdle = 22,
		CrowScared = 23,
		CrowFlight = 24,
		LargeRockBlast = 25,
		RockImpacts = 26,
		MediumRockBlast = 27,
		WraithAttackAlert = 28,
		WraithIdle = 29,
		WraithDeath = 30,
		BowPullBack = 31,
		BowOverdraw = 32,
		BowRelease = 33,
		ArrowBreaks = 34,
		ArrowFlyLoop = 35,
		ArrowImpactsNoMat = 36,
		BannerHeavyFlapLoop = 37,
		BannerMedFlapLoop = 38,
		BannerLightFlapLoop = 39,
		BowLoad = 40,
		BowUndraw = 41,
		CampCookingLoop = 42,
		CampEating = 43,
		CampFireLoop = 44,
		CampFireStart = 45,
		CampWhittling = 46,
		ClimbKickRock = 47,
		ClothMovement = 48,
		CrowDeath = 49,
		CrowFlapOneOff = 50,
		CrowVocalization = 51,
		DodgeRock = 52,
		DodgeSnow = 53,
		DodgeWood = 54,
		FootstepSnowDeep = 55,
		FootstepSnowRun = 56,
		FootstepSnowWalk = 57,
		FootstepStoneRun = 58,
		FootstepStoneWalk = 59,
		FootstepWoodRun = 60,
		FootstepWoodWalk = 61,
		InjuredRockLongStride = 62,
		InjuredRockShortStride = 63,
		InjuredSnowLongStride = 64,
		InjuredSnowShortStride = 65,
		InjuredWoodLongStride = 66,
		InjuredWoodShortStride = 67,
		LandRockHard = 68,
		LandRockLight = 69,
		LandRockMed = 70,
		LandSnowHard = 71,
		LandSnowLight = 72,
		LandSnowMed = 73,
		LandWoodHard = 74,
		LandWoodLight = 75,
		LandWoodMed = 76,
		PushLandRock = 77,
		PushLandSnow = 78,
		PushLandWood = 79,
		QuiverDrawArrow = 80,
		QuiverRattle = 81,
		ShorelineBoatwreckCreaks = 82,
		ShorelineWaterLoop = 83,
		WolfBodyRock = 87,
		WolfBodySnow = 88,
		WolfBodyWood = 89,
		WolfFootstepRock = 90,
		WolfFootstepSnow = 91,
		WolfFootstepSnowDeep = 92,
		WolfFootstepWood = 93,
		BowDraw = 94,
		BowHoldLoop = 95,
		GenericClick = 96,
		KneelToPickup = 97,
		OpenInventoryBag = 98,
		PickupItem = 99,
		StandFromPickup = 100,
		WolfAngryBark = 101,
		WolfAngryGrowl = 102,
		WolfAttentionBark = 103,
		WolfHurtBark = 104,
		WolfHurtWhimper = 105,
		WolfPlayfulBark = 106,
		WraithWhisperHint = 107,
		WraithAttack = 108,
		WraithMaterialize = 109,
		BossKneelFallRock = 110,
		BossKneelFallSnow = 111,
		BossFootstepSnow = 112,
		BossFootstepRock = 113,
		BossImpactStructure = 114,
		DebrisImpactGround = 115,
		BossMovementLong = 116,
		BossMovementShort = 117,
		PlayerVOIdleBreath = 118,
		PlayerVOBreathSprint = 119,
		PlayerVOBreathExhausted = 120,
		PlayerVOBreathLowHealth = 121,
		PlayerVOColdShiver = 122,
		PlayerVOColdShiverBlowHands = 123,
		PlayerVOAttack = 124,
		PlayerVOInjured = 125,
		PlayerVOClimbJump = 126,
		PlayerVOClimbSlip = 127,
		PlayerVOFallStart = 128,
		PlayerVOYawn = 129,
		PlayerVOCough = 130,
		HookshotChainExtendLoop = 131,
		HookshotChainPullLoop = 132,
		HookshotFire = 133,
		HookshotChainEnd = 134,
		HookshotAttach = 135,
		PunchSwipe = 136,
		PunchImpact = 137,
		KnifeSwipe = 138,
		KnifeImpact = 139,
		BossVOTargetLost = 140,
		BossVOInjured = 141,
		BossVOIdleBreath = 142,
		BossVODeath = 143,
		BossVOAttackLong = 144,
		BossVOAttack = 145,
		BossVOAlert = 146,
		BossStompSnow = 147,
		BossStompRock = 148,
		ColdFrozen = 149,
		ColdFrozenWarningTone = 150,
		ColdFrozenLoop = 151,
		ClimbKickFur = 152,
		ClimbGrabRock = 153,
		ClimbGrabFur = 154,
		PlayerColdHandRub = 155,
		PlayerWarmHandsBreath = 156,
		WarningTone = 157,
		Outrocutscene = 161,
		CrateSmash = 162,
		WaterShallowFootstep = 163,
		WaterDeepFootstep = 164,
		WaterSplashBig = 165,
		WaterSplashSmall = 166,
		UndeadWakeUp = 167,
		BellPull = 168,
		BellPushLarge = 169,
		BellPushRingFinal = 170,
		BellPushRingLarge = 171,
		BellPushRingSmall = 172,
		BellPushSmall = 173,
		DodgeIce = 174,
		DodgeWater = 175,
		FootstepIceRun = 176,
		FootstepIceWalk = 177,
		FootstepWaterDeepRun = 178,
		FootstepWaterDeepWalk = 179,
		FootstepWaterShallowRun = 180,
		FootstepWaterShallowWalk = 181,
		HammerGoreHit = 182,
		HammerIceHit = 183,
		HammerSwing = 184,
		InjuredIceLongStride = 185,
		InjuredIceShortStride = 186,
		InjuredWaterLongStride = 187,
		InjuredWaterShortStride = 188,
		LandIceHard = 189,
		LandIceLight = 190,
		LandIceMed = 191,
		LandWaterHard = 192,
		LandWaterLight = 193,
		LandWaterMed = 194,
		MeleeSwingIce = 195,
		PushLandIce = 196,
		PushLandWater = 197,
		RangedFlyIce = 198,
		SpearGoreHit = 199,
		SpearIceHit = 200,
		SpearThrow = 201,
		SwordGoreHit = 202,
		SwordIceHit = 203,
		SwordSwing = 204,
		PhoenixVOAlert = 205,
		PhoenixVOAggro = 206,
		BirdCrash = 207,
		BirdFlap = 208,
		BirdMaterialsHeavy = 209,
		BirdMaterialsLight = 210,
		BirdScreamAttack = 211,
		BirdScreamDistant = 212,
		BirdScreamInjured = 213,
		BirdAltitudeHigh = 214,
		BirdAltitudeLow = 215,
		BirdAltitudeMed = 216,
		BirdStomp = 217,
		BirdWindHigh = 218,
		BirdWindMed = 219,
		BirdSpeedHigh = 220,
		BirdSpeedMed = 221,
		BirdSpeedLow = 222,
		SwordShieldHit = 223,
		DraugrAttack = 224,
		DraugrAttackLong = 225,
		DraugrDeath = 226,
		DraugrHurt = 227,
		DraugrSpawn = 228,
		SlidingLoop = 229,
		SailClothOpen = 230,
		ChampionCharge = 231,
		TendrillLoop = 232,
		ChampionFootstepStomp = 233,
		ChampionFootstepWalk = 234,
		ChampionMeleeClothMotion = 235,
		ChampionMeleeImpacts = 236,
		ChampionMeleeStrike = 237,
		ChampionMeleeSwing = 238,
		ChampionMovementHeavyCloth = 239,
		ChampionVoxLong = 240,
		ChampionVoxMed = 241,
		ChampionVoxShort = 242,
		BowTwang = 243,
		UndeadCharge = 244,
		DebrisNoInitialImpact = 245,
		TutorialBossAttack = 246,
		TutorialBossIdle = 247,
		TutorialBossDeath = 248,
		TutorialBossInjured = 249,
		TutorialBossScream = 250,
		TutorialBossSmash = 251,
		TutorialBossStomp = 252,
		TutorialBossAttackSwing = 253,
		TutorialBossMovement = 254,
		TutorialBossWalk = 255,
		ItemPickupFoliage = 256,
		BoarDeath = 257,
		BoarHurt = 258,
		BoarIdle = 259,
		BoarWalk = 260,
		ChampionDeath = 261,
		ChampionHurt = 262,
		DeerDeath = 263,
		DeerIdle = 264,
		DeerIdle2 = 265,
		DeerInjured = 266,
		DeerWalk = 267,
		JumpIce = 268,
		JumpRock = 269,
		JumpSnow = 270,
		JumpSnowDeep = 271,
		JumpWater = 272,
		JumpWood = 273,
		HollowWoodCollisionLarge = 274,
		HollowWoodCollisionSmall = 275,
		HollowWoodDestroyLarge = 276,
		HollowWoodDestroySmall = 277,
		WoodCollisionLarge = 278,
		WoodCollisionSmall = 279,
		WoodDestroyLarge = 280,
		WoodDestroySmall = 281,
		HookshotBreak = 282,
		HookshotMiss = 283,
		TutorialBossHurtLong = 284,
		TutorialBossHurtShort = 285,
		TutorialBossRoar1 = 286,
		TutorialBossRoar2 = 287,
		ChampionDeath2 = 288,
		ChampionHurt2 = 289,
		MetalCollisionLarge = 290,
		MetalCollisionSmall = 291,
		LostSoulAttack = 292,
		LostSoulCry = 293,
		LostSoulDeath = 294,
		LostSoulFootShuffleDeepsnow = 295,
		LostSoulFootShuffleRock = 296,
		LostSoulFootShuffleSnow = 297,
		LostSoulHurt = 298,
		LostSoulMoan = 299,
		FireballImpact = 300,
		FireballLoop = 301,
		FireballSpit = 302,
		TowerMovement = 303,
		TowerSpawn = 304,
		PlayerSlideGenericLoop = 305,
		PlayerSlideGrassLoop = 306,
		PlayerSlideIceChipLoop = 307,
		PlayerSlideRockLooseLoop = 308,
		PlayerSlideSnowLoop = 309,
		DissolveSmall = 310,
		ItemFireDestroy = 311,
		ItemFireExtinguish = 312,
		ItemFireIgnite = 313,
		ItemFireLoop = 314,
		PickupFood = 315,
		PickupWater = 316,
		SailClothClose = 317,
		SailClothLoop = 318,
		SnowItemCollisionLarge = 319,
		SnowItemCollisionSmall = 320,
		RabbitDeath = 321,
		RabbitWalk = 322,
		PlayerVOSwimDeepBreath = 323,
		SwimDiveShallow = 324,
		SwimStrokeLarge = 325,
		SwimStrokeSmall = 326,
		SwimStrokeTread = 327,
		BrushRustle = 328,
		OneOffBird = 329,
		BuildingWoodCreak = 330,
		SnowFallFromTreeImpact = 331,
		SnowFallFromTreeStart = 332,
		SnowScatter = 333,
		WindGustMild = 334,
		TreeCrackOneOff = 335,
		OceanShoreCloseLightLoop = 336,
		OceanShoreCloseMedLoop = 337,
		OceanShoreFarLoop = 338,
		TreeMotionHighLoop = 339,
		TreeMotionMedLoop = 340,
		WhooshLong = 341,
		HugeCloseCrash = 342,
		HugeDistantCrash = 343,
		HugeMovementRumbleLoop = 344,
		HugeMovementRumbleOneOff = 345,
		HugeMovementSynthLoop = 346,
		TotemPickup = 347,
		TowerInjured = 348,
		YetiSwipeImpact = 349,
		TotemHintTone = 350,
		TowerDeathScream = 351,
		TowerVox2 = 352,
		GenericVentWindLoop = 353,
		FireImpact = 354,
		IceDestroy = 355,
		IceImpactLarge = 356,
		IceImpactSmall = 357,
		ClubGoreHit = 358,
		ClubSwing = 359,
		PlayerVOClimbExert = 360,
		PlayerVODeath = 361,
		PlayerVODeathImpact = 362,
		PlayerVODrown = 363,
		PlayerVOLoseBalance = 364,
		PlayerVOStumble = 365,
		FireSwing = 366,
		StoneStructureLoop = 367,
		StoneStructureStop = 368,
		StoneStructureStart = 369,
		StaminaBoostFX = 370,
		StaminaBoostUI = 371,
		MapLocationLoop = 372,
		MapReveal = 373,
		MapOpen = 374,
		MapClose = 375,
		BellLocationLoop = 376,
		SlowMoStart = 377,
		SlowMoLoop = 378,
		SlowMoEnd = 379,
		StaminaDepleted = 380,
		BellPushFailMechanical = 381,
		BellPushFailRing = 382,
		BellPushRingMedium = 383,
		StaminaWarning = 384,
		BellLocationBurst = 385,
		ChopWood = 386,
		BluntHitTree = 387,
		HelmetDrop = 388,
		LostSoulAwaken = 389,
		MuralGlowBurst = 390,
		MuralCloudBurst = 391,
		EquipSwapBlunt = 392,
		EquipSwapBow = 393,
		EquipSwapClothMotion = 394,
		EquipSwapEmpty = 395,
		EquipSwapHookshot = 396,
		EquipSwapSharp = 397,
		ChainTrapLoop = 398,
		ChainTrapStart = 399,
		ChainTrapStop = 400,
		CrowTakeOff = 401,
		GrassMotionLoop = 402,
		TreeFallImpactHeavy = 403,
		TreeFallImpactLight = 404,
		TreeFallStart = 405,
		TreeFallingLoop = 407,
		ChestClose = 408,
		ChestOpen = 409,
		WolfDrink = 410,
		WolfFootstepWater = 411,
		HookshotArm = 412,
		SporeAttach = 413,
		SporeDeathByBurst = 414,
		SporeDeathByPlayer = 415,
		SporeFloatLoop = 416,
		SporeWarning = 417,
		ProtoAmbientLoop = 418,
		ProtoDrip = 419,
		ProtoTentaclePeriodic = 420,
		RavenPetAlert = 421,
		RavenPetDrop = 422,
		RavenPetIdle = 423,
		RavenPetLeave = 424,
		BoarBossFootGallopLong = 425,
		BoarBossFootGallopShort = 426,
		BoarBossFootStompAttack = 427,
		BoarBossFootTrot = 428,
		BoarBossMaskBreak = 429,
		BoarBossMaskCrack = 430,
		BoarBossRockFalling = 431,
		BoarBossRockImpact = 432,
		BoarBossRockWarning = 433,
		BoarBossImpactCaveWall = 434,
		BoarBossImpactMetal = 435,
		BoarBossImpactPillar = 436,
		BoarBossMovementCollapse = 437,
		BoarBossMovementRearUp = 438,
		BoarBossVoxAlert = 439,
		BoarBossVoxChargeConfirmation = 440,
		BoarBossVoxChargeWarning = 441,
		BoarBossVoxDeath = 442,
		BoarBossVoxHurtByImpact = 443,
		BoarBossVoxHurtByPlayer = 444,
		BoarBossVoxIdleCalm = 445,
		BoarBossVoxRearUp = 446,
		BoarBossVoxStomp = 447,
		BoarBossMovementLong = 448,
		BoarBossMovementShort = 449,
		BoarBossVoxIdleBreath = 450,
		TowerBaseWaterMotionLoop = 451,
		TowerChargeLong = 452,
		TowerChargeShort = 453,
		TowerExplosionLarge = 454,
		TowerExplosionSmall = 455,
		TowerFallIntoWater = 456,
		TowerFlailingMotionLoop = 457,
		TowerSporeExhale = 458,
		TowerVoxHurt = 459,
		TowerVoxSporeStart = 460,
		SigilLightLoop = 461,
		SigilLightStart = 462,
		TurtlePetVox = 463,
		MuralBlueHighlight = 464,
		EtherialPoolSmallLoop = 465,
		TempleRootTipGlowLoop = 466,
		SigilDoomLoop = 467,
		SigilDoomStart = 468,
		PuzzleFinishTicking = 469,
		WaterTrapLoop = 470,
		WaterTrapStart = 471,
		WaterTrapStop = 472,
		BoarBossVoxSnort = 473,
		BoarBossVoxBreath = 474,
		GenericHighlight = 475,
		HealthRegen = 476,
		DmgBluntChopTree = 477,
		DmgBowBecomesDamaged = 478,
		DmgBowEquip = 479,
		DmgBowRelease = 480,
		DmgClubBecomesDamaged = 481,
		DmgClubEquip = 482,
		DmgClubHits = 483,
		DmgHookshotArm = 484,
		DmgHookshotBecomesDamaged = 485,
		DmgHookshotChainPullLoop = 486,
		DmgHookshotEquip = 487,
		DmgHookshotFire = 488,
		DmgKnifeGoreHit = 489,
		DmgSharpChopTree = 490,
		DmgSwordGoreHit = 491,
		DmgSwordKnifeBecomesDamaged = 492,
		DmgSwordKnifeEquip = 493,
		ItemRepairCloth = 494,
		ItemRepairMetal = 495,
		ItemRepairWood = 496,
		DragonAttack = 497,
		DragonHurt = 498,
		DragonDeath = 499,
		DragonSpawn = 500,
		MetalStructureStart = 501,
		MetalStructureLoop = 502,
		MetalStructureStop = 503,
		ChainsSwingImpact = 504,
		ChainsSwingLoop = 505,
		ChainsSwingStart = 506,
		WolfBreath = 507,
		WolfRustle = 508,
		LorePickup = 509,
		ItemDropBone = 510,
		ItemDropDense = 511,
		ItemDropFood = 512,
		ItemDropSoft = 513,
		ItemDropTinyWood = 514,
		PuzzleNote1Correct = 515,
		PuzzleNote1Incorrect = 516,
		PuzzleNote2Correct = 517,
		PuzzleNote2Incorrect = 518,
		PuzzleNote3Correct = 519,
		PuzzleNote3Incorrect = 520,
		PuzzleNote4Correct = 521,
		PuzzleNote4Incorrect = 522,
		MiniParasiteAttackVO = 523,
		MiniParasiteBurstGround = 524,
		MiniParasiteDeathVO = 525,
		MiniParasiteHurtVO = 526,
		MiniParasiteMovement = 527,
		MiniParasiteSpawnVO = 528,
		MiniParasiteProjFlightLoop = 529,
		MiniParasiteProjImpact = 530,
		SoulActiveLoop = 531,
		SoulArrowBuild = 532,
		SoulArrowExplo = 533,
		SoulArrowImpact = 534,
		SoulArrowShot = 535,
		SoulBreak = 536,
		SoulDamagedEquip = 537,
		SoulDamagedLoop = 538,
		SoulEquip = 539,
		SoulSwordDamagedGoreHit = 540,
		SoulSwordGoreHit = 541,
		SoulSwordSwing = 542,
		BellPushRingUltimate = 543,
		CastleBossAttack = 544,
		CastleBossDeath = 545,
		CastleBossHurt = 546,
		CastleBossRoar = 547,
		LavaBossDragonAttack = 548,
		LavaBossDragonDeath = 549,
		LavaBossDragonHurt = 550,
		LavaBossDragonRoar = 551,
		LavaBossHumanoidAbilityMotionLong = 552,
		LavaBossHumanoidAbilityMotionShort = 553,
		LavaBossHumanoidAbilitySmash = 554,
		LavaBossHumanoidAbilityStep = 555,
		LavaBossHumanoidAbilityStomp = 556,
		LavaBossHumanoidAttack = 557,
		LavaBossHumanoidDeath = 558,
		LavaBossHumanoidHurt = 559,
		LavaBossHumanoidRoar = 560,
		SoulPlantActivate = 561,
		SoulPlantActiveLoop = 562,
		SoulPlantDormantLoop = 563,
		SoulPlantHit = 564,
		SoulPlantImpact = 565,
		TowerProjectileFlightLoop = 566,
		RockDebrisSoftLanding = 567,
		YetiSmashCutscene = 568,
		SoulOrbLoop = 569,
		CastleBossMetalProjectileImpact = 570,
		CastleBossMetalProjectileLoopSmall = 571,
		CastleBossMetalProjectileThrow = 572,
		GlowyRootAmbientLoop = 573,
		RedSkyAmbLoop = 574,
		GiantWolfBiteLava = 575,
		GiantWolfBitePullswitch = 576,
		GiantWolfLandHuge = 577,
		GiantWolfLeapBig = 578,
		GiantWolfStepLava = 579,
		GiantWolfVOBigHowl = 580,
		GiantWolfVODying = 581,
		GiantWolfVOGrunt = 582,
		GiantWolfVOWhimper = 583,
		LavaBossDragonVolcanoAmbLoop = 584,
		LavaBossDragonVolcanoErupt = 585,
		CreepyChildCry = 586,
		CreepyChildLaugh = 587,
		CreepyChildWhisper = 588,
		FootstepMetalRun = 589,
		FootstepMetalWalk = 590,
		EndSerpentAltitudeLow = 591,
		EndSerpentWindHigh = 592,
		EndSerpentSpeedHigh = 593,
		EndSerpentMaterialsHeavy = 594,
		SoulPodBurst = 595,
		SoulPodLoop = 596,
		SoulPodRegrow = 597,
		SoulPodSeedImpact = 598,
		LavaBossDragonVolcanoProjFlight = 599,
		LavaBossDragonVolcanoProjImpact = 600,
		LavaBossDragonVolcanoProjLoop = 601,
		UIPromptEnter = 602,
		UIPromptExit = 603,
		UndeadFootstepStoneWalk = 604,
		NG_PlayerDamagedGROUP = 605
	}

	/// <summary>
	/// A sound is chosen by its soundType text, or by the group member's name when soundType is
	/// empty and playSound is set. With neither, it is "zero" and every play call returns null or
	/// false without calling MasterAudio.
	/// </summary>
	[Serializable]
	public class MasterAudioSound
	{
		public bool foldout;

		public string searchValue;

		public MasterAudioGroupNames group;

		/// <summary>
		/// Only read when soundType is empty; it lets the group enum supply the sound name instead
		/// of free text.
		/// </summary>
		public bool playSound;

		// A sound names its MasterAudio group by soundType, or by group when playSound is set; it plays at transform when no place is given.
		public string soundType, variationName;
		/// <summary>
		/// Passed to MasterAudio as the play volume. The Vector3 overload of Play multiplies it by
		/// the caller's volume.
		/// </summary>
		public float volume = 1f;
		/// <summary>
		/// Left null, so no pitch is passed to MasterAudio.
		/// </summary>
		public float? pitch;
		/// <summary>
		/// The place Play() sounds from. When it is null, the sound plays without a position
		/// through MasterAudio.PlaySound.
		/// </summary>
		public Transform transform;
		public Action call, callback;
		/// <summary>
		/// Not serialized, so it lasts only for the session. It holds the result of the latest Play
		/// call so that Stop can end that sound.
		/// </summary>
		[NonSerialized] PlaySoundResult _last;

		/// <summary>
		/// All five names refer to one instance with no soundType and playSound false, so it is
		/// zero and plays nothing. Compared with ==, it equals any other zero sound because both
		/// SoundTypes are null.
		/// </summary>
		public static readonly MasterAudioSound placeHolder = new MasterAudioSound(), none = placeHolder, None = placeHolder, NONE = placeHolder, MAS_None = placeHolder;
		/// <summary>
		/// Fixed sounds named by text with no variation, so MasterAudio picks a variation of the
		/// group.
		/// </summary>
		public static readonly MasterAudioSound GlideStart60 = new MasterAudioSound("GlideStart60", null), EmoteYetiBiteHappy = new MasterAudioSound("EmoteYetiBiteHappy", null),
			SFX_Foley_Footstep_OnSnow = new MasterAudioSound("SFX_Foley_Footstep_OnSnow", null), SFX_Foley_Footstep_OnDirt = new MasterAudioSound("SFX_Foley_Footstep_OnDirt", null),
			WAMP_SkirmishIntro = new MasterAudioSound("WAMP_SkirmishIntro", null), WAMP_SkirmishLoop = new MasterAudioSound("WAMP_SkirmishLoop", null),
			WAMP_Skirmish_Outro = new MasterAudioSound("WAMP_Skirmish_Outro", null), WAMP_Skirmish_Outro_After_Boss = new MasterAudioSound("WAMP_Skirmish_Outro_After_Boss", null);

		public MasterAudioSound() { }
		/// <summary>
		/// Sets only the names; playSound stays false, so the group enum is ignored for sounds
		/// built this way.
		/// </summary>
		public MasterAudioSound(string inSoundType, string inVariationName) { soundType = inSoundType; variationName = inVariationName; }

		/// <summary>
		/// Example: soundType "" with playSound true and group Wind gives "Wind". The same with
		/// playSound false gives null, which makes the sound zero.
		/// </summary>
		public string SoundType => !string.IsNullOrEmpty(soundType) ? soundType : playSound ? group.ToString() : null;
		public string name => SoundType;
		/// <summary>
		/// Turns an empty variation into null, so MasterAudio is asked for no particular variation.
		/// </summary>
		public string VariationName => string.IsNullOrEmpty(variationName) ? null : variationName;
		public bool IsZero => string.IsNullOrEmpty(SoundType);
		public bool IsValid => !IsZero;

		/// <summary>
		/// Plays at the transform field's position, or without a position when that field is null.
		/// </summary>
		public PlaySoundResult Play() => Play(transform);
		/// <summary>
		/// Same as Play(): it uses the transform field and stores the result for Stop.
		/// </summary>
		public PlaySoundResult PlayOneShot() => Play();
		public PlaySoundResult PlayStationary() => Play();
		/// <summary>
		/// A non-null transform plays the sound in 3D, placed at that transform. A null transform
		/// falls back to a plain PlaySound. Both pass zero delay and the stored volume, pitch and
		/// variation, and the result is kept in _last.
		/// </summary>
		public PlaySoundResult Play(Transform inTransform)
		{
			if (IsZero) return null;
			return _last = inTransform != null ? MasterAudio.PlaySound3DAtTransform(SoundType, inTransform, volume, pitch, 0, VariationName) : MasterAudio.PlaySound(SoundType, volume, pitch, 0, VariationName);
		}
		/// <summary>
		/// The caller's volume scales the stored one: 0.5 stored with 0.8 given plays at 0.4. A
		/// non-empty inVariation replaces the stored variation for this call only.
		/// </summary>
		public PlaySoundResult Play(Vector3 inPosition, float inVolume, Quaternion inRotation, string inVariation, bool inModifyVibration, bool inRightFoot)
		{
			if (IsZero) return null;
			return _last = MasterAudio.PlaySound3DAtVector3(SoundType, inPosition, volume * inVolume, pitch, 0, string.IsNullOrEmpty(inVariation) ? VariationName : inVariation);
		}
		/// <summary>
		/// The result is not kept in _last, so Stop cannot end a sound started here. The return is
		/// true only when the sound is valid and MasterAudio reports that it played.
		/// </summary>
		public bool PlaySoundAndForget(Vector3 inPosition) => !IsZero && MasterAudio.PlaySound3DAtVector3(SoundType, inPosition, volume, pitch, 0, VariationName).SoundPlayed;
		/// <summary>
		/// Stops only the sound from the latest Play call and then forgets it, so a second Stop
		/// does nothing.
		/// </summary>
		public void Stop() { if (_last != null) _last.StopSound(); _last = null; }

		/// <summary>
		/// A null sound converts to null, and so does a zero sound.
		/// </summary>
		public static implicit operator string(MasterAudioSound inSound) => inSound?.SoundType;
		public override string ToString() => SoundType;
		/// <summary>
		/// Two sounds match when they are the same object, or both non-null with equal SoundType.
		/// Variation, volume and pitch are ignored, so two variations of one group compare equal.
		/// </summary>
		public static bool operator ==(MasterAudioSound a, MasterAudioSound b) => ReferenceEquals(a, b) || (a is object && b is object && a.SoundType == b.SoundType);
		public static bool operator !=(MasterAudioSound a, MasterAudioSound b) => !(a == b);
		public override bool Equals(object obj) => obj is MasterAudioSound s && this == s;
		/// <summary>
		/// Uses SoundType, as == does, so equal sounds hash alike. Zero sounds hash to 0.
		/// </summary>
		public override int GetHashCode() => SoundType?.GetHashCode() ?? 0;
	}

	/// <summary>
	/// Settings for one threshold's sound. Each read of spawn turns them into a fresh
	/// MasterAudioSound.
	/// </summary>
	[Serializable]
	public class MasterAudioSoundWithThreshold
	{
		public float threshold;

		public MasterAudioGroupNames group;

		public bool playSound;

		[Tooltip("Where the sound comes from: a clip of its own, or the group's variations")]
		public MasterAudio.AudioLocation audioLocation;
		[Tooltip("The variation of the group to play, any when empty")]
		public string sound;
		/// <summary>
		/// Defaults to 1 and is always passed on as a pitch, unlike MasterAudioSound's nullable
		/// default.
		/// </summary>
		public float pitch = 1f;
		public AudioClip audioClip;

		/// <summary>
		/// Builds a new object on every read, with no soundType. Unless playSound is set, the
		/// result is zero and plays nothing. The sound field becomes the variation name, where an
		/// empty value means any variation.
		/// </summary>
		public MasterAudioSound spawn => new MasterAudioSound { group = group, playSound = playSound, variationName = sound, pitch = pitch };
	}

	/// <summary>
	/// A prefab and the pool it spawns into. Pools are looked up by the name of the pool enum
	/// member, and the pool is created if it does not exist yet.
	/// </summary>
	[Serializable]
	public class PoolManagerObj
	{
		/// <summary>
		/// The prefab to spawn. When it is null, every Spawn overload returns null without touching
		/// a pool.
		/// </summary>
		public UnityEngine.Transform transform;

		/// <summary>
		/// Its member name, through ToString, is the key in PoolManager.Pools. Example: Particles
		/// looks up or creates the pool "Particles".
		/// </summary>
		public PoolManagerPoolNames pool;
		[Tooltip("How many copies the world's spawn manager makes ready when it first pools this")]
		public int initSpawnCount = 1;
		[Tooltip("What the spawned object's IUseSpawnData components are given when it spawns")]
		public ScriptableObject data;

		/// <summary>
		/// Has no prefab, so every spawn from it returns null.
		/// </summary>
		public static readonly PoolManagerObj placeHolder = new PoolManagerObj(), none = placeHolder, None = placeHolder, NONE = placeHolder;
		// The popup of text floating over the world.
		public static PoolManagerObj FloatingText = new PoolManagerObj();

		// How the next spawn sits: attached to and turned with its parent, or relocated to the ground under its last place.
		public bool attachToTransform, attachRotation, reloactePosition;
		public float volume = 1f;
		/// <summary>
		/// World position of the most recent copy spawned through this object, not serialized.
		/// GetRaycastHit needs it, and it stays null until the first spawn.
		/// </summary>
		[NonSerialized] Vector3? _lastPosition;

		/// <summary>
		/// Casts from one unit above the last spawn point straight down for two units, so it finds
		/// a surface within one unit above or below that point. When nothing has spawned yet or
		/// nothing is hit, it returns the default hit, whose collider is null.
		/// </summary>
		public RaycastHit GetRaycastHit()
		{
			RaycastHit hit = default;
			if (_lastPosition.HasValue)
				Physics.Raycast(_lastPosition.Value + Vector3.up, Vector3.down, out hit, 2f);
			return hit;
		}

		/// <summary>
		/// The base spawn that the other overloads call.
		/// </summary>
		public Transform Spawn(Transform parent = null)
		{
			if (transform == null)
				return null;
			// The first spawn into an unknown pool name creates that pool, so a spawn never fails
			// for lack of a pool.
			if (!PathologicalGames.PoolManager.Pools.TryGetValue(pool.ToString(), out var spawnPool))
				spawnPool = PathologicalGames.PoolManager.Pools.Create(pool.ToString());
			// Without a parent the copy starts at the world origin. The Vector3 overloads move it
			// afterwards.
			Vector3 position = parent != null ? parent.position : Vector3.zero;
			// The downward ray is cast twice here: once to test for a hit and once to read its
			// point. Relocation only happens after an earlier spawn has set _lastPosition.
			if (reloactePosition && GetRaycastHit().collider != null)
				position = GetRaycastHit().point;
			// The parent's rotation is used only when attachRotation is set and a parent exists,
			// otherwise the prefab's own rotation. The copy is parented only when
			// attachToTransform is set.
			Transform spawned = spawnPool.Spawn(transform, position, attachRotation && parent != null ? parent.rotation : transform.rotation, attachToTransform ? parent : null);
			// Recorded so that the next relocating spawn, and GetRaycastHit, start from where this
			// copy appeared.
			if (spawned != null)
				_lastPosition = spawned.position;
			return spawned;
		}

		[Tooltip("Where the spawned object sits under its parent")]
		public Vector3 spawnLocalPosition;
		[Tooltip("The layers that placing the spawned object on a surface casts against")]
		public LayerMask spawnLayers = ~0;

		// Spawn at the target's place moved by the offset, turned as given, under the parent; whatever the object's own settings.
		public Transform SpawnOnOverride(Transform inTarget, Vector3 inOffset, Quaternion inRotation, Transform inParent)
		{
			// inTarget must not be null, since its position is read first.
			Transform spawned = SpawnOnOverride(inTarget.position, inOffset, inRotation);
			// SetParent keeps the world pose, so the copy stays at the offset place after being
			// parented.
			if (spawned != null && inParent != null)
				spawned.SetParent(inParent, true);
			return spawned;
		}

		/// <summary>
		/// Example: position (1,0,0) with offset (0,2,0) spawns at (1,2,0), then sets the rotation
		/// given.
		/// </summary>
		public Transform SpawnOnOverride(Vector3 inPosition, Vector3 inOffset, Quaternion inRotation)
		{
			Transform spawned = Spawn(inPosition + inOffset);
			if (spawned != null)
				spawned.rotation = inRotation;
			return spawned;
		}

		// The point on the spawn layers that a sphere of the radius meets along the ray, from the offset on; the ray's end when nothing is met.
		// The hit is kept in LineCollisionSphere.hitInfo.
		public Vector3 GetRaycastHitPoint(Vector3 inOrigin, Vector3 inDirection, float inDistance, float inOffset, int inAttempts, float inRadius)
		{
			// The cast starts inOffset units along the direction. The direction is normalized, so
			// only its heading matters, not its length.
			Vector3 start = inOrigin + inDirection.normalized * inOffset;
			// Each attempt widens the sphere: radius 0.5 with 3 attempts tries 0.5, 1.0, then 1.5.
			// Zero or negative attempts still make one try.
			for (int i = 0; i < Mathf.Max(1, inAttempts); i++)
			{
				// Casts only against spawnLayers, which default to every layer.
				if (Physics.SphereCast(start, inRadius * (i + 1), inDirection, out LineCollisionSphere.hitInfo, inDistance, spawnLayers))
					return LineCollisionSphere.hitInfo.point;
			}
			// Cleared on a miss, so readers of hitInfo see a null collider instead of an older
			// hit.
			LineCollisionSphere.hitInfo = default(RaycastHit);
			return start + inDirection.normalized * inDistance;
		}

		// Spawn at the target: attached to it and turned with it as asked, else left in the container.
		public Transform Spawn(Transform inTarget, bool inAttach, bool inAttachRotation, Transform inContainer)
		{
			// The object's own attach flags are swapped for the caller's for this one spawn, since
			// the base Spawn reads them. They are put back afterwards so later spawns use the
			// stored settings.
			bool attach = attachToTransform, rotation = attachRotation;
			attachToTransform = inAttach;
			attachRotation = inAttachRotation;
			Transform spawned = Spawn(inTarget);
			attachToTransform = attach;
			attachRotation = rotation;
			// The container applies only to unattached copies, and SetParent keeps their world
			// pose.
			if (spawned != null && !inAttach && inContainer != null)
				spawned.SetParent(inContainer, true);
			return spawned;
		}

		/// <summary>
		/// Acts only when the pool exists and reports the instance as spawned from it; anything
		/// else is left alone.
		/// </summary>
		public void Despawn(Transform instance)
		{
			if (instance != null && PathologicalGames.PoolManager.Pools.TryGetValue(pool.ToString(), out var spawnPool) && spawnPool.IsSpawned(instance))
				spawnPool.Despawn(instance);
		}

		// At a place, turned as given.
		public Transform Spawn(Vector3 inPosition, Quaternion inRotation) => SpawnOnOverride(inPosition, Vector3.zero, inRotation);

		/// <summary>
		/// The copy's final place is always inPosition. Any relocation done inside the base spawn
		/// is overwritten, and the new place is recorded as the last position.
		/// </summary>
		public Transform Spawn(Vector3 inPosition)
		{
			// The cast picks the overload that takes a Transform, so the copy is spawned with no
			// parent.
			Transform spawned = Spawn((Transform)null);
			if (spawned != null)
				_lastPosition = spawned.position = inPosition;
			return spawned;
		}

		// At a place, facing a direction when one is given, under a parent when one is given, at the spawn local position when one is set.
		public Transform Spawn(Vector3 inPosition, Vector3? inForward, Transform inParent = null)
		{
			// Example: with spawnLocalPosition (0,1,0) and a parent, the copy ends one unit above
			// the parent's origin, not at inPosition. Without a parent, localPosition is the world
			// position, so it ends at (0,1,0).
			Transform spawned = Spawn(inPosition);
			if (spawned != null)
			{
				// A zero forward vector has no heading to look along, so it leaves the rotation
				// unchanged.
				if (inForward.HasValue && inForward.Value != Vector3.zero)
					spawned.rotation = Quaternion.LookRotation(inForward.Value);
				if (inParent != null)
					spawned.SetParent(inParent, true);
				// The zero vector means unset, so a local position of exactly zero cannot be
				// chosen here.
				if (spawnLocalPosition != Vector3.zero)
					spawned.localPosition = spawnLocalPosition;
			}
			return spawned;
		}

		/// <summary>
		/// This is looked up again on every read, and it is null when there is no prefab or the
		/// pool does not exist.
		/// </summary>
		PathologicalGames.PrefabPool PrefabPool =>
			transform != null && PathologicalGames.PoolManager.Pools.TryGetValue(pool.ToString(), out var spawnPool) ? spawnPool.GetPrefabPool(transform) : null;

		// How many copies of the object are out of its pool.
		public int SpawnCount => PrefabPool != null ? PrefabPool.spawnedItems.Count : 0;

		// Puts every copy of the object back in its pool.
		public void KillAll()
		{
			// The loop walks a copy of the spawned list, so despawning can change the pool's own
			// list without disturbing the loop.
			PathologicalGames.PrefabPool prefabPool = PrefabPool;
			if (prefabPool != null)
				foreach (Transform spawned in prefabPool.spawnedItems.ToArray())
					Despawn(spawned);
		}
	}

	// The situation the player is in, for the sounds that change with it.
	public enum DynamicSituation
	{
		None = 0,
		Escape = 1
	}

	/// <summary>
	/// Each member's name, through ToString, is the PoolManager pool key, so renaming a member
	/// points spawns at another pool.
	/// </summary>
	public enum PoolManagerPoolNames
	{
		/// <summary>
		/// Used as a pool, this creates and uses a pool named "NoPool", since Spawn creates any
		/// pool it cannot find.
		/// </summary>
		NoPool = -1,
		Particles = 0,
		Projectiles = 1,
		Spawnables = 2,
		VisualOnlyItems = 3,
		BossAdd = 4,
		Objects = 5
	}
}
