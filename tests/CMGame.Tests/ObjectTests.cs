using System.Linq;
using gEnum;
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	// what moves in a run: player, monsters, items, blocks, pools and timers (issue 7)
	public class ObjectTests
	{
		public ObjectTests()
		{
			GameHost.FreshDevice();
			GameHost.StartApp();
		}

		static CMCharSkyPlayerObject Player { get { return CMMapSystem.inst.GetPlayerObject(); } }

		static CMCharObject Enemy()
		{
			GameHost.RunUntil(() => CMMapSystem.inst.GetLiveEnemyCount() > 0, 600);
			return (CMCharObject)CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ENEMY)[0];
		}

		[Fact]
		public void AMonsterShotByThePlayerDiesIsCountedAndLeavesTheLiveList()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMCharObject enemy = Enemy();
			enemy.MovePosition(Player.transform.position + new Vector3(4, 0, 0));
			float hp = enemy.GetHp();

			GameHost.RunUntil(() => enemy.GetHp() < hp);
			GameHost.RunUntil(() => CMMapSystem.inst.GetKilledMonCount() == 1);

			Assert.Equal(0, enemy.GetHp());
			Assert.DoesNotContain(enemy, CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ENEMY));
		}

		[Fact]
		public void ThePlayerIsHurtByWhatItRunsIntoAndDiesAtNoHp()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMCharObject enemy = Enemy();
			float hp = Player.GetHp();
			enemy.m_MapBlockSteerType = CMObject.STEER_TYPE.PASS;
			enemy.MovePosition(Player.transform.position);

			GameHost.RunUntil(() => Player.GetHp() < hp);
			Assert.True(0 < Player.GetHp());
			enemy.m_DamageInfo.m_fImpactDamage = 1000;
			enemy.MovePosition(Player.transform.position);
			GameHost.RunUntil(() => !CMMapSystem.inst.IsLiveInputChar());

			Assert.Equal(0, Player.GetHp());
			Assert.Equal(CMObjectFsm.OBJECT_STATE.DYING, Player.GetObjectState());
		}

		[Fact]
		public void APooledObjectIsReusedAndReset()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMCharObject first = CMMapSystem.inst.CreateEnemyObject(new Vector3(5, 2, 0), GameScene.Monster, -1, null);
			first.ProcessSuffer(Player, new CMDamageInfo(1, 0, 0, 0, 0, 0, 0, 0), first.transform.position, false, first.transform.position, 0);
			first.CommandDestroy(false);
			Assert.False(first.gameObject.activeSelf);

			CMCharObject again = CMMapSystem.inst.CreateEnemyObject(new Vector3(5, -2, 0), GameScene.Monster, -1, null);
			Assert.Same(first, again);
			Assert.True(again.gameObject.activeSelf);
			Assert.Equal(again.GetAdjustedMaxHp(), again.GetHp());
			Assert.Contains(again, CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ENEMY));
		}

		[Fact]
		public void TimersFireAtTheirIntervalsOnScaledTime()
		{
			NcRepeatTimer timer = new NcRepeatTimer();
			Time.timeScale = 0.5f;
			timer.SetRelTimer(0.5f, 0.5f, 2);
			int calls = 0, frames = 0, firstCall = 0;
			while (timer.IsEnable() && frames < 200) { GameHost.Frames(1); frames++; if (timer.UpdateTimer() && ++calls == 1) firstCall = frames; }
			Time.timeScale = 1;

			Assert.Equal(2, calls);
			Assert.InRange(firstCall, 29, 31);
			Assert.InRange(frames, 59, 61);
		}

		[Fact]
		public void ThePlayerFollowsTheDragAndStaysWithinTheMapLines()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			Vector3 start = Player.transform.position;
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.mouse[0] = Input.mouseDown[0] = true;
			GameHost.Frames(1);
			Input.mouseDown[0] = false;
			Input.mousePosition = new Vector3(Screen.width, Screen.height, 0);
			GameHost.Frames(90);
			Input.mouse[0] = false;

			Vector3 end = Player.transform.position;
			Assert.True(end.y > start.y + 1);
			Assert.True(end.y + Player.GetColliderHeight() / 2 <= CMMapLayout.GetValidWorldRect().yMax + 0.01f);
		}

		[Fact]
		public void ItemsThePlayerTouchesAreCredited()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMMyDataEpisodeModeInfos episode = CMApp.playerData.m_MyPlayerEpisodeInfos;
			Vector3 at = Player.transform.position;

			CMMapSystem.inst.CreateMapItemMoneyObject(at, false, 7);
			CMMapSystem.inst.CreateMapItemStarPointObject(at, false, 1, 3);
			CMMapSystem.inst.CreateMapItemKeyObject(at, false, 0, null);
			CMMapSystem.inst.CreateMapItemEggObject(at, CHAR_CODE.SKW_RED, 1);
			CMMapSystem.inst.CreateMapItemCharObject(at);
			GameHost.Frames(10);

			Assert.Equal("7", CMUiGameManager.inst.m_MoneyText.text);
			Assert.True(episode.GetCurrentScore() >= 30);
			Assert.Equal(2f, episode.gameIncKeyCount());
			Assert.Contains(CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ALLY), o => ((CMCharObject)o).m_CharCode == CHAR_CODE.SKW_RED);
			Assert.True(CMUiGameManager.inst.m_spriteItemSlots[0].gameObject.activeSelf);
			Assert.Empty(CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.MAPOBJ_ITEM).Where(o => (o.transform.position - at).magnitude < 0.1f));
		}

		[Fact]
		public void ABlockPushesWhatItMeetsAndKillsWhatDiesOnIt()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMMapBlockObject block = CMMapSystem.inst.CreateMapBlockObject(new Vector3(4, 2, 0), MAPBLOCK_CODE.NONE);
			CMCharObject pushed = CMMapSystem.inst.CreateEnemyObject(new Vector3(4.5f, 2, 0), GameScene.Monster, -1, null);
			CMCharObject killed = CMMapSystem.inst.CreateEnemyObject(new Vector3(3.5f, 2, 0), GameScene.Monster, -1, null);
			killed.m_MapBlockSteerType = CMObject.STEER_TYPE.DIE;
			GameHost.Frames(2);

			Assert.True((pushed.transform.position - block.transform.position).magnitude > 1.5f);
			Assert.Equal(0, killed.GetHp());
			Assert.DoesNotContain(killed, CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ENEMY));
		}
	}
}
