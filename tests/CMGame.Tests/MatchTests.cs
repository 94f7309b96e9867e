/*
 * Runs a two-player match inside one process. The local device is a CMNetCloudConnect wired on a
 * fresh app at the room-match page, and OtherDevice plays the second player by sending RPCs
 * through a PhotonView owned by bob. For the game session, OtherDevice also runs a second
 * CMNetServerConnect. Tests first fill the roster through the room RPCs, then connect both
 * sessions to the same room name. Time moves only through GameHost.Frames and RunUntil. The
 * non-public connect and disconnect methods are reached by reflection.
 */
using System;
using System.Reflection;
using gEnum;
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	// the multiplayer match on the Photon stand-in: room roster, countdown, loading and ready, the game session, leaving and ranks
	public class MatchTests
	{
		/// <summary>
		/// The "N" format gives 32 hex digits with no dashes, and xUnit builds a new instance for
		/// each test, so each test joins a room of its own.
		/// </summary>
		readonly string m_Room = "match-" + Guid.NewGuid().ToString("N");
		/// <summary>
		/// The local lobby connection built in the constructor; its m_GameServerConnect is the
		/// session that Connect later activates.
		/// </summary>
		CMNetCloudConnect m_Cloud;

		// the other player's device, as a second client on this machine: its match-room view and its game session
		class OtherDevice
		{
			public readonly PhotonPlayer player = PhotonNetwork.CreatePlayer("bob");
			public readonly PhotonView view = new GameObject("bob's cloud").AddComponent<PhotonView>();
			public CMNetServerConnect session;

			/// <summary>
			/// Making bob's player the view's owner keeps this view apart from the local device's
			/// own PhotonView on the cloud object.
			/// </summary>
			public OtherDevice() { view.owner = player; }

			/// <summary>
			/// The join comes before the RPCs, so bob is already in the room when the others hear
			/// of him. The player-info arguments must match OnRecv_PlayerInfo's parameters in count
			/// and type, which is why some are cast to byte.
			/// </summary>
			public void JoinRoom(string room)
			{
				PhotonNetwork.JoinOrCreateRoom(room, player);
				view.RPC("OnRecv_JoinedOther", PhotonTargets.Others);
				view.RPC("OnRecv_PlayerInfo", PhotonTargets.All, 1, "bob", 0, 0, 0, (int)CHAR_CODE.sunny, (byte)1, (byte)1, (int)WAND_CODE.AIR_STICK, (byte)1,
					0, 0, (byte)0, 0, 0, (byte)0, 0, 0, (byte)0, 0, 0, (byte)0);
			}

			/// <summary>
			/// Gives bob a session separate from the local one, so the game room holds two sessions
			/// under the same room name.
			/// </summary>
			public void JoinSession(string room)
			{
				session = NewSession("bob's session");
				Connect(session, room, "bob");
			}
		}

		/// <summary>
		/// Both devices' sessions come from here, so they run with the same interval settings.
		/// </summary>
		static CMNetServerConnect NewSession(string name)
		{
			return GameScene.Wired<CMNetServerConnect>(name, s => { s.m_nIntervalDispatch = s.m_nIntervalSend = -1; s.m_nIntervalMove = int.MaxValue; });
		}

		/// <summary>
		/// The local session is left inactive by the constructor, so it is activated before the
		/// reflected call. GetMethod returns null if ServerConnect is renamed, and Invoke then
		/// throws. The three frames give the connection time to settle before the test checks it.
		/// </summary>
		static void Connect(CMNetServerConnect session, string room, string player)
		{
			session.gameObject.SetActive(true);
			typeof(CMNetServerConnect).GetMethod("ServerConnect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(session, new object[] { room, player });
			GameHost.Frames(3);
		}

		/// <summary>
		/// The roster lives in the shared player data, so the RPC handlers and the assertions read
		/// the same object.
		/// </summary>
		static CMMyDataMatchModeInfos Roster { get { return CMApp.playerData.m_MyPlayerMatchInfos; } }

		public MatchTests()
		{
			// The PhotonNetwork room, master client and player list are static, so they are
			// cleared before the scene starts. Otherwise players from an earlier test would still
			// be listed.
			GameHost.FreshDevice();
			GameHost.StartApp();
			PhotonNetwork.room = null;
			PhotonNetwork.masterClient = null;
			PhotonNetwork.playerList.Clear();
			// Skipping the tutorials lets the main scene open the room-match page directly.
			CMApp.playerData.SkipAllTutorial();
			GameScene.Main();
			GameHost.Frames(1);
			CMUiMainManager.inst.SetMainPage(UIMAIN_PAGE.ROOM_MATCH);
			m_Cloud = GameScene.Wired<CMNetCloudConnect>("CMNetCloudConnect", c =>
			{
				c.gameObject.AddComponent<PhotonView>();
				c.m_RoomName = m_Room;
				c.m_PlayerName = "me";
				c.m_bEnableGuiWindow = false;
				c.m_GameServerConnect = NewSession("my session");
				// Links the session back to its lobby connection. It is then deactivated so it
				// does not connect before a test calls Connect.
				c.m_GameServerConnect.m_LobbyServerConnect = c;
				c.m_GameServerConnect.gameObject.SetActive(false);
			});
			GameHost.Frames(1);
		}

		[Fact]
		public void BothPlayersInfoReachesTheRosterAndTheCountdownStartsTheMatch()
		{
			new OtherDevice().JoinRoom(m_Room);
			// Both players are in the roster, and only the local one is flagged as its own.
			Assert.True(Roster.PlayerGetByUserName("me").IsMyInfo());
			Assert.False(Roster.PlayerGetByUserName("bob").IsMyInfo());
			Assert.Equal(CHAR_CODE.sunny, Roster.PlayerGetByUserName("bob").m_PlayerChar.m_Code);

			GameHost.Frames(2);
			// After two frames the countdown label reads "5". The run then waits up to 400 frames
			// for the loading scene to be requested, and three more frames for the session to
			// enter its room.
			Assert.Equal("5", CMUi1MainRoomMatch.inst.m_LabelCount.text);
			GameHost.RunUntil(() => Host.RequestedScene == CMApp.SCENE_LOADING, 400);
			Assert.Equal(GAME_MODE.MULIT_MATCH, CMApp.inst.GetCurrentGameMode());
			GameHost.Frames(3);
			Assert.True(m_Cloud.m_GameServerConnect.IsInRoom());
		}

		[Fact]
		public void APlayerPutBeforeAnotherRecordsTheSlotItTakes()
		{
			CMMyDataMatchModeInfos roster = new CMMyDataMatchModeInfos();
			// Each pair is a slot and a cloud actor id. Actor 5 is added last at slot 1, which
			// actor 2 already holds. The checks fix the slot each position reports and the slot
			// actor 5 records.
			foreach (int[] slotAndActor in new[] { new[] { 0, 9 }, new[] { 1, 2 }, new[] { 1, 5 } })
			{
				CMMatchPlayerInfo info = new CMMatchPlayerInfo();
				info.SetUserInfo(slotAndActor[1], false, "actor" + slotAndActor[1], 0, 0, 0);
				roster.PlayerAdd(slotAndActor[0], info);
			}
			for (int slot = 0; slot < 3; slot++) Assert.Equal(slot, roster.PlayerGetBySlotIndex(slot).m_nSlotIndex);
			Assert.Equal(0, roster.PlayerGetByCloudActorId(5).m_nSlotIndex);
		}

		[Fact]
		public void LoadingAndReadyReportsReachTheRoster()
		{
			OtherDevice other = new OtherDevice();
			other.JoinRoom(m_Room);
			// A loading report alone moves bob to GAME_ENTRY but does not make the roster ready.
			// Only after both ready reports does IsAllPlayerReadyOk hold.
			m_Cloud.Send_PlayerGameLoadingOk();
			other.view.RPC("OnRecv_PlayerGameLoadingOk", PhotonTargets.All);
			Assert.Equal(CMMatchPlayerInfo.NETWORK_STATE.GAME_ENTRY, Roster.PlayerGetByUserName("bob").GetNetworkStage());
			Assert.False(Roster.IsAllPlayerReadyOk());

			m_Cloud.Send_PlayerGameReadyOk();
			other.view.RPC("OnRecv_PlayerGameReadyOk", PhotonTargets.All);
			Assert.True(Roster.IsAllPlayerReadyOk());
		}

		[Fact]
		public void TheGameSessionCarriesTheOthersStateAndCommandsAndItsLeaving()
		{
			OtherDevice other = new OtherDevice();
			other.JoinRoom(m_Room);
			// Both sessions must connect after the room roster has bob, and they are given three
			// frames to exchange players.
			Connect(m_Cloud.m_GameServerConnect, m_Room, "me");
			other.JoinSession(m_Room);
			GameHost.Frames(3);

			// The first value, 120, is what the roster later reports as bob's map x, so state sent
			// over the game session reaches the lobby roster too.
			other.session.m_LocalPlayer.SetPlayerMatchInfo(120, 1, 5, 3);
			other.session.m_LocalPlayer.SendPlayerState();
			other.session.m_LocalPlayer.SendPlayerCommand(120, 1, CMNetServerPlayer.PLAYER_COMMAND.SKILL, 0);
			GameHost.Frames(3);
			// The local session keys its players by game actor id. The entry is kept in a local so
			// it can still be checked after bob disconnects.
			CMNetServerPlayer bob = m_Cloud.m_GameServerConnect.m_Players[other.session.m_LocalPlayer.m_nGameActorId];
			Assert.Equal("bob", bob.m_UserName);
			Assert.Equal(120f, Roster.PlayerGetByUserName("bob").GetPlayerMapPos().x);
			Assert.Equal(CMNetServerPlayer.PLAYER_COMMAND.SKILL, bob.GetLastCommand());

			// a queue warning from the peer leaves the session in its room
			m_Cloud.m_GameServerConnect.OnStatusChanged(ExitGames.Client.Photon.StatusCode.QueueOutgoingReliableWarning);
			Assert.True(m_Cloud.m_GameServerConnect.IsInRoom());

			// Disconnecting bob's own session is seen on the local side after three frames as
			// bob's entry reporting disconnected.
			typeof(CMNetServerConnect).GetMethod("ServerDisconnect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(other.session, null);
			GameHost.Frames(3);
			Assert.True(bob.IsDisconnected());
		}

		[Fact]
		public void APlayerLeavingTheRoomIsRemoved()
		{
			OtherDevice other = new OtherDevice();
			other.JoinRoom(m_Room);
			// Bob leaves the room and then tells the others. Only bob's entry goes, and the local
			// player stays.
			PhotonNetwork.LeaveRoom(other.player);
			other.view.RPC("OnRecv_LeavedOther", PhotonTargets.Others, false);

			Assert.Null(Roster.PlayerGetByUserName("bob"));
			Assert.NotNull(Roster.PlayerGetByUserName("me"));
		}

		[Fact]
		public void TheMatchResultShowsThePlayersInRankOrder()
		{
			OtherDevice other = new OtherDevice();
			other.JoinRoom(m_Room);
			Connect(m_Cloud.m_GameServerConnect, m_Room, "me");
			other.JoinSession(m_Room);
			// Bob's state starts with 300, so his entry outranks the local player. UpdateRanking
			// is expected to return 2 for the two players.
			other.session.m_LocalPlayer.SetPlayerMatchInfo(300, 0, 5, 3);
			other.session.m_LocalPlayer.SendPlayerState();
			GameHost.Frames(3);

			Assert.Equal(2, Roster.UpdateRanking());
			CMUi4ResultMatch result = GameScene.Wired<CMUi4ResultMatch>("CMUi4ResultMatch");
			result.ShowResult(100, 10, 0, 0);
			// Nodes are collected including inactive ones, in child order, so index 0 is the first
			// row shown.
			CMUiRankItemNode[] nodes = result.m_UIGrid.GetComponentsInChildren<CMUiRankItemNode>(true);
			Assert.Equal("bob", nodes[0].m_LabelName.text);
			Assert.Equal("me", nodes[1].m_LabelName.text);
		}
	}
}
