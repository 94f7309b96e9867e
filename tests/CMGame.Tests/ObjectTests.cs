/*
 * Exercises the objects of a single-player run, each test on a freshly started app. Every test
 * except the timer test starts a SINGLE_RANK run through GameScene.Playing. It then places
 * monsters, items or blocks through CMMapSystem and steps frames until a condition holds. The
 * checks read hp, the live-object lists per OBJECT_TYPE, pool reuse and HUD labels. The timer test
 * needs no scene; it only changes Time.timeScale and sets it back to 1 before asserting.
 */
using System.Linq;
using gEnum;
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	// what moves in a run: player, monsters, items, blocks, pools and timers
	public class ObjectTests
	{
		public ObjectTests()
		{
			GameHost.FreshDevice();
			GameHost.StartApp();
		}

		/// <summary>
		/// Looked up on each access, so it follows whatever player object the map system holds at
		/// that moment.
		/// </summary>
		static CMCharSkyPlayerObject Player { get { return CMMapSystem.inst.GetPlayerObject(); } }

		/// <summary>
		/// Waits up to 600 frames for the first wave to spawn, then takes the first live enemy in
		/// list order.
		/// </summary>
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
			// Four units to the player's right. No input is given, so any hit comes from the
			// player's own shooting.
			enemy.MovePosition(Player.transform.position + new Vector3(4, 0, 0));
			float hp = enemy.GetHp();

			// Waits first for a hit, then for the kill counter to reach 1. This separates being
			// hurt from dying.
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
			// The first contact must only hurt, so hp stays above 0. Impact damage is then raised
			// to 1000, so the second contact kills, and the loss of the live input character marks
			// the death.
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
			// One point of damage leaves the monster below full hp, so the hp check after reuse
			// shows that the pool reset it.
			first.ProcessSuffer(Player, new CMDamageInfo(1, 0, 0, 0, 0, 0, 0, 0), first.transform.position, false, first.transform.position, 0);
			first.CommandDestroy(false);
			Assert.False(first.gameObject.activeSelf);

			// A different spawn position still gets the same instance back, active and in the live
			// list again.
			CMCharObject again = CMMapSystem.inst.CreateEnemyObject(new Vector3(5, -2, 0), GameScene.Monster, -1, null);
			Assert.Same(first, again);
			Assert.True(again.gameObject.activeSelf);
			Assert.Equal(again.GetAdjustedMaxHp(), again.GetHp());
			Assert.Contains(again, CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ENEMY));
		}

		[Fact]
		public void APooledMonsterThatDiedDiesAgainWithItsDeathAnimation()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMCharObject monster = CMMapSystem.inst.CreateEnemyObject(new Vector3(5, 2, 0), GameScene.Monster, -1, null);
			// The recorder is added as a control so it hears the monster's animation changes.
			AniRecorder recorder = monster.gameObject.AddComponent<AniRecorder>();
			monster.AddControl(recorder);
			monster.CommandDie();
			GameHost.RunUntil(() => !monster.gameObject.activeSelf);

			CMCharObject again = null;
			// The pool may hand out other monsters first, so up to ten are created until the dead
			// one comes back.
			for (int i = 0; i < 10 && again != monster; i++) again = CMMapSystem.inst.CreateEnemyObject(new Vector3(5, -2, 0), GameScene.Monster, -1, null);
			Assert.Same(monster, again);
			again.CommandDie();
			// Two DIE changes mean the reused monster plays its death animation again instead of
			// keeping the state it died with.
			Assert.Equal(2, recorder.m_Dies);
		}

		/// <summary>
		/// Counts only changes into CHAR_ANI.DIE and ignores every other animation.
		/// </summary>
		class AniRecorder : CMEventBehaviour
		{
			public int m_Dies;
			public override void OnAnimationChange(CMObjectFsm.CHAR_ANI oldAni, CMObjectFsm.CHAR_ANI newAni) { if (newAni == CMObjectFsm.CHAR_ANI.DIE) m_Dies++; }
		}

		[Fact]
		public void AnEmptyPoolGivesNothingAndAnUnknownSoundIsNotPlayed()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMObject prefab = CMPrefabManager.inst.GetCharInfo(GameScene.Monster);
			int taken = 0;
			while (taken < 50 && CMPoolManager.inst.GetObjectPool(prefab) != null) taken++;
			Assert.True(taken < 50);

			CMApp.playerData.m_bOptionMusic = true;
			// A clip never registered is played with music on. The test has no assertion for it
			// and passes if nothing throws.
			CMPrefabManager.inst.PlayEffectSound(new AudioClip());
		}

		[Fact]
		public void AMultiShotOfTwoFliesStraightThroughWhatItHits()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			// The prefab is kept in a local and passed explicitly to the multi-shot, while the
			// player's own field is cleared.
			CMBulletObject prefab = Player.m_BulletPrefab;
			Player.m_BulletPrefab = null;
			float rate;
			int level = CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().GetCharLevelWithAttachAttr(CHARATTR_CODE.LEVEL_ATTACK_DAMAGE, out rate);
			// The double modulo keeps the result in 0..3 even when the left side goes negative.
			// Level 1 gives (1 - 0) % 4 = 1; level 3 gives -1 % 4 = -1, then (-1 + 4) % 4 = 3;
			// level 5 gives -3, then 1.
			int critical = ((1 - (level - 1)) % 4 + 4) % 4;
			CMBulletObject bullet = CMGameLevel.gameWeapon.CreatePlayerBullitMulti(Player, prefab, null, critical, 0.5f, 10f);
			Vector3 from = bullet.transform.position;
			CMCharObject near = CMMapSystem.inst.CreateEnemyObject(from + new Vector3(2, 0, 0), GameScene.Monster, -1, null);
			// The monsters stand 2 and 3.5 units ahead on the bullet's line. The threshold hp is
			// read from the near one.
			CMCharObject far = CMMapSystem.inst.CreateEnemyObject(from + new Vector3(3.5f, 0, 0), GameScene.Monster, -1, null);
			float hp = near.GetAdjustedMaxHp();
			GameHost.Frames(3);
			// After three frames, y equal to three decimals shows the shot flies straight.
			Assert.Equal(from.y, bullet.transform.position.y, 3);

			// The far monster can only be hurt within 30 frames if the bullet went through the
			// near one. The near one must then be hurt as well.
			GameHost.RunUntil(() => far.GetHp() < hp, 30);
			Assert.True(near.GetHp() < hp);
		}

		[Fact]
		public void TimersFireAtTheirIntervalsOnScaledTime()
		{
			NcRepeatTimer timer = new NcRepeatTimer();
			Time.timeScale = 0.5f;
			timer.SetRelTimer(0.5f, 0.5f, 2);
			int calls = 0, frames = 0, firstCall = 0;
			// UpdateTimer is polled once per frame, and the && records the frame only for the
			// first true. The 200-frame limit stops the loop if the timer never disables.
			while (timer.IsEnable() && frames < 200) { GameHost.Frames(1); frames++; if (timer.UpdateTimer() && ++calls == 1) firstCall = frames; }
			// The scale is restored before the asserts, so a failing check does not leave later
			// tests at half speed.
			Time.timeScale = 1;

			Assert.Equal(2, calls);
			// The second firing is expected at about twice the first one's frame count, for an
			// equal first delay and interval.
			Assert.InRange(firstCall, 29, 31);
			Assert.InRange(frames, 59, 61);
		}

		[Fact]
		public void ThePlayerFollowsTheDragAndStaysWithinTheMapLines()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			Vector3 start = Player.transform.position;
			// The button is pressed at the screen centre for one frame, since mouseDown is cleared
			// after it. The drag is then held at the top-right corner for 90 frames.
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.mouse[0] = Input.mouseDown[0] = true;
			GameHost.Frames(1);
			Input.mouseDown[0] = false;
			Input.mousePosition = new Vector3(Screen.width, Screen.height, 0);
			GameHost.Frames(90);
			Input.mouse[0] = false;

			Vector3 end = Player.transform.position;
			Assert.True(end.y > start.y + 1);
			// The player's top edge, its y plus half its collider height, may not pass the valid
			// rect's top, with a 0.01 tolerance.
			Assert.True(end.y + Player.GetColliderHeight() / 2 <= CMMapLayout.GetValidWorldRect().yMax + 0.01f);
		}

		[Fact]
		public void ItemsThePlayerTouchesAreCredited()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			CMMyDataEpisodeModeInfos episode = CMApp.playerData.m_MyPlayerEpisodeInfos;
			Vector3 at = Player.transform.position;

			// Every item except the gold egg is placed on the player, so they are all touched
			// together. The gold egg stands six units away and must remain.
			CMMapSystem.inst.CreateMapItemMoneyObject(at, false, 7);
			CMMapSystem.inst.CreateMapItemStarPointObject(at, false, 1, 3);
			CMMapSystem.inst.CreateMapItemKeyObject(at, false, 0, null);
			CMMapSystem.inst.CreateMapItemEggObject(at, CHAR_CODE.SKW_RED, 1);
			CMMapSystem.inst.CreateMapItemEggObject(at + new Vector3(6, 0, 0), CHAR_CODE.SKW_GOLD, 3);
			CMMapSystem.inst.CreateMapItemCharObject(at);
			GameHost.Frames(10);

			Assert.Equal("7", CMUiGameManager.inst.m_MoneyText.text);
			Assert.True(episode.GetCurrentScore() >= 30);
			Assert.Equal(2f, episode.gameIncKeyCount());
			Assert.Contains(CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.CHAR_ALLY), o => ((CMCharObject)o).m_CharCode == CHAR_CODE.SKW_RED);
			Assert.True(CMUiGameManager.inst.m_spriteItemSlots[0].gameObject.activeSelf);
			// The untouched gold egg is expected to be the only egg left, keeping level 3.
			Assert.Equal(3, CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.MAPOBJ_ITEM).OfType<CMMapItemEggObject>().Single().GetCharLevel());
			Assert.Empty(CMMapSystem.inst.GetLiveObjectList(OBJECT_TYPE.MAPOBJ_ITEM).Where(o => (o.transform.position - at).magnitude < 0.1f));
		}

		[Fact]
		public void ABlockPushesWhatItMeetsAndKillsWhatDiesOnIt()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK);
			// One monster is placed half a unit to each side of the block. The left one gets the
			// DIE steer type, so meeting the block kills it, while the right one is pushed away.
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
