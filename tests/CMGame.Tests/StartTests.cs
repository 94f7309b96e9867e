/*
 * Tests of app start. Each test begins on a fresh device, starts the app through GameHost, then
 * checks the profile, saved preferences and requested scenes. Restart tests reload NcPlayerPrefs
 * and attach a new CMApp, as a second launch on the same device would.
 */
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	public class StartTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each fact starts from a wiped device.
		/// </summary>
		public StartTests() { GameHost.FreshDevice(); }

		[Fact]
		public void FirstStartCreatesThePlayerAndSavesTheProfile()
		{
			GameHost.StartApp();

			Assert.Equal(CMApp.SCENE_MAIN, Host.RequestedScene);
			// On a fresh device the first player created gets id "1".
			Assert.Equal("1", CMApp.playerData.m_UserID);
			Assert.Equal(gEnum.CHAR_CODE.SKP_BLUE, CMApp.playerData.m_MyUserInfos.m_CurrentCharCode);
			Assert.Single(CMApp.playerData.m_MyPlayerCharInfos.GetPlayerCharList());
			Assert.False(CMApp.playerData.m_bFirstLogin);
			Assert.Equal("1", NcPlayerPrefs.GetString("m_UserID"));
			// The daily task in the database row for user 1 must match the loaded profile.
			Assert.Equal(BRIVABEX.Model.BelongToUser<BRIVABEX.Model.UserDaily>.FindOneByUserId(1).TaskDaily1, CMApp.playerData.m_MyDailyInfo.TASK_DAILY_1);
			Assert.True(CMApp.playerData.m_MyDailyInfo.isShowAttend());
		}
	
		[Fact]
		public void ASecondStartReloadsTheProfileAndLogsInAsTheSamePlayer()
		{
			GameHost.StartApp();
			GameHost.Restart();
			NcPlayerPrefs.Load();

			CMApp app = new UnityEngine.GameObject("CMApp").AddComponent<CMApp>();
			// Checked before any frame runs and again after a scene is requested, so the id holds
			// both from the saved profile and after login.
			Assert.Equal("1", CMApp.playerData.m_UserID);
			Assert.Single(CMApp.playerData.m_MyPlayerCharInfos.GetPlayerCharList());
			GameHost.RunUntil(() => Host.RequestedScene != null);
			Assert.Equal("1", CMApp.playerData.m_UserID);
			// A single user row shows that the second start logged in rather than creating another
			// player.
			Assert.Equal(1, BRIVABEX.Model.User.Count());
		}

		[Fact]
		public void SaveProfileAfterAChangeKeepsItAcrossARestart()
		{
			GameHost.StartApp();
			CMApp.playerData.m_MyUserInfos.profileSaveDiamond(42);
			CMApp.playerData.m_MyPlayerStageInfos.m_nLastStageNum = 3;
			// The changes must be saved before Restart for them to come back on the reload.
			CMApp.inst.SaveProfile();
			GameHost.Restart();
			NcPlayerPrefs.Load();

			new UnityEngine.GameObject("CMApp").AddComponent<CMApp>();
			Assert.Equal(42, CMApp.playerData.m_MyUserInfos.m_nDiamond);
			Assert.Equal(3, CMApp.playerData.m_MyPlayerStageInfos.m_nLastStageNum);
		}

		[Fact]
		public void TheSceneFlowGoesMainLoadingGameSpaceAndBackToTheRoom()
		{
			GameHost.StartApp();
			CMApp app = CMApp.inst;
			GameHost.SceneObject<CMGameData>("CMGameData", data => data.m_AttachAttrRoot = new UnityEngine.GameObject("attrs"));
			app.SetGameMode(gEnum.GAME_MODE.SINGLE_QUEST);
			app.SetGameStage(2, 3);

			app.LoadSceneLoading();
			Assert.Equal(CMApp.SCENE_LOADING, Host.RequestedScene);
			Assert.Equal(CMApp.LOADING_TO.GAME, CMApp.SceneLoadingTo);

			// Uses the group and stage stored by SetGameStage(2, 3), so the current group becomes
			// 2.
			app.LoadGame(true, app.m_nStartMapGroupNum, app.m_nStartMapStageNum);
			Assert.Equal(CMApp.SCENE_GAME, Host.RequestedScene);
			Assert.True(CMApp.IsGamePlaying());
			Assert.Equal(2, CMApp.playerData.m_nCurrentGroupNum);

			// Ending the game first is why IsGamePlaying reports false once the space scene is
			// requested.
			app.PauseEndGame();
			app.LoadSceneSpace();
			Assert.Equal(CMApp.SCENE_SPACE, Host.RequestedScene);
			Assert.Equal(CMApp.LOADING_TO.ROOM_QUEST, CMApp.SceneLoadingTo);
			Assert.False(CMApp.IsGamePlaying());

			app.LoadSceneMain(gEnum.UIMAIN_PAGE.ROOM_QUEST);
			Assert.Equal(CMApp.SCENE_MAIN, Host.RequestedScene);
			Assert.Equal(gEnum.UIMAIN_PAGE.ROOM_QUEST, app.GetLoadMainPage());
		}
	}
}
