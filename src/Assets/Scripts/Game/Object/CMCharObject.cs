using UnityEngine;

// a character of a run: it has a code, a group of the monster event it came from, and dies
public class CMCharObject : CMObject
{
	public gEnum.CHAR_CODE m_CharCode;
	public bool m_bStageMon;
	public bool m_bComboChar;
	public float m_fMoveSpeed = 1.0f;

	/// <summary>
	/// -1 means no group; only a group index of 0 or more is removed from the live group on death.
	/// </summary>
	protected int m_nCharGroupIndex = -1;
	protected CMMapMonEvent m_MonEvent;

	public void InitCharObject(Vector3 pos, float fDirect, gEnum.OBJECT_TYPE objType, gEnum.CHAR_TYPE charType, CMObjectFsm.MOVE_TYPE moveType, int nCharGroupIndex, CMMapMonEvent monEvent)
	{
		InitObject(pos, objType, charType, moveType);
		m_nCharGroupIndex = nCharGroupIndex;
		m_MonEvent = monEvent;
		// A pooled character is reused, so the stage flag is cleared on every init.
		m_bStageMon = false;
	}

	public CMObjectFsm.OBJECT_STATE GetObjectState()
	{
		return objectFsm == null ? CMObjectFsm.OBJECT_STATE.NONE : objectFsm.GetObjectState();
	}

	public bool IsMoveFly()
	{
		return objectFsm != null && objectFsm.GetMoveType() == CMObjectFsm.MOVE_TYPE.FLY;
	}

	public void CommandAppear()
	{
		objectFsm.ChangeObjectState(CMObjectFsm.OBJECT_STATE.APPEAR);
	}

	public void CommandDie()
	{
		// Hp goes to 0 before the state changes; CommandDying does nothing once the character is
		// DYING or later.
		m_fHp = 0;
		CommandDying();
	}

	public void CommandFalling()
	{
		CommandDie();
	}

	// a monster that meets buff wings bounces off and dies
	public void ProcessBounceDie(CMCharSkyBufWingsObject wings)
	{
		// The wings are told of the kill first, with the monster's remaining hp as the damage.
		if (wings != null) wings.OnTargetDied(this, m_fHp);
		CommandDie();
	}

	// an enemy that dies is counted, drops its points and coins and counts for the quest
	internal protected override void OnStateChangeDying()
	{
		// Only enemies are counted and drop points and coins, and only while the map system
		// exists.
		if (GetObjectType() == gEnum.OBJECT_TYPE.CHAR_ENEMY && CMMapSystem.inst != null)
		{
			bool bBoss = this is CMCharSkyBossObject;
			if (bBoss) CMMapSystem.inst.AddKilledBossCount(m_CharCode);
			else CMMapSystem.inst.AddKilledMonCount();

			if (m_nCharGroupIndex >= 0) CMMapSystem.inst.DeleteCharLiveGroupElement(m_nCharGroupIndex);
			CMMapSystem.inst.CreateMapItemStarPointObject(transform.position, true, 0, CMGameLevel.inst.GetObjectDiePoint(this), false, null);
			CMMapSystem.inst.CreateMapItemMoneyObject(transform.position, true, CMGameLevel.inst.GetObjectDieMoney(this), null);
			CMGameLevel.inst.AddPlayerQuestScore(bBoss ? gEnum.QUEST_MODE.QUEST_BOSS : gEnum.QUEST_MODE.QUEST_MONSTER, 1, this);
		}
		// The base removes the object from the live list, after the counts and drops have used its
		// position.
		base.OnStateChangeDying();
	}
}

public class CMCharSkyObject : CMCharObject
{
	// flies with the map, right to left, and leaves at the left
	internal protected override void OnStateUpdateLive(float fElapsedTime)
	{
		base.OnStateUpdateLive(fElapsedTime);
		// Only enemies move with the map here; the player and wings do not drift left.
		if (GetObjectType() != gEnum.OBJECT_TYPE.CHAR_ENEMY) return;
		transform.position += Vector3.left * (fElapsedTime * m_fMoveSpeed * m_AddAttr.m_fObjMoveSpeedRate);
		// true: only leaving at the left end removes the monster.
		if (CheckMapOut(true)) CommandDestroy(false);
	}
}

// a monster of the sky
public class CMCharSkyMonObject : CMCharSkyObject
{
}

// a boss of the sky
public class CMCharSkyBossObject : CMCharSkyObject
{
}
