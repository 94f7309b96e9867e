using BRIVABEX.Model;
using gEnum;
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	// the main scene: lobby, shops, wings, player slot, top bar, roulette, missions and the game start
	public class LobbyTests
	{
		public LobbyTests()
		{
			GameHost.FreshDevice();
			GameHost.StartApp();
		}

		static CMUiMainManager Main { get { return CMUiMainManager.inst; } }
		static CMMyDataUserInfos Me { get { return CMApp.playerData.m_MyUserInfos; } }
		/// <summary>
		/// the first user's row on the server, read fresh on each use
		/// </summary>
		static User Saved { get { return User.FindById(1); } }

		static CMUiMainManager Lobby()
		{
			CMApp.playerData.SkipAllTutorial();
			CMUiMainManager main = GameScene.Main();
			GameHost.Frames(2);
			return main;
		}

		// a click on a widget named as the item index, as NGUI sends it
		static void Click(Component panel, string handler, string itemName)
		{
			// a new object for each click, so the handler reads only its name
			panel.SendMessage(handler, new GameObject(itemName));
		}

		// the confirm box is answered; the reply comes a frame later
		static void Answer(bool ok)
		{
			Main.m_PopupMsgBox.SendMessage(ok ? "OnClickOk" : "OnClickCancel");
			GameHost.Frames(2);
		}

		static void Rich(int coins, int diamonds)
		{
			// the server gets the amounts first; the device then copies the saved values, so both
			// agree
			Server.Give("1", coins, diamonds);
			Me.profileSaveCoin(Saved.Coins, true);
			Me.profileSaveDiamond(Saved.Diamonds, true);
		}

		[Fact]
		public void TheLobbyStartsFromTheSavedOptionsShowsTheTutorialAndSwitchesPages()
		{
			// set before the scene is made; the lobby is expected to read it when it starts
			NcPlayerPrefs.SetBool("m_bOptionMusic", false);
			CMUiMainManager main = GameScene.Main();
			GameHost.Frames(2);

			Assert.False(CMApp.playerData.m_bOptionMusic);
			Assert.True(main.m_MainWindowLobby.gameObject.activeSelf);
			Assert.True(main.m_MainTutorial.gameObject.activeSelf);

			main.SetMainPage(UIMAIN_PAGE.ROOM_RANK);
			Assert.False(main.m_MainWindowLobby.gameObject.activeSelf);
			Assert.True(main.m_MainWindowRoomRank.gameObject.activeSelf);
			Assert.Equal(GAME_MODE.SINGLE_RANK, CMApp.inst.GetCurrentGameMode());
		}

		[Fact]
		public void AnExpiredBuildShowsItsBoxAndTodaysAttendancePopsUp()
		{
			CMApp.playerData.SkipAllTutorial();
			// an end date that has already passed
			GameScene.Main(m => { m.m_bTestEndDate = true; m.m_TestEndDate = "2020-01-01"; });
			GameHost.Frames(2);

			Assert.True(Main.m_PopupMsgBox.gameObject.activeSelf);
			Assert.Equal("expired", Main.m_PopupMsgBox.m_LabelMsg.text);
			Assert.True(Main.m_PopupAttendNew.gameObject.activeSelf);
		}

		[Fact]
		public void EnergyIsBoughtForDiamondsAfterAskingAndRefusedWhenShort()
		{
			Lobby();
			// with no diamonds, the diamond shop opens instead
			Me.profileSaveDiamond(0, true);
			Click(Main.m_DialogShopWing, "OnClickItem", "0");
			Assert.True(Main.m_DialogShopDia.gameObject.activeSelf);
			int energy = Saved.Energys;

			// the device counts diamonds that the server does not have: the server refuses, and no success is shown
			Me.profileSaveDiamond(100, true);
			Click(Main.m_DialogShopWing, "OnClickItem", "0");
			Answer(true);
			Assert.Equal(energy, Saved.Energys);
			Assert.False(Main.m_PopupMsgBox.gameObject.activeSelf);

			// now the server holds the diamonds as well
			Rich(0, 100);
			Click(Main.m_DialogShopWing, "OnClickItem", "0");
			Answer(true);

			Assert.True(Saved.Energys > energy);
			Assert.Equal(Saved.Diamonds, Me.m_nDiamond);
			Assert.Equal(Saved.Energys, Me.m_nEnergyCount);
		}

		[Fact]
		public void CoinsAreBoughtForDiamondsAndACancelBuysNothing()
		{
			Lobby();
			Rich(0, 100);
			int coins = Saved.Coins;
			Click(Main.m_DialogShopCoin, "OnClickItem", "0");
			// a cancel must leave the coins unchanged
			Answer(false);
			Assert.Equal(coins, Saved.Coins);

			Click(Main.m_DialogShopCoin, "OnClickItem", "0");
			Answer(true);
			Assert.True(Saved.Coins > coins);
			Assert.Equal(Saved.Coins, Me.m_nCoin);
		}

		[Fact]
		public void AnItemIsBoughtForCoinsAndRefusedWhenShort()
		{
			Lobby();
			CMUiPanelMainItemShop shop = Main.m_MainItemShop;
			// with no coins, the coin shop opens instead
			Me.profileSaveCoin(0, true);
			shop.OnClickShopItem();
			GameHost.Frames(2);
			Assert.True(Main.m_DialogShopCoin.gameObject.activeSelf);

			Rich(100000, 0);
			int coins = Saved.Coins;
			shop.OnClickShopItem();
			GameHost.Frames(2);
			// exactly the configured cost of WARP is taken
			Assert.Equal(coins - ConfigShopItem.FindOneByItemCode((int)SHOPITEM_CODE.WARP).Cost, Saved.Coins);
			Assert.Equal(Saved.Coins, Me.m_nCoin);
			Assert.Equal(UserItem.FindOneByUserIdAndItemCode(1, (int)SHOPITEM_CODE.WARP).ItemCount, CMApp.playerData.m_MyPlayerItemInfos.GetPlayerItemCount(SHOPITEM_CODE.WARP));
		}

		[Fact]
		public void TheTopBarShowsCoinsDiamondsAndEnergy()
		{
			Lobby();
			Rich(1234, 56);
			Main.m_MainTop.UpdateMoneyAndDiamond();
			GameHost.Frames(1);

			Assert.Equal(Saved.Coins.ToString("n0"), Main.m_MainTop.m_MoneyLabel.text);
			Assert.Equal(Saved.Diamonds.ToString("n0"), Main.m_MainTop.m_DiaLabel.text);
			// the slider shows the energy out of five
			Assert.Equal(Me.m_nEnergyCount / 5f, Main.m_MainTop.m_WingCountSlider.value);

			// back after 31 and a half minutes with one energy: two have come back, the next in 13 and a half minutes
			Me.profileSaveEnergy(1, true);
			// one energy comes back every 15 minutes; 31.5 = 2 × 15 + 1.5, which leaves 13.5
			// minutes to the next
			Me.m_EnergyStartTime = System.DateTime.Now.AddMinutes(-31.5);
			GameHost.Frames(1);
			Assert.Equal(3, Me.m_nEnergyCount);
			Assert.StartsWith("13:", Main.m_MainTop.m_WingMaxLabel.text);
		}

		[Fact]
		public void AWingsSlotIsUnlockedForDiamonds()
		{
			Lobby();
			Rich(0, 100);
			int diamonds = Saved.Diamonds;
			// the second attack slot starts locked
			Assert.Equal(1, Me.m_AttackWing2Lock);
			Main.m_MainPlayerSlot.SendMessage("OnClickWingsSlot1");
			Answer(true);

			Assert.Equal(0, Me.m_AttackWing2Lock);
			Assert.True(Main.m_MainPlayerSlot.m_AttackWingLock[1].GetComponent<TweenAlpha>().enabled);
			// an unlock costs 10 diamonds
			Assert.Equal(diamonds - 10, Saved.Diamonds);
		}

		[Fact]
		public void TheRouletteSpendsAKeyAndShowsItsReward()
		{
			Lobby();
			Server.Give("1", keys: 3);
			// the device copies the server's key count
			Me.profileSaveKey(Saved.Keys);
			CMUiPanelPopupRoulette roulette = Main.m_PopupRoulette;
			roulette.ShowPopupPage(0, 0);
			int keys = Saved.Keys;

			Click(roulette, "OnClickStart", "start");
			GameHost.Frames(2);
			// the roulette's end is sent directly; the frames give the reward popup time to open
			roulette.SendMessage("OnEndRoulette");
			GameHost.Frames(30);

			Assert.Equal(keys - 1, Saved.Keys);
			Assert.Equal(Saved.Keys, Me.m_nKey);
			Assert.Equal(Saved.Coins, Me.m_nCoin);
			Assert.True(roulette.m_PanelPopupGetInfoItem.gameObject.activeSelf);
		}

		[Fact]
		public void StartingAnEpisodeSpendsEnergyAndGoesToLoading()
		{
			Lobby();
			Main.SetMainPage(UIMAIN_PAGE.ROOM_RANK);
			int energy = Saved.Energys;
			Main.m_MainWindowRoomRank.m_PopupGameStart.OnClickStartGame();
			GameHost.Frames(2);

			Assert.Equal(energy - 1, Saved.Energys);
			Assert.Equal(CMApp.SCENE_LOADING, Host.RequestedScene);
			Assert.Equal(CMApp.LOADING_TO.GAME, CMApp.SceneLoadingTo);
			Assert.Equal(GAME_MODE.SINGLE_RANK, CMApp.inst.GetCurrentGameMode());
		}

		[Fact]
		public void AGachaWingIsBoughtShownAndEquippedInASlot()
		{
			Lobby();
			Rich(0, 100);
			int owned = BelongToUser<UserWing>.FindAllByUserId(1).Count;
			Main.OnClickControlsWings();
			Main.m_DialogSelectWings.BuyGacha();
			Answer(true);

			Assert.Equal(owned + 1, BelongToUser<UserWing>.FindAllByUserId(1).Count);
			Assert.Equal(Saved.Diamonds, Me.m_nDiamond);
			Assert.True(Main.m_DialogSelectWings.m_PanelPopupGetInfoWings.gameObject.activeSelf);

			CMDataWingsNode got = CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList()[0];
			bool attack = got.m_WingsType == WINGS_TYPE.ATTACK;
			// looked up by reflection, including non-public fields, according to the wing's type
			CMUiPanelDialogSelectWings select = (CMUiPanelDialogSelectWings)typeof(CMUiMainManager).GetField(attack ? "m_DialogSelectWingsAttack" : "m_DialogSelectWingsBuff", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(Main);
			select.ShowPopupPage((int)got.m_WingsType, 0);
			select.ChangeSelected((int)got.m_WingsType, 0);
			GameHost.Frames(2);
			Assert.Equal(got.m_Code, attack ? Me.m_CurrentAttackWingsSlots[0] : Me.m_CurrentBuffWingsSlot);
			Assert.Equal((int)got.m_Code, attack ? Saved.AttWings1 : Saved.BuffWings);
		}

		[Fact]
		public void AWingsClassIsRaisedForDiamonds()
		{
			Lobby();
			Rich(0, 500);
			Main.OnClickControlsWings();
			CMUiPanelDialogSelectWings wings = Main.m_DialogSelectWings;
			wings.BuyGacha();
			Answer(true);
			// the gacha result popup is closed before the class-up
			wings.m_PanelPopupGetInfoWings.SendMessage("OnClickOk");
			CMDataWingsNode first = CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList()[0];
			WINGS_CLASS before = first.m_WingsClass;

			wings.BuySelectedClassUp(0, 0);
			Answer(true);

			Assert.Equal(before + 1, CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList().Find(w => w.m_Code == first.m_Code).m_WingsClass);
			Assert.Equal((int)before + 1, BelongToUser<UserWing>.FindAllByUserId(1).Find(w => w.WingCode == (int)first.m_Code).WingClass);
		}

		[Fact]
		public void AReachedMissionsRewardIsClaimed()
		{
			Lobby();
			// picks a mission whose task class, its id rounded down to the hundreds, has task type
			// 3; an id of 1234 gives 1200
			MISSION_Info mission = CMApp.playerData.m_MyPlayerMissionInfos.GetMissionList().Find(m => ConfigTaskLimit.FindOneByTaskClass(m.TASK_MISSION_ID / 100 * 100).TaskType == 3);
			UserMission reached = UserMission.FindByUserIdAndMissionId(1, mission.TASK_MISSION_ID);
			// both the row and the in-memory mission reach the condition
			reached.MissionSum = mission.MISSION_SUM = reached.MissionCond;
			reached.Save();
			Main.m_PopupMissions.ShowPopupPage();
			CMUiMissionItemNode node = System.Array.Find(Main.m_PopupMissions.GetComponentsInChildren<CMUiMissionItemNode>(true), n => n.m_ItemData != null && n.m_ItemData.info == mission);
			Assert.True(node.m_ButtonCheck.gameObject.activeSelf);
			// the row as it was before the claim; Saved reads it anew each time
			User before = Saved;
			int missionId = mission.TASK_MISSION_ID;

			node.SendMessage("OnClickCheck");
			GameHost.Frames(2);

			Assert.True(Saved.Coins + Saved.Diamonds + Saved.Keys + Saved.Energys > before.Coins + before.Diamonds + before.Keys + before.Energys);
			Assert.Equal(Saved.Coins, Me.m_nCoin);
			Assert.Equal(Saved.Diamonds, Me.m_nDiamond);
			// either the list has moved on to the next mission or this one is closed
			Assert.True(mission.TASK_MISSION_ID != missionId || mission.MISSION_CLOSE > 0);
		}

		[Fact]
		public void TwoAClassWingsAreMixedIntoAnSClassWing()
		{
			// two class-3 wings, one attack and one buff, split at 1300 as in the design data
			foreach (int code in new[] { (int)CHAR_CODE.SKW_YELLOW, (int)CHAR_CODE.SKH_STARS })
				new UserWing(1) { WingCode = code, WingType = code < 1300 ? 1 : 2, WingClass = 3, WingLevel = 1 }.Save();
			// a restart keeps the saved data, so the app loads both wings when it starts
			GameHost.Restart();
			NcPlayerPrefs.Load();
			GameHost.StartApp();
			Lobby();
			ConfigShopSwingsMix recipe = ConfigShopSwingsMix.FindByAttackCodeAndBuffCode((int)CHAR_CODE.SKW_YELLOW, (int)CHAR_CODE.SKH_STARS);
			// exactly the recipe cost, no more
			Rich(0, recipe.Cost);
			CMUiPanelPopupWingsMix mix = Main.m_DialogSelectWings.m_WingsMix;

			mix.ShowWingsMix(CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList().Find(w => w.m_Code == CHAR_CODE.SKW_YELLOW));
			// the first item is picked as the partner
			Click(mix, "OnClickItem", "0");
			mix.SendMessage("OnClickMix");
			GameHost.Frames(2);

			Assert.NotNull(UserWing.FindOneByUserIdAndWingCode(1, recipe.MixCode));
			Assert.Null(UserWing.FindOneByUserIdAndWingCode(1, (int)CHAR_CODE.SKW_YELLOW));
			Assert.Null(UserWing.FindOneByUserIdAndWingCode(1, (int)CHAR_CODE.SKH_STARS));
			Assert.Equal(Saved.Diamonds, Me.m_nDiamond);
			Assert.True(mix.m_PanelPopupGetInfoWings.gameObject.activeSelf);
		}
	}
}
