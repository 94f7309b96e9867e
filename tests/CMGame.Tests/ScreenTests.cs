/*
 * Tests the game scene's screens, each on a freshly started app. Runs are started through
 * GameScene.Playing, and Host.RequestedScene shows which scene the app asked for next.
 * DieInSecondStage starts SINGLE_RANK at stage 2 and kills the player, and twenty frames let the
 * help popups appear. The item and revive tests check both the saved rows (User, UserItem) and the
 * in-memory player data, which must agree.
 */
using System.Linq;
using BRIVABEX.Model;
using gEnum;
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	// the game scene's screens: HUD, pause, results, loading, space, touch flying and revive
	public class ScreenTests
	{
		public ScreenTests()
		{
			GameHost.FreshDevice();
			GameHost.StartApp();
		}

		static CMUiGameManager Ui { get { return CMUiGameManager.inst; } }
		static CMCharSkyPlayerObject Player { get { return CMMapSystem.inst.GetPlayerObject(); } }

		// the player dies in the second stage of an episode, where help is offered
		static void DieInSecondStage()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK, 2);
			Player.CommandDie();
			GameHost.Frames(20);
		}

		[Fact]
		public void TheHudShowsScoreCoinsDistanceAndTheQuestBar()
		{
			GameScene.Playing(GAME_MODE.SINGLE_QUEST);
			// A score of (3, 3) is expected to read "30". Waiting until no map event object
			// remains fills the quest bar to 1.
			CMGameLevel.inst.AddPlayerScore(3, 3, null);
			CMGameLevel.inst.AddPlayerCoin(1200, null);
			GameHost.RunUntil(() => CMStageManager.inst.GetCurrentStageInfo().GetMapEventObjectRemainCount() == 0);
			GameHost.Frames(1);

			Assert.Equal("30", Ui.m_QuestScoreText.text);
			Assert.Equal("500", Ui.m_MoneyText.text);
			// The distance label is an integer, so up to 1.5 of difference allows for truncation
			// and a frame's travel.
			Assert.InRange(CMGameSystem.inst.GetGameElapsedDistance() - int.Parse(Ui.m_TimeText.text), 0f, 1.5f);
			Assert.Equal(1f, Ui.m_QuestProgressBar.value);
		}

		[Fact]
		public void PauseResumeRestartAndQuitToSpace()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			// Pausing sets the time scale to 0 and shows the result manager, which holds the pause
			// screen. Playing sets the scale back to 1.
			Ui.OnPauseButtonClick();
			Assert.True(Ui.IsPauseGame());
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Ui.m_ResultManager.IsShow());

			Ui.OnPlayButtonClick();
			Assert.False(Ui.IsPauseGame());
			Assert.Equal(1f, Time.timeScale);

			Ui.OnPauseButtonClick();
			// Restart asks for the game scene and keeps playing, while OnClickStage asks for space
			// and stops the run.
			Ui.m_ResultManager.m_ResultPause.SendMessage("OnClickRestart");
			Assert.Equal(CMApp.SCENE_GAME, Host.RequestedScene);
			Assert.True(CMApp.IsGamePlaying());

			Ui.m_ResultManager.m_ResultPause.SendMessage("OnClickStage");
			Assert.Equal(CMApp.SCENE_SPACE, Host.RequestedScene);
			Assert.False(CMApp.IsGamePlaying());
		}

		[Fact]
		public void TheRankResultCountsUpTheRunAndGoesBackThroughSpace()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMGameLevel.inst.AddPlayerScore(12, 12, null);
			CMApp.inst.EndGame(false, 1f);
			CMUi4ResultRank rank = Ui.m_ResultManager.m_ResultRank;
			// Two hundred frames let the count-up finish.
			GameHost.Frames(200);

			Assert.True(Ui.m_ResultManager.IsShow());
			// Labels are searched including inactive ones, with commas removed, so a formatted
			// "120" still matches.
			Assert.Contains("120", rank.GetComponentsInChildren<UILabel>(true).Select(l => l.text.Replace(",", "")));
			rank.OnClickMain();
			Assert.Equal(CMApp.SCENE_SPACE, Host.RequestedScene);
			Assert.Equal(CMApp.LOADING_TO.ROOM_RANK, CMApp.SceneLoadingTo);
		}

		[Fact]
		public void LoadingAndSpaceGoWhereTheAppSays()
		{
			CMApp.inst.SetGameMode(GAME_MODE.SINGLE_QUEST);
			CMApp.inst.LoadSceneSpace();
			CMUi5Space space = GameScene.Wired<CMUi5Space>("CMUi5Space");
			GameHost.RunUntil(() => Host.RequestedScene == CMApp.SCENE_MAIN);
			// The tip shown must be one of the lines of txt/tips. The main page follows the quest
			// mode set before loading.
			Assert.Contains(space.m_tips.text, BRIVABEX.CMUtils.ReadLinesInFile("txt/tips"));
			Assert.Equal(UIMAIN_PAGE.ROOM_QUEST, CMApp.inst.GetLoadMainPage());

			CMApp.inst.LoadSceneLoading();
			// The loading screen's m_info is filled with its two info children before it runs, and
			// the game scene must be requested within 600 frames.
			GameScene.Wired<CMUi3Loading>("CMUi3Loading", l => l.m_info = new[] { GameScene.Child(l.transform, "info1"), GameScene.Child(l.transform, "info2") });
			GameHost.RunUntil(() => Host.RequestedScene == CMApp.SCENE_GAME, 600);
			Assert.True(CMApp.IsGamePlaying());
		}

		[Fact]
		public void TouchFlyingSpendsTheItemAndFliesOn()
		{
			// The item row is reused if present, otherwise created, so both the database and the
			// in-memory count start at 2.
			UserItem item = UserItem.FindOneByUserIdAndItemCode(1, (int)SHOPITEM_CODE.TOUCHFLYING) ?? new UserItem { UserId = 1, ItemCode = (int)SHOPITEM_CODE.TOUCHFLYING };
			item.ItemCount = 2;
			item.Save();
			CMApp.playerData.m_MyPlayerItemInfos.ResetPlayerItemCount(SHOPITEM_CODE.TOUCHFLYING, 2);
			CMApp.playerData.FirstTouchFlying = false;
			DieInSecondStage();
			Assert.True(Ui.m_PopupTouchFlying.IsShow());

			Ui.m_PopupTouchFlying.SendMessage("OnClickChar");
			GameHost.RunUntil(() => CMMapSystem.inst.IsLiveInputChar(), 600);

			Assert.True(Player.IsDashState());
			// One use takes exactly one item from the saved row.
			Assert.Equal(1, UserItem.FindOneByUserIdAndItemCode(1, (int)SHOPITEM_CODE.TOUCHFLYING).ItemCount);
			// the revive that the popup's timeout would have offered is called off
			GameHost.Frames(150);
			Assert.False(Ui.m_PopupTouchRevive.IsShow());
			Assert.True(CMApp.IsGamePlaying());
		}

		[Fact]
		public void TouchReviveForDiamondsRevivesAndIsChargedOnTheServer()
		{
			DieInSecondStage();
			Assert.True(Ui.m_PopupTouchRevive.IsShow());
			// With no diamonds in memory, the first click opens the pay panel instead of reviving.
			CMApp.playerData.m_MyUserInfos.m_nDiamond = 0;
			Ui.m_PopupTouchRevive.OnClickDia();
			Assert.True(Ui.m_PopupTouchRevive.m_pay_base.activeSelf);

			Server.Give("1", diamonds: 20);
			// Memory is synced to the database after the grant, so the later check can compare the
			// two after the charge.
			CMApp.playerData.m_MyUserInfos.m_nDiamond = User.FindById(1).Diamonds;
			int diamonds = CMApp.playerData.m_MyUserInfos.m_nDiamond;
			Ui.m_PopupTouchRevive.OnClickBack();
			Ui.m_PopupTouchRevive.OnClickDia();
			GameHost.Frames(2);

			Assert.False(Ui.m_PopupTouchRevive.IsShow());
			Assert.True(CMMapSystem.inst.IsLiveInputChar());
			// Success shows as the popup closing, the player back, one revive counted, and fewer
			// saved diamonds that match memory.
			Assert.Equal(1, CMApp.playerData.m_MyPlayerEpisodeInfos.m_nCurrentRevive);
			Assert.True(User.FindById(1).Diamonds < diamonds);
			Assert.Equal(User.FindById(1).Diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);
		}

		[Fact]
		public void TouchReviveIsFreeOnceTheTutorialIsOverAndDecliningEndsTheRun()
		{
			DieInSecondStage();
			// With the tutorial over, the revive is expected to cost nothing.
			CMApp.playerData.SetMainTutorialID(TUTORIAL_ID.OVER);
			int diamonds = CMApp.playerData.m_MyUserInfos.m_nDiamond;
			Ui.m_PopupTouchRevive.OnClickDia();
			Assert.True(CMMapSystem.inst.IsLiveInputChar());
			Assert.Equal(diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);

			// revived at once, before the popup's pause: the run goes on unpaused
			Player.CommandDie();
			GameHost.RunUntil(() => Ui.m_PopupTouchRevive.IsShow(), 600);
			CMApp.playerData.SetMainTutorialID(TUTORIAL_ID.OVER);
			Ui.m_PopupTouchRevive.OnClickDia();
			GameHost.Frames(30);
			Assert.False(Ui.IsPauseGame());

			Player.CommandDie();
			GameHost.RunUntil(() => Ui.m_PopupTouchRevive.IsShow(), 600);
			// Declining the third revive ends the run and shows the results.
			Ui.m_PopupTouchRevive.OnClickEnd();
			Assert.False(CMApp.IsGamePlaying());
			Assert.True(Ui.m_ResultManager.IsShow());
		}

		[Fact]
		public void TheStageResultCountsUpTheRunAndGoesBackThroughSpace()
		{
			GameScene.Playing(GAME_MODE.SINGLE_STAGE);
			// A score of (8, 8) is expected to read "80" as both score and high score, since this
			// is the device's first run.
			CMGameLevel.inst.AddPlayerScore(8, 8, null);
			CMApp.inst.EndGame(false, 1f);
			CMUi4ResultStage stage = Ui.m_ResultManager.m_ResultStage;
			GameHost.Frames(200);

			Assert.Equal("80", stage.m_LabelScore.text);
			Assert.Equal("80", stage.m_LabelHighScore.text);
			stage.SendMessage("OnClickMain");
			Assert.Equal(CMApp.SCENE_SPACE, Host.RequestedScene);
		}
	}
}
