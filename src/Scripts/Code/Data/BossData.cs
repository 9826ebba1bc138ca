/*
 * Holds the progress of every boss: whether it is alive, whether its echo and walk-up events are
 * finished, and when it was defeated, plus two phoenix platform power values and the end-of-game
 * state. Save and Load move these fields one by one to and from a BossSave stamped with the
 * current game's folder name. ResetValue returns them to a new-game state, and Copy makes an
 * independent instance. EchoBossCount counts the living bosses and caches the result. Any field
 * added here must also be added to Save, Load, ResetValue and Copy, and a new boss must also be
 * added to the count.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Unity.Collections.LowLevel.Unsafe;

namespace TalneRex.Data
{
	public class BossData
	{
		#region Public Serialize
		/// <summary>
		/// Alive flags start true, so a new instance counts all eight bosses as living. The other
		/// flags start false, and the times and power values start at zero.
		/// </summary>
		public bool yetiAlive = true;
		public bool yetiEchoFinished;
		public bool yetiWalkupEvent01Finished;
		public bool yetiWalkupEvent02Finished;
		public bool yetiWalkupEvent03Finished;
		/// <summary>
		/// Defeated times are stored as they are given; this class writes them only when resetting
		/// them to zero.
		/// </summary>
		public float yetiDefeatedTime;

		public bool phoenixAlive = true;
		public bool phoenixEchoFinished;
		/// <summary>
		/// The platform power values are plain floats carried through save, load, reset and copy.
		/// </summary>
		public float phoenixPlatform1Power;
		public float phoenixPlatform2Power;
		public bool phoenixWalkupEvent01Finished;
		public bool phoenixWalkupEvent02Finished;
		public bool phoenixWalkupEvent03Finished;
		public float phoenixDefeatedTime;

		public bool tutorialBossAlive = true;
		public bool tutorialBossEchoFinished;
		public float tutorialBossDefeatedTime;

		public bool boarBossAlive = true;
		public bool boarBossEchoFinished;
		public float boarBossDefeatedTime;

		public bool parasiteBossAlive = true;
		public bool parasiteBossEchoFinished;
		public float parasiteBossDefeatedTime;

		public bool serpentBossAlive = true;
		public bool serpentBossEchoFinished;
		public float serpentBossDefeatedTime;

		public bool castleBossAlive = true;
		public bool castleBossEchoFinished;
		public float castleBossDefeatedTime;

		public bool serpent02BossAlive = true;
		public bool serpent02BossEchoFinished;
		public float serpent02BossDefeatedTime;

		/// <summary>
		/// Spelled gameFinised here; Save and Load map it to the save's gameFinished.
		/// </summary>
		public bool gameFinised = false;
		public string lastBossDefeated;
		#endregion

		#region Public Non Serialize
		public int EchoBossCount
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
				// A negative cache means recount, and each of the eight alive flags adds one. With
				// only yeti and phoenix defeated the count is 6. The result stays cached until the
				// setter writes a negative value; changing an alive flag alone does not refresh
				// it.
				if(_echoBossCount < 0)
                {
					_echoBossCount = 0;

					if(yetiAlive)
					{
						_echoBossCount++;
					}
					if (phoenixAlive)
					{
						_echoBossCount++;
					}
					if (tutorialBossAlive)
					{
						_echoBossCount++;
					}
					if (boarBossAlive)
					{
						_echoBossCount++;
					}
					if (parasiteBossAlive)
					{
						_echoBossCount++;
					}
					if (serpentBossAlive)
					{
						_echoBossCount++;
					}
					if (castleBossAlive)
					{
						_echoBossCount++;
					}
					if (serpent02BossAlive)
					{
						_echoBossCount++;
					}
				}

                return _echoBossCount;
			}
            // Writing any negative value, such as -1, forces the next read to recount, while a
            // non-negative value is returned as it is.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _echoBossCount  = value; }
		}
		#endregion

		#region Public Function
		// Save and Load
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BossSave Save()
		{
			// Builds a new BossSave on each call; this instance keeps no reference to it.
			BossSave save = new BossSave();
			// BossFlag is always written as 1, and Load does not read it back.
			save.BossFlag = 1;
			// The folder name stamped here is what Load compares before it accepts a save.
			save.gameName = App.GetBlueprint<GameBlueprint>().folderName;

			save.yetiAlive = yetiAlive;
			save.yetiEchoFinished = yetiEchoFinished;
			save.yetiWalkupEvent01Finished = yetiWalkupEvent01Finished;
			save.yetiWalkupEvent02Finished = yetiWalkupEvent02Finished;
			save.yetiWalkupEvent03Finished = yetiWalkupEvent03Finished;
			save.yetiDefeatedTime = yetiDefeatedTime;

			save.phoenixAlive = phoenixAlive;
			save.phoenixEchoFinished = phoenixEchoFinished;
			save.phoenixPlatform1Power = phoenixPlatform1Power;
			save.phoenixPlatform2Power = phoenixPlatform2Power;
			save.phoenixWalkupEvent01Finished = phoenixWalkupEvent01Finished;
			save.phoenixWalkupEvent02Finished = phoenixWalkupEvent02Finished;
			save.phoenixWalkupEvent03Finished = phoenixWalkupEvent03Finished;
			save.phoenixDefeatedTime = phoenixDefeatedTime;

			save.tutorialBossAlive = tutorialBossAlive;
			save.tutorialBossEchoFinished = tutorialBossEchoFinished;
			save.tutorialBossDefeatedTime = tutorialBossDefeatedTime;

			save.boarBossAlive = boarBossAlive;
			save.boarBossEchoFinished = boarBossEchoFinished;
			save.boarBossDefeatedTime = boarBossDefeatedTime;

			save.parasiteBossAlive = parasiteBossAlive;
			save.parasiteBossEchoFinished = parasiteBossEchoFinished;
			save.parasiteBossDefeatedTime = parasiteBossDefeatedTime;

			save.serpentBossAlive = serpentBossAlive;
			save.serpentBossEchoFinished = serpentBossEchoFinished;
			save.serpentBossDefeatedTime = serpentBossDefeatedTime;

			save.castleBossAlive = castleBossAlive;
			save.castleBossEchoFinished = castleBossEchoFinished;
			save.castleBossDefeatedTime = castleBossDefeatedTime;

			save.serpent02BossAlive = serpent02BossAlive;
			save.serpent02BossEchoFinished = serpent02BossEchoFinished;
			save.serpent02BossDefeatedTime = serpent02BossDefeatedTime;

			save.gameFinished = gameFinised;
			save.lastBossDefeated = lastBossDefeated;

			return save;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Load(BossSave inSave)
		{
			// A null save, or one stamped for another game folder, is rejected with false and
			// leaves every field unchanged.
			if(inSave == null || inSave.gameName != App.GetBlueprint<GameBlueprint>().folderName)
			{
				return false;
			}

			// Loading new alive flags does not refresh an EchoBossCount value that is already
			// cached.
			yetiAlive = inSave.yetiAlive;
			yetiEchoFinished = inSave.yetiEchoFinished;
			yetiWalkupEvent01Finished = inSave.yetiWalkupEvent01Finished;
			yetiWalkupEvent02Finished = inSave.yetiWalkupEvent02Finished;
			yetiWalkupEvent03Finished = inSave.yetiWalkupEvent03Finished;
			yetiDefeatedTime = inSave.yetiDefeatedTime;

			phoenixAlive = inSave.phoenixAlive;
			phoenixEchoFinished = inSave.phoenixEchoFinished;
			phoenixPlatform1Power = inSave.phoenixPlatform1Power;
			phoenixPlatform2Power = inSave.phoenixPlatform2Power;
			phoenixWalkupEvent01Finished = inSave.phoenixWalkupEvent01Finished;
			phoenixWalkupEvent02Finished = inSave.phoenixWalkupEvent02Finished;
			phoenixWalkupEvent03Finished = inSave.phoenixWalkupEvent03Finished;
			phoenixDefeatedTime = inSave.phoenixDefeatedTime;

			tutorialBossAlive = inSave.tutorialBossAlive;
			tutorialBossEchoFinished = inSave.tutorialBossEchoFinished;
			tutorialBossDefeatedTime = inSave.tutorialBossDefeatedTime;

			boarBossAlive = inSave.boarBossAlive;
			boarBossEchoFinished = inSave.boarBossEchoFinished;
			boarBossDefeatedTime = inSave.boarBossDefeatedTime;

			parasiteBossAlive = inSave.parasiteBossAlive;
			parasiteBossEchoFinished = inSave.parasiteBossEchoFinished;
			parasiteBossDefeatedTime = inSave.parasiteBossDefeatedTime;

			serpentBossAlive = inSave.serpentBossAlive;
			serpentBossEchoFinished = inSave.serpentBossEchoFinished;
			serpentBossDefeatedTime = inSave.serpentBossDefeatedTime;

			castleBossAlive = inSave.castleBossAlive;
			castleBossEchoFinished = inSave.castleBossEchoFinished;
			castleBossDefeatedTime = inSave.castleBossDefeatedTime;

			serpent02BossAlive = inSave.serpent02BossAlive;
			serpent02BossEchoFinished = inSave.serpent02BossEchoFinished;
			serpent02BossDefeatedTime = inSave.serpent02BossDefeatedTime;

			gameFinised = inSave.gameFinished;
			lastBossDefeated = inSave.lastBossDefeated;
			// The loaded name is also copied to BossesManager.LastBossDefeated; Save, ResetValue
			// and Copy do not touch that value.
			BossesManager.LastBossDefeated = lastBossDefeated;

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetValue()
		{
			// Returns every field to its new-game value and clears lastBossDefeated. The cached
			// echo count is left alone, so a later read returns the old count unless the count is
			// first set negative.
			yetiAlive = true;
			yetiEchoFinished = false;
			yetiWalkupEvent01Finished = false;
			yetiWalkupEvent02Finished = false;
			yetiWalkupEvent03Finished = false;
			yetiDefeatedTime = 0;

			phoenixAlive = true;
			phoenixEchoFinished = false;
			phoenixPlatform1Power = 0;
			phoenixPlatform2Power = 0;
			phoenixWalkupEvent01Finished = false;
			phoenixWalkupEvent02Finished = false;
			phoenixWalkupEvent03Finished = false;
			phoenixDefeatedTime = 0;

			tutorialBossAlive = true;
			tutorialBossEchoFinished = false;
			tutorialBossDefeatedTime = 0;

			boarBossAlive = true;
			boarBossEchoFinished = false;
			boarBossDefeatedTime = 0;

			parasiteBossAlive = true;
			parasiteBossEchoFinished = false;
			parasiteBossDefeatedTime = 0;

			serpentBossAlive = true;
			serpentBossEchoFinished = false;
			serpentBossDefeatedTime = 0;

			castleBossAlive = true;
			castleBossEchoFinished = false;
			castleBossDefeatedTime = 0;

			serpent02BossAlive = true;
			serpent02BossEchoFinished = false;
			serpent02BossDefeatedTime = 0;

			gameFinised = false;
			lastBossDefeated = "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BossData Copy()
		{
			// The copy has its own cache at -1, so its first EchoBossCount read recounts from the
			// copied flags instead of taking the source's cached value.
			BossData bossData						= new BossData();

			bossData.yetiAlive						= yetiAlive;
			bossData.yetiEchoFinished				= yetiEchoFinished;
			bossData.yetiWalkupEvent01Finished		= yetiWalkupEvent01Finished;
			bossData.yetiWalkupEvent02Finished		= yetiWalkupEvent02Finished;
			bossData.yetiWalkupEvent03Finished		= yetiWalkupEvent03Finished;
			bossData.yetiDefeatedTime				= yetiDefeatedTime;

			bossData.phoenixAlive					= phoenixAlive;
			bossData.phoenixEchoFinished			= phoenixEchoFinished;
			bossData.phoenixPlatform1Power			= phoenixPlatform1Power;
			bossData.phoenixPlatform2Power			= phoenixPlatform2Power;
			bossData.phoenixWalkupEvent01Finished	= phoenixWalkupEvent01Finished;
			bossData.phoenixWalkupEvent02Finished	= phoenixWalkupEvent02Finished;
			bossData.phoenixWalkupEvent03Finished	= phoenixWalkupEvent03Finished;
			bossData.phoenixDefeatedTime			= phoenixDefeatedTime;

			bossData.tutorialBossAlive				= tutorialBossAlive;
			bossData.tutorialBossEchoFinished		= tutorialBossEchoFinished;
			bossData.tutorialBossDefeatedTime		= tutorialBossDefeatedTime;

			bossData.boarBossAlive					= boarBossAlive;
			bossData.boarBossEchoFinished			= boarBossEchoFinished;
			bossData.boarBossDefeatedTime			= boarBossDefeatedTime;

			bossData.parasiteBossAlive				= parasiteBossAlive;
			bossData.parasiteBossEchoFinished		= parasiteBossEchoFinished;
			bossData.parasiteBossDefeatedTime		= parasiteBossDefeatedTime;

			bossData.serpentBossAlive				= serpentBossAlive;
			bossData.serpentBossEchoFinished		= serpentBossEchoFinished;
			bossData.serpentBossDefeatedTime		= serpentBossDefeatedTime;

			bossData.castleBossAlive				= castleBossAlive;
			bossData.castleBossEchoFinished			= castleBossEchoFinished;
			bossData.castleBossDefeatedTime			= castleBossDefeatedTime;

			bossData.serpent02BossAlive				= serpent02BossAlive;
			bossData.serpent02BossEchoFinished		= serpent02BossEchoFinished;
			bossData.serpent02BossDefeatedTime		= serpent02BossDefeatedTime;

			bossData.gameFinised					= gameFinised;
			bossData.lastBossDefeated				= lastBossDefeated;
			return bossData;
		}
		#endregion

		#region Private Non Serialize
		/// <summary>
		/// -1 marks the count as not yet computed.
		/// </summary>
		public int _echoBossCount = -1;
		#endregion
	}
}
