/*
 * Starts runs on a freshly started app and follows them through waves, stage changes, speed
 * changes and the end of the run. ClearUntil drives progress by killing every live enemy and
 * destroying every item on each frame until a condition holds, with a 3000-frame limit. The boss
 * timeout is a static value, so the test that lowers it restores it in a finally block.
 */
using System.Linq;
using BRIVABEX.Model;
using gEnum;
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	// a run from CMGameMain to its end: stages, waves, speeds, the boss's time and the player's death
	public class RunTests
	{
		public RunTests()
		{
			GameHost.FreshDevice();
			GameHost.StartApp();
		}

		static CMCharSkyPlayerObject Player { get { return CMMapSystem.inst.GetPlayerObject(); } }

		// the player clears the screen: every enemy dies, every item is taken
		static void ClearScreen()
		{
			// The lists are copied with ToArray, so the loops do not walk a live list that deaths
			// and removals change.
			foreach (CMObject enemy in CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ENEMY).ToArray()) ((CMCharObject)enemy).CommandDie();
			foreach (CMObject item in CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.MAPOBJ_ITEM).ToArray()) item.CommandDestroy(false);
		}

		static void ClearUntil(System.Func<bool> done)
		{
			// The condition is checked before clearing, so nothing is cleared once it already
			// holds.
			GameHost.RunUntil(() => { if (!done()) ClearScreen(); return done(); }, 3000);
		}

		[Theory]
		[InlineData(GAME_MODE.SINGLE_RANK)]
		[InlineData(GAME_MODE.SINGLE_QUEST)]
		[InlineData(GAME_MODE.SINGLE_STAGE)]
		public void EnteringTheGameSceneBuildsTheMapAndThePlayerAndStartsTheFirstWave(GAME_MODE mode)
		{
			GameScene.Playing(mode);

			Assert.True(CMMapSystem.inst.IsLiveInputChar());
			Assert.Equal(CHAR_CODE.SKP_BLUE, Player.m_CharCode);
			Assert.Equal(0, CMStageManager.inst.GetCurrentWaveSeqIndex());
			// The quest bar's base is active only in SINGLE_QUEST.
			Assert.Equal(mode == GAME_MODE.SINGLE_QUEST, CMUiGameManager.inst.m_baseQuest.activeSelf);
			GameHost.RunUntil(() => CMMapSystem.inst.GetLiveEnemyCount() == 2);
		}

		[Fact]
		public void TheFourthEpisodeRunsEndlesslyUnderItsOwnTitle()
		{
			// The fourth episode is expected to be titled "Stage 1" sixty frames after its first
			// wave starts, and to keep playing.
			GameScene.Game(GAME_MODE.SINGLE_RANK, 1, null, 4);
			GameHost.RunUntil(() => CMGameSystem.inst != null && CMGameSystem.inst.m_StageState == CMGameSystem.STAGE_STATE_TYPE.WAVE_START, 600);
			GameHost.Frames(60);
			Assert.Equal("Stage 1", CMUiGameManager.inst.m_StageTitle.m_StageTitleLabel.text);
			Assert.True(CMApp.IsGamePlaying());
		}

		[Fact]
		public void TheMapsBoundsFollowWhereItsMapRectStands()
		{
			// The first stage's MapRect is moved to x = 2 before the run builds. The screen rect
			// is then expected to span -6 to 10, which is 16 units centred on 2.
			GameScene.Game(GAME_MODE.SINGLE_RANK, 1, m => m.GetComponentsInChildren<CMMapStageInfo>(true)[0].GetMapPrefab().transform.Find("MapRect").localPosition = new Vector3(2, 0, 0));
			GameHost.Frames(3);
			Assert.Equal(-6f, CMMapLayout.GetScreenWorldRect().x);
			Assert.Equal(10f, CMMapLayout.GetScreenWorldRect().xMax);
		}

		[Fact]
		public void WavesFollowOneAnotherWithTheirMonstersAndMapEvents()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			// The first wave shows a money item and two enemies. Clearing it moves to wave 1,
			// which is the boss wave.
			GameHost.RunUntil(() => CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.MAPOBJ_ITEM).OfType<CMMapItemMoneyObject>().Any());
			GameHost.RunUntil(() => CMMapSystem.inst.GetLiveEnemyCount() == 2);

			ClearUntil(() => CMStageManager.inst.GetCurrentWaveSeqIndex() == 1);
			Assert.Equal(CMMapWaveInfo.WAVE_TYPE.BOSS, CMStageManager.inst.GetCurrentWaveType());
			GameHost.RunUntil(() => CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ENEMY).Any(o => o is CMCharSkyBossObject), 600);
			Assert.True(CMUiGameManager.inst.m_BossTimerBack.gameObject.activeSelf);
		}

		[Fact]
		public void AnEpisodesStageEndsAndTheNextStageStarts()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			ClearUntil(() => CMApp.playerData.m_nCurrentStageNum == 2);
			// The stage number changes while the state is still STAGE_CHANGE. The next wave may
			// take up to 900 frames to start.
			Assert.Equal(CMGameSystem.STAGE_STATE_TYPE.STAGE_CHANGE, CMGameSystem.inst.m_StageState);

			GameHost.RunUntil(() => CMGameSystem.inst.m_StageState == CMGameSystem.STAGE_STATE_TYPE.WAVE_START, 900);
			Assert.Equal("2", CMStageManager.inst.GetCurrentStageInfo().name);
			Assert.True(CMApp.IsGamePlaying());
		}

		[Fact]
		public void TheLastStageOfAStageRunEndsTheRunWithItsResult()
		{
			GameScene.Playing(GAME_MODE.SINGLE_STAGE);
			// A score is added so the stage run ends with something to record. The end is expected
			// to open stage (1, 2).
			CMGameLevel.inst.AddPlayerScore(10, 10, null);
			ClearUntil(() => !CMApp.IsGamePlaying());

			Assert.True(CMUiGameManager.inst.m_ResultManager.IsShow());
			Assert.Equal(CMMyDataStageNode.STAGE_STATE.OPEN, CMApp.playerData.m_MyPlayerStageInfos.GetPlayerStageInfo(1, 2).m_StageState);
		}

		[Fact]
		public void BoosterAndBrakeChangeTheSpeedsAndEnd()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			// Thirty-five frames into a 40-unit booster, the booster scale is expected at
			// m_fBoosterSpeedRate. It is back at 1 twenty frames after the dash ends.
			Player.CommandItemBoosterDist(40);
			GameHost.Frames(35);
			Assert.Equal(CMGameLevel.m_fBoosterSpeedRate, CMGameMain.inst.GetGameTimeBoosterScale(), 2);
			Assert.True(Player.IsDashState());
			GameHost.RunUntil(() => !Player.IsDashState());
			GameHost.Frames(20);
			Assert.Equal(1f, CMGameMain.inst.GetGameTimeBoosterScale(), 2);

			// The brake flag is never cleared here, yet after 80 more frames the retro scale is
			// expected back at 1.
			CMInputManager.inst.m_bPlayerButtonBreak = true;
			GameHost.Frames(20);
			Assert.Equal(CMGameLevel.m_fBreakSpeedRate, CMGameMain.inst.GetGameTimeRetroScale(), 2);
			GameHost.Frames(80);
			Assert.Equal(1f, CMGameMain.inst.GetGameTimeRetroScale(), 2);
		}

		[Fact]
		public void TheBossTimeLimitKillsThePlayer()
		{
			int timeOut = CMGameLevel.m_nBossTimeOut;
			// With the timeout lowered to 2, the player must lose its live character within 200
			// frames of the boss showing up.
			CMGameLevel.m_nBossTimeOut = 2;
			try
			{
				GameScene.Playing(GAME_MODE.SINGLE_RANK);
				ClearUntil(() => CMStageManager.inst.GetCurrentWaveSeqIndex() == 1);
				GameHost.RunUntil(() => CMMapSystem.inst.GetLiveBossCount() > 0, 600);
				GameHost.RunUntil(() => !CMMapSystem.inst.IsLiveInputChar(), 200);
			}
			finally { CMGameLevel.m_nBossTimeOut = timeOut; }
		}

		[Fact]
		public void ThePlayersDeathWithNoHelpLeftEndsTheRunWithItsResults()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			// A score added as (20, 20) is expected to become a high rank score of 200. The 12
			// coins of run money are expected to reach the saved coins exactly.
			CMGameLevel.inst.AddPlayerScore(20, 20, null);
			CMApp.playerData.m_MyPlayerEpisodeInfos.gameIncMoney(12);
			int coins = User.FindById(1).Coins;

			Player.CommandDie();
			GameHost.RunUntil(() => !CMApp.IsGamePlaying(), 600);
			GameHost.Frames(2);

			// Death in the first stage offers no revive popup and goes straight to the results.
			Assert.False(CMUiGameManager.inst.m_PopupTouchRevive.IsShow());
			Assert.True(CMUiGameManager.inst.m_ResultManager.IsShow());
			Assert.Equal(200, CMApp.playerData.m_MyPlayerEpisodeInfos.GetCurrentPlayerEpisodeInfo().GetHighRankScore());
			Assert.Equal(coins + 12, User.FindById(1).Coins);
		}
	}
}
