/*
 * The player's live frame runs in a fixed order: count down the boost distance, read brake input,
 * sync match position, pick up an item, take contact damage from enemies, then fire. MP is spent
 * by the brake and the skill and refilled by kills. It is reset to its maximum when the object is
 * initialized and when a level or item raises the maximum. m_bBoosting and m_bAccelator record
 * which speed-up was started on the game manager, so its start and stop calls pair up. Wings are
 * created through the map system, kept in a list and killed when the player dies.
 */
using System.Collections.Generic;
using UnityEngine;

// the player's character in the sky: steered by the input, it shoots, picks up the map items and carries its wings
public class CMCharSkyPlayerObject : CMCharSkyObject
{
	public bool m_bAutoSteer;
	public CMBulletObject m_BulletPrefab;
	public float m_fBulletSpeed = 12.0f;
	public float m_fMaxMp = 10.0f;
	public float m_fSkillRadius = 6.0f;
	public float m_fBreakTime = 2.0f;

	/// <summary>
	/// stays between 0 and m_fMaxMp: spending happens only when enough MP remains, and kill rewards
	/// are capped at the maximum.
	/// </summary>
	protected float m_fMp;
	/// <summary>
	/// counted down in seconds scaled by the move time scale. While it is positive, IsDashState is
	/// true and the player cannot be hurt.
	/// </summary>
	protected float m_fBoostRemainDist;
	protected bool m_bFlyOut;
	protected bool m_bBoosting;
	protected bool m_bAccelator;
	protected gEnum.WAND_CODE m_WandCode;
	protected CMDataCharDropItemInfo m_PowerUpItem;
	protected CMMatchPlayerInfo m_MatchPlayerInfo;
	protected bool m_bMatchDisconnected;
	protected bool m_bUpdownState;
	/// <summary>
	/// -1 means the bottom wall, 1 the top wall and 0 neither, as set by the OnWallArrive handlers.
	/// </summary>
	protected int m_nWallArrive;
	protected List<CMCharSkyWingsObject> m_WingsChars = new List<CMCharSkyWingsObject>();

	protected override void OnInitControl()
	{
		base.OnInitControl();
		m_fMp = m_fMaxMp;
		m_fBoostRemainDist = 0;
		m_bBoosting = false;
		m_bFlyOut = false;
		m_PowerUpItem = null;
		m_WingsChars.Clear();
	}

	public float GetMp() { return m_fMp; }
	/// <summary>
	/// an adjusted maximum of zero or less gives 0 instead of dividing by it.
	/// </summary>
	public float GetHpRatio() { return GetAdjustedMaxHp() <= 0 ? 0 : m_fHp / GetAdjustedMaxHp(); }
	/// <summary>
	/// the index counts from the CharBlue code, so a character whose code equals CharBlue gets 0.
	/// </summary>
	public int GetPlayerCharCodeIndex() { return (int)m_CharCode - CMGameConstant.CharacterCode.CharBlue; }
	public Vector3 GetColliderCenterFront() { return GetCenterPos() + new Vector3(GetColliderWidth() / 2, 0, 0); }
	public bool IsDashState() { return 0 < m_fBoostRemainDist || m_bFlyOut; }
	public override bool IsUnsufferState() { return IsDashState() || base.IsUnsufferState(); }

	// the level rates of the character's hp and mp
	public void SetEnergyLevelRate(float fHpRate, float fMpRate)
	{
		m_AddAttr.m_fObjHpRate = fHpRate;
		// hp is refilled to the new adjusted maximum. For example, a max hp of 10 with a rate of
		// 1.5 gives 15.
		m_fHp = GetAdjustedMaxHp();
		// multiplies the current maximum, so repeated calls compound. For example, 10 times 1.2
		// gives 12, and a second call gives 14.4.
		m_fMaxMp *= fMpRate;
		m_fMp = m_fMaxMp;
	}

	public void SetWandTexture(gEnum.WAND_CODE wandCode) { m_WandCode = wandCode; }

	// wings fly along with the player
	public void AddWingsChar(CMDataWingsNode wingsInfo, Vector3 position)
	{
		CMCharSkyWingsObject wings = CMMapSystem.inst.CreateWingsObject(wingsInfo, wingsInfo.m_nLevel, position, 1.0f, wingsInfo.m_Code, gEnum.CHAR_TYPE.SUMMON);
		wings.SetOwner(this);
		m_WingsChars.Add(wings);
	}

	//------------------------------------------------------------------ commands
	// the map runs by fast for a distance (the booster item, or the bonus wave's accelerator), the player can not be hurt meanwhile
	public void CommandItemBoosterDist(float fDist)
	{
		StartBooster(fDist, false);
	}

	public void CommandItemBoosterAccel(float fDist)
	{
		StartBooster(fDist, true);
	}

	protected void StartBooster(float fDist, bool bAccelator)
	{
		// the manager is told to start only when no boost is running or the kind changes. A repeat
		// of the same kind only extends the distance.
		if (!m_bBoosting || m_bAccelator != bAccelator)
		{
			m_bBoosting = true;
			m_bAccelator = bAccelator;
			if (bAccelator) CMGameManager.inst.SetAccelatorStart();
			else CMGameManager.inst.SetBoosterStart();
		}
		// the larger distance wins and distances are never summed. For example, with 5 left, a new
		// 3 keeps 5.
		m_fBoostRemainDist = Mathf.Max(m_fBoostRemainDist, fDist);
	}

	public void CommandBoosterEnding()
	{
		// this guard makes sure the stop call is sent once for each start.
		if (!m_bBoosting) return;
		m_bBoosting = false;
		m_fBoostRemainDist = 0;
		if (m_bAccelator) CMGameManager.inst.SetAccelatorStop();
		else CMGameManager.inst.SetBoosterStop();
	}

	// the brake button slows the run for a while, for its MP
	protected void CommandBreak()
	{
		float fUseMp = CMGameData.inst.m_PlayerCharList.m_fMpUseBreak;
		if (m_fMp < fUseMp) return;
		m_fMp -= fUseMp;
		CMGameManager.inst.SetBreakStart();
		// a new press cancels the pending ending, so the slowdown lasts m_fBreakTime from the last
		// press. Invoke finds the method by its name string, so renaming CommandBreakEnding would
		// break the call.
		CancelInvoke("CommandBreakEnding");
		Invoke("CommandBreakEnding", m_fBreakTime);
	}

	protected void CommandBreakEnding()
	{
		CMGameManager.inst.SetBreakStop();
	}

	public void CommandItemWarpDist(CMDataCharShopItemInfo itemInfo) { CommandItemBoosterDist(itemInfo.m_fValue); }

	public void CommandItemUpHp(CMDataCharShopItemInfo itemInfo)
	{
		// the rate is multiplied and hp is refilled to the new maximum.
		m_AddAttr.m_fObjHpRate *= itemInfo.m_fValue;
		m_fHp = GetAdjustedMaxHp();
	}

	public void CommandItemUpMp(CMDataCharShopItemInfo itemInfo)
	{
		m_fMaxMp *= itemInfo.m_fValue;
		m_fMp = m_fMaxMp;
	}

	// leaves the screen to the right at the end of a run
	public void CommandFlyOut(float fDist)
	{
		m_bFlyOut = true;
		// fly-out reuses the boost distance. The frame update moves the player right by one unit
		// per scaled second until the distance runs out, and never calls CommandBoosterEnding
		// while flying out.
		m_fBoostRemainDist = fDist;
	}

	// the character's skill hurts the enemies around, for its MP
	public void CommandSkill(bool bTouch, Vector2 touchPos)
	{
		float fUseMp = CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().GetSkillMp(true);
		// nothing is spent when MP is short or the object is not initialized.
		if (m_fMp < fUseMp || !IsInitObject()) return;
		m_fMp -= fUseMp;
		CMMapSystem.inst.SendRangeDamage(this, gEnum.OBJECT_TYPE.CHAR_ENEMY, GetCenterPos(), m_fSkillRadius);
	}

	public void OnVerticalTurn(bool bUpdownState) { m_bUpdownState = bUpdownState; }
	public void OnWallArriveStart(bool bBottom) { m_nWallArrive = bBottom ? -1 : 1; }
	public void OnWallArriveUpdate(bool bBottom) { m_nWallArrive = bBottom ? -1 : 1; }
	public void OnWallArriveEnd(bool bBottom) { m_nWallArrive = 0; }

	//------------------------------------------------------------------ match
	public void SetMatchPlayerInfo(CMMatchPlayerInfo matchPlayerInfo) { m_MatchPlayerInfo = matchPlayerInfo; }
	public void SetMatchPlayerChar() { m_bMatchDisconnected = false; }
	public void SetMatchDisconnected() { m_bMatchDisconnected = true; CommandDie(); }

	//------------------------------------------------------------------ a frame of the run
	internal protected override void OnStateUpdateLive(float fElapsedTime)
	{
		base.OnStateUpdateLive(fElapsedTime);

		if (0 < m_fBoostRemainDist)
		{
			// for example, a time scale of 2 and a frame of 0.016 s take 0.032 off the remaining
			// distance.
			m_fBoostRemainDist -= fElapsedTime * CMGameMain.inst.m_fMoveTimeScale;
			if (m_bFlyOut) transform.position += Vector3.right * (fElapsedTime * CMGameMain.inst.m_fMoveTimeScale);
			else if (m_fBoostRemainDist <= 0) CommandBoosterEnding();
		}

		// only the controlled character reads brake input.
		if (IsControlObject() && CMInputManager.inst.IsInputBreak()) CommandBreak();

		// a match: my place goes to the session, the others' come from it
		if (m_MatchPlayerInfo != null)
		{
			// adding the run's elapsed distance turns the screen x into a position along the run
			// for the session. Other players are placed from their screen position in the session.
			if (m_MatchPlayerInfo.IsMyInfo()) m_MatchPlayerInfo.SyncPlayerGameInfo(new Vector2(transform.position.x + CMGameSystem.inst.GetGameElapsedDistance(), transform.position.y), m_fHp, m_fMp);
			else transform.position = m_MatchPlayerInfo.GetPlayerScreenPos();
		}

		// picks up the items it touches
		CMObject itemObj = CMMapSystem.inst.PickupItemObject(this);
		// PickupItemObject returns one object, so at most one item is taken per frame, and it must
		// be a map item for the cast.
		if (itemObj != null) PickupItem((CMMapItemObject)itemObj);

		// enemies it runs into hurt it
		if (!IsUnsufferState() && m_Collider != null)
		{
			CMObject enemy = CMMapSystem.inst.FindBoundsIntersectObject(gEnum.OBJECT_TYPE.CHAR_ENEMY, true, false, false, transform.position, m_Collider.bounds);
			if (enemy != null) ProcessSuffer(enemy, enemy.GetDamageInfo(), transform.position, false, enemy.transform.position, 0);
		}

		// shoots
		if (m_BulletPrefab != null && !m_bFlyOut && objectFsm.IsCanAttack() && CMGameSystem.inst.IsAttackStageState() && CMStageManager.inst.IsAttackMode())
		{
			objectFsm.Attack();
			CMGameLevel.gameWeapon.CreatePlayerBullitSingle(this, m_BulletPrefab, false, m_PowerUpItem, 0, m_fBulletSpeed);
		}
	}

	protected void PickupItem(CMMapItemObject itemObj)
	{
		// OnItemPickup runs before the per-code handling, and CommandPicked runs after it.
		OnItemPickup(itemObj);
		switch (itemObj.m_ItemCode)
		{
			case gEnum.MAPITEM_CODE.MONEY:
				CMGameLevel.inst.AddPlayerCoin(((CMMapItemMoneyObject)itemObj).GetMoney(), itemObj);
				break;
			case gEnum.MAPITEM_CODE.POINT:
				CMMapItemPointObject pointObj = (CMMapItemPointObject)itemObj;
				CMGameLevel.inst.AddPlayerScore(pointObj.GetCalPoint(), pointObj.GetOriPoint(), itemObj);
				CMGameLevel.inst.AddPlayerQuestScore(gEnum.QUEST_MODE.QUEST_STAR, 1, itemObj);
				break;
			case gEnum.MAPITEM_CODE.KEY:
				IncKeyCount();
				break;
			case gEnum.MAPITEM_CODE.EGG:
				CMMapItemEggObject eggObj = (CMMapItemEggObject)itemObj;
				// an egg becomes attack wings of class C at the egg's level, created at the
				// player's position.
				CMDataWingsNode wingsInfo = new CMDataWingsNode();
				wingsInfo.SetWingsInfo(gEnum.WINGS_TYPE.ATTACK, eggObj.GetEggCharCode(), gEnum.WINGS_CLASS.C, eggObj.GetCharLevel(), CMApp.playerData.m_MyPlayerAttrInfos);
				AddWingsChar(wingsInfo, transform.position);
				break;
			case gEnum.MAPITEM_CODE.CHARITEM:
				// a new power-up replaces the previous one, and the slot is shown only when it is
				// not null.
				m_PowerUpItem = ((CMMapItemCharObject)itemObj).GetCharItemInfo();
				if (m_PowerUpItem != null) CMUiGameManager.inst.SetItemSlot(m_PowerUpItem, true);
				break;
		}
		itemObj.CommandPicked();
	}

	protected void IncKeyCount()
	{
		// keys are counted only in these four modes.
		switch (CMApp.inst.GetCurrentGameMode())
		{
			case gEnum.GAME_MODE.SINGLE_RANK: CMApp.playerData.m_MyPlayerEpisodeInfos.gameIncKeyCount(); break;
			case gEnum.GAME_MODE.SINGLE_QUEST: CMApp.playerData.m_MyPlayerQuestInfos.gameIncKeyCount(); break;
			case gEnum.GAME_MODE.SINGLE_STAGE: CMApp.playerData.m_MyPlayerStageInfos.gameIncKeyCount(); break;
			case gEnum.GAME_MODE.MULIT_MATCH: CMApp.playerData.m_MyPlayerMatchInfos.gameIncKeyCount(); break;
		}
	}

	// a killed enemy gives MP
	public override void OnTargetDied(CMObject targetChar, float fTargetDamage)
	{
		base.OnTargetDied(targetChar, fTargetDamage);
		m_fMp = Mathf.Min(m_fMaxMp, m_fMp + CMGameLevel.m_fMpValueWhenKilledMon);
	}

	internal protected override void OnStateChangeDying()
	{
		base.OnStateChangeDying();
		// the base runs first, so kill counting and leaving the live list happen before the wings
		// die. The Unity null check skips wings already destroyed.
		foreach (CMCharSkyWingsObject wings in m_WingsChars) if (wings) wings.CommandDie();
		m_WingsChars.Clear();
	}
}
