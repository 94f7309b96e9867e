using System.Collections.Generic;
using BRIVABEX.Model;
using gEnum;
using Xunit;

namespace CMGame.Tests
{
	// the design data and the per-mode records of a run
	public class GameDataTests
	{
		/// <summary>
		/// every test starts from an empty saved-data folder, with the app run up to the point
		/// where it asks for the main scene
		/// </summary>
		public GameDataTests()
		{
			GameHost.FreshDevice();
			GameHost.StartApp();
		}

		[Fact]
		public void CharactersWandsAndWingsAreLookedUpByCode()
		{
			GameScene.Data();
			CMDataPlayerWingsInfo wings = CMGameData.inst.m_PlayerWingsList.GetDataInfo(CHAR_CODE.SKW_GOLD);

			// the design data gives buy costs of 0, 10, 20, 30 and 40, one per class
			Assert.Equal(20, wings.GetBuyCost(WINGS_CLASS.B));
			Assert.Equal(CMLocalManager.inst.GetLocalWingsAttackName(1), wings.GetWingsName());
			Assert.Equal(5, wings.GetMaxLevel());
			Assert.Equal(2f, wings.GetAttackWingsDamage(3));
			// a wand costs 50 times its code value, so this one costs 100
			Assert.Equal(100, CMGameData.inst.m_PlayerWandList.GetDataInfo(WAND_CODE.NIMBLE_STICK).m_nBuyCost);
			Assert.Equal("skill_sunny", CMGameData.inst.m_PlayerCharList.GetDataInfo(CHAR_CODE.sunny).GetReadyIconName(CHARATTR_CODE.LEVEL_SKILL));
			// the design data holds only AIR_STICK and NIMBLE_STICK
			Assert.Throws<KeyNotFoundException>(() => CMGameData.inst.m_PlayerWandList.GetDataInfo(WAND_CODE.LIMBER_STICK));
		}

		[Fact]
		public void RecordsGiveStarsFromTheirThresholdsAndLabels()
		{
			GameScene.Data();
			CMDataQuestInfo quest = CMDataQuestManager.inst.GetQuestDataInfo(1, 2);
			CMDataStageInfo stage = CMDataStageManager.inst.GetStageDataInfo(1, 2);

			Assert.Equal(2, quest.m_nQuestNum);
			Assert.Equal(2, CMDataEpisodeManager.inst.GetEpisodeDataInfo(1, 2).m_nEpisodeNum);
			// star rates run from 0.2 to 1 of the target in steps of 0.2; 50 of 100 is 0.5, which
			// passes two rates
			Assert.Equal(2, CMDataQuestManager.inst.GetCurrentQuestStarCount(quest, 50));
			Assert.Equal(5, CMDataQuestManager.inst.GetCurrentQuestStarCount(quest, 100));
			// 70 of 100 is 0.7, which passes three rates
			Assert.Equal(3, CMDataStageManager.inst.GetCurrentStageStarCount(stage, 70, false));
			Assert.Equal(0, CMDataStageManager.inst.GetCurrentStageStarCount(stage, 100, true));
			Assert.Equal("$1,000", quest.GetLabelQuestItemCount());
			Assert.Equal("100!", quest.GetLabelQuestTargetScore());
			Assert.Equal("A:100!", stage.GetLabelStageInfo());
			stage.m_StageItemCode = MAPITEM_CODE.DIA;
			stage.m_StageItemCount = 3;
			Assert.Equal("***", stage.GetLabelStageItemCount());
		}

		[Fact]
		public void AwardsGoToTheCurrentModeAndQuestPointsOnlyToItsQuestMode()
		{
			GameScene.Game(GAME_MODE.SINGLE_QUEST);
			CMMyDataQuestModeInfos quest = CMApp.playerData.m_MyPlayerQuestInfos;

			CMGameLevel.inst.AddPlayerScore(1, 1, null);
			CMGameLevel.inst.AddPlayerQuestScore(QUEST_MODE.QUEST_STAR, 2);
			CMGameLevel.inst.AddPlayerQuestScore(QUEST_MODE.QUEST_STEER, 5);
			CMGameLevel.inst.AddPlayerCoin(800, null);

			Assert.Equal(12f, quest.gameIncScore(0));
			Assert.Equal("500", CMUiGameManager.inst.m_MoneyText.text);
			// a quest run leaves the episode records untouched
			Assert.Equal(0, CMApp.playerData.m_MyPlayerEpisodeInfos.GetCurrentScore());
		}

		[Fact]
		public void NoMoreThanFiveRevivesInARun()
		{
			CMMyDataEpisodeModeInfos episode = CMApp.playerData.m_MyPlayerEpisodeInfos;
			CMApp.playerData.SkipAllTutorial();
			CMApp.playerData.OnChangeStage(1, 2);
			episode.OnInitGameMode();
			// after four revives one is still left to take; the fifth uses it
			for (int i = 0; i < 4; i++) episode.IncReviveCount();
			Assert.True(CMApp.playerData.CheckTouchReviveEnable());

			episode.IncReviveCount();
			Assert.False(episode.IsPosibleRevive());
			Assert.False(CMApp.playerData.CheckTouchReviveEnable());
		}

		[Fact]
		public void AnEpisodeRunEndsWithTheServersReplyAppliedAndTheNextEpisodeOpen()
		{
			GameScene.Game(GAME_MODE.SINGLE_RANK);
			GameHost.Frames(5);
			CMApp.playerData.m_MyPlayerEpisodeInfos.gameIncMoney(30);
			CMGameLevel.inst.AddPlayerScore(50, 50, null);
			// read before the run ends, so the check below sees only the 30 coins from the run
			int coins = CMApp.playerData.m_MyUserInfos.m_nCoin;

			CMApp.inst.EndGame(false, 1f);
			GameHost.Frames(2);

			Assert.Equal(500, CMApp.playerData.m_MyPlayerEpisodeInfos.GetCurrentPlayerEpisodeInfo().GetHighRankScore());
			Assert.Equal(coins + 30, CMApp.playerData.m_MyUserInfos.m_nCoin);
			// the server row holds the same coins as the device
			Assert.Equal(coins + 30, User.FindById(1).Coins);
			// the next episode is now listed after the first
			Assert.Equal(2, CMApp.playerData.m_MyPlayerEpisodeInfos.GetPlayerEpisodeList().Count);
		}

		[Fact]
		public void AFiveStarQuestAsksForItsReward()
		{
			UserDaily daily = BelongToUser<UserDaily>.FindOneByUserId(1);
			// daily task 1 points at task 2; its reward is checked below, and the slot is cleared
			// to 0 once the reward is claimed
			daily.TaskDaily1 = 2;
			daily.Save();
			int coins = CMApp.playerData.m_MyUserInfos.m_nCoin;
			GameScene.Game(GAME_MODE.SINGLE_QUEST, 2);
			GameHost.Frames(5);
			// 100 of a target of 100 gives all five stars and a full slider
			CMGameLevel.inst.AddPlayerQuestScore(QUEST_MODE.QUEST_STAR, 100);

			CMApp.inst.EndGame(false, 1f);
			GameHost.Frames(2);

			Assert.Equal(5, CMApp.playerData.m_MyPlayerQuestInfos.GetPlayerQuestInfo(1, 2).m_nStarHighCount);
			Assert.Equal(1f, CMUiGameManager.inst.m_ResultManager.m_ResultQuest.m_SliderHighStar.value);
			Assert.Equal(coins + ConfigRewardTask.FindOneByTaskId(2).RewardVal1, CMApp.playerData.m_MyUserInfos.m_nCoin);
			Assert.Equal(0, BelongToUser<UserDaily>.FindOneByUserId(1).TaskDaily1);
		}

		[Fact]
		public void AStageWithStarsOpensTheNextStageButNotPastTheLast()
		{
			GameScene.Game(GAME_MODE.SINGLE_STAGE, 1);
			GameHost.Frames(5);
			CMGameLevel.inst.AddPlayerScore(8, 8, null);
			CMApp.inst.EndGame(false, 1f);
			CMMyDataStageModeInfos stages = CMApp.playerData.m_MyPlayerStageInfos;
			Assert.Equal(4, stages.GetPlayerStageInfo(1, 1).m_nStarHighCount);
			Assert.Equal(CMMyDataStageNode.STAGE_STATE.OPEN, stages.GetPlayerStageInfo(1, 2).m_StageState);

			// this is the last stage, so nothing may be opened after it
			CMApp.inst.SetGameStage(1, GameScene.StageCount);
			stages.OnReadyGameMode();
			CMGameLevel.inst.AddPlayerScore(10, 10, null);
			CMApp.inst.EndGame(false, 1f);
			Assert.DoesNotContain(stages.GetPlayerStageList(), node => node.m_nStageNum > GameScene.StageCount);
		}
	}
}
