/*
 * The base object holds type, hp, rate attributes and collider-based geometry, and drives its
 * lifecycle through the state machine. InitObject sets the fields, then reinitializes the state
 * machine, which enters READY and calls back. Damage runs through ProcessSuffer, which subtracts
 * hp, notifies the attacker and calls CommandDying. That enters DYING, which leaves the map's live
 * list, and after the dying time DIED calls CommandDestroy, which returns the object to its pool
 * or destroys it. m_bInitObject gates Update, damage and destroy, so a returned object stays inert
 * until InitObject runs again. m_bLiveListed makes the live-list removal happen once.
 */
using System.Collections.Generic;
using UnityEngine;

// what every object of a run is: player, monsters, wings, bullets, buffs and map objects
public class CMObject : CMEventBehaviour
{
	// what a map block does with this object when they meet
	public enum STEER_TYPE { STEER, PASS, DIE }

	public Collider m_Collider;
	public STEER_TYPE m_MapBlockSteerType = STEER_TYPE.STEER;
	public int m_nMaxPoolCount = 10;
	public float m_fMaxHp = 10.0f;
	public CMDamageInfo m_DamageInfo = new CMDamageInfo();
	public GameObject m_ObjectInstance;

	public bool m_bDesignObject;
	public bool m_bInitFixedMapObject;
	public bool m_bEffectEnd = true;
	public bool m_bEableSubEffectEnd;
	public bool m_bSubEffectEnd;
	public NcAttachPrefab m_EffectEndAttach;
	public NcAttachPrefab m_EffectSubEndAttach;
	public NcAttachPrefab m_EffectTrailAttach;
	public NcParticleEmit m_EffectEndEmit;

	protected gEnum.OBJECT_TYPE m_ObjectType;
	protected gEnum.CHAR_TYPE m_CharType;
	protected CMObjectAttr m_AddAttr = new CMObjectAttr();
	protected float m_fHp;
	protected CHAR_DIR m_Direct = CHAR_DIR.FORWARD;
	protected bool m_bInitObject;
	protected bool m_bLiveListed;
	/// <summary>
	/// -1 means the object has no pool, so destroying it destroys the GameObject.
	/// </summary>
	protected int m_nPoolPrefabIndex = -1;
	protected List<NcCurveAnimation> m_ParentAnimations = new List<NcCurveAnimation>();

	public void InitObject(Vector3 startPos, gEnum.OBJECT_TYPE objType, gEnum.CHAR_TYPE charType, CMObjectFsm.MOVE_TYPE moveType)
	{
		transform.position = startPos;
		m_ObjectType = objType;
		m_CharType = charType;
		// new rates are made before hp is set, so a pooled object does not keep rates from its
		// last use and starts with hp at its base maximum.
		m_AddAttr = new CMObjectAttr();
		m_fHp = GetAdjustedMaxHp();
		m_bInitObject = true;
		m_bLiveListed = true;

		CMObjectFsm fsm = objectFsm;
		InitControls(objType, charType, moveType);
		// InitFsm puts the state machine into READY. Callers then often switch state at once, as
		// bullets do to LIVE and wings to FOLLOW.
		if (fsm != null) fsm.InitFsm(objType, charType, moveType);
	}

	public virtual void InitAddAttr(float fAiRate, float fScaleRate, float fHpRate, float fDamageRate, float fBullitSpeedRate, float fMoveSpeedRate)
	{
		m_AddAttr.m_fObjAiRate = fAiRate;
		m_AddAttr.m_fObjScaleRate = fScaleRate;
		m_AddAttr.m_fObjHpRate = fHpRate;
		m_AddAttr.m_fObjDamageRate = fDamageRate;
		m_AddAttr.m_fObjBullitSpeedRate = fBullitSpeedRate;
		m_AddAttr.m_fObjMoveSpeedRate = fMoveSpeedRate;
		// multiplies the current scale, so calling this twice with 2 gives four times the size.
		transform.localScale = transform.localScale * fScaleRate;
		m_fHp = GetAdjustedMaxHp();
		OnInitAddAttr(fAiRate, fScaleRate, fHpRate, fDamageRate, fBullitSpeedRate, fMoveSpeedRate);
	}

	public virtual gEnum.OBJECT_TYPE GetObjectType() { return m_ObjectType; }
	public bool IsInitObject() { return m_bInitObject; }
	public bool IsDesignObject() { return m_bDesignObject; }
	public bool IsControlObject() { return m_CharType == gEnum.CHAR_TYPE.CONTROL; }
	public GameObject GetObjectInstance() { return m_ObjectInstance != null ? m_ObjectInstance : gameObject; }
	public int GetPoolPrefabIndex() { return m_nPoolPrefabIndex; }
	public void SetPoolPrefabIndex(int nPrefabIndex) { m_nPoolPrefabIndex = nPrefabIndex; }
	public float GetAdjustedMaxHp() { return m_fMaxHp * m_AddAttr.m_fObjHpRate; }
	public float GetHp() { return m_fHp; }

	/// <summary>
	/// returns a copy so scaling never changes m_DamageInfo. Only impact and range damage are
	/// scaled: for example, an impact of 1 with a rate of 2 gives 2.
	/// </summary>
	public CMDamageInfo GetDamageInfo()
	{
		CMDamageInfo info = new CMDamageInfo();
		info.SetDamage(m_DamageInfo);
		info.m_fImpactDamage *= m_AddAttr.m_fObjDamageRate;
		info.m_fRangeDamage *= m_AddAttr.m_fObjDamageRate;
		return info;
	}

	public Vector3 GetCenterPos() { return m_Collider != null ? m_Collider.bounds.center : transform.position; }
	/// <summary>
	/// without a collider, the width falls back to the world scale on x.
	/// </summary>
	public float GetColliderWidth() { return m_Collider != null ? m_Collider.bounds.extents.x * 2 : transform.lossyScale.x; }
	public float GetColliderHeight() { return m_Collider != null ? m_Collider.bounds.extents.y * 2 : transform.lossyScale.y; }
	public Vector3 GetColliderCenterTop() { return GetCenterPos() + new Vector3(0, GetColliderHeight() / 2, 0); }

	public virtual bool IsUnsufferState()
	{
		// only LIVE takes damage. An object without a state machine is never hurt.
		return objectFsm == null || objectFsm.GetObjectState() != CMObjectFsm.OBJECT_STATE.LIVE;
	}

	public void SetDirect(CHAR_DIR direct, bool bTurnColli)
	{
		m_Direct = direct;
		// forward passes 1 and any other direction passes -1.
		OnTurnDirect(direct == CHAR_DIR.FORWARD ? 1 : -1, bTurnColli);
	}

	public void MovePosition(Vector3 pos)
	{
		transform.position = pos;
	}

	// moves with the wave's curve animations it was built under
	public void AddParentAnimation(NcCurveAnimation curve)
	{
		if (!m_ParentAnimations.Contains(curve)) m_ParentAnimations.Add(curve);
	}

	// left the screen behind (bLeftOnly) or anywhere
	public bool CheckMapOut(bool bLeftOnly)
	{
		Rect rect = CMMapLayout.GetScreenWorldRect();
		Vector3 pos = transform.position;
		// the margin is the object's own width, so it counts as out only when fully off screen.
		// For example, with xMin at -10 and a width of 1, it is out below x = -11.
		float fMargin = GetColliderWidth();
		if (pos.x < rect.xMin - fMargin) return true;
		// a left-only check lets objects above, below or right of the screen stay.
		return !bLeftOnly && (rect.xMax + fMargin < pos.x || pos.y < rect.yMin - fMargin || rect.yMax + fMargin < pos.y);
	}

	// damage from an attacker (null: the map); dies at no hp
	public virtual void ProcessSuffer(CMObject attackObj, CMDamageInfo damageInfo, Vector3 hitPos, bool bRangeDamage, Vector3 attackCenterPos, int nHitIndex)
	{
		if (!m_bInitObject || IsUnsufferState()) return;
		// range damage is added only for range hits. For example, an impact of 1 and a range of 2
		// give 3 on a range hit and 1 otherwise. Critical, push and stun values are not applied
		// here.
		float fDamage = damageInfo.m_fImpactDamage + (bRangeDamage ? damageInfo.m_fRangeDamage : 0);
		m_fHp -= fDamage;
		OnSuffer(true, attackCenterPos, bRangeDamage);
		if (attackObj != null) attackObj.OnTargetAttacked(this, fDamage);
		if (m_fHp <= 0)
		{
			m_fHp = 0;
			// hp is clamped to 0, and the attacker learns of the kill before the dying state
			// starts.
			if (attackObj != null) attackObj.OnTargetDied(this, fDamage);
			CommandDying();
		}
	}

	public void CommandDying()
	{
		// only states ordered before DYING move on to it, so dying, reviving or dead objects
		// ignore repeated kills.
		if (objectFsm != null && objectFsm.GetObjectState() < CMObjectFsm.OBJECT_STATE.DYING)
			objectFsm.ChangeObjectState(CMObjectFsm.OBJECT_STATE.DYING);
	}

	internal protected override void OnStateChangeDying()
	{
		base.OnStateChangeDying();
		// the object leaves the live list as dying begins, so it is no longer found as a target
		// while it animates.
		RemoveLiveObject();
	}

	internal protected override void OnStateChangeDied()
	{
		base.OnStateChangeDied();
		CommandDestroy();
	}

	protected virtual void CreateEndEffect()
	{
		if (m_bEffectEnd && m_EffectEndAttach != null && CMMapSystem.inst != null) CMMapSystem.inst.CreatePoolAttachEffect(m_EffectEndAttach);
	}

	protected void RemoveLiveObject()
	{
		// the flag makes removal happen once, so CommandRemove followed by CommandDestroy does not
		// delete the object twice.
		if (!m_bLiveListed) return;
		m_bLiveListed = false;
		if (CMMapSystem.inst != null) CMMapSystem.inst.DeleteLiveObject(this);
	}

	// leaves the run but stays on screen (a picked item flying to the combo bar)
	public void CommandRemove()
	{
		RemoveLiveObject();
	}

	public void CommandDestroy()
	{
		CommandDestroy(true);
	}

	// out of the run: back to its pool, reset, or destroyed
	public void CommandDestroy(bool bEndEffect)
	{
		// this guard keeps a second destroy call from repeating the end effect or returning the
		// object to the pool twice.
		if (!m_bInitObject) return;
		if (bEndEffect) CreateEndEffect();
		RemoveLiveObject();
		m_bInitObject = false;
		m_ParentAnimations.Clear();
		// pending Invoke calls, such as the player's brake ending, are cancelled so they do not
		// fire on a pooled object.
		CancelInvoke();
		if (0 <= m_nPoolPrefabIndex && CMPoolManager.inst != null) CMPoolManager.inst.ReturnObjectPool(this);
		else Destroy(gameObject);
	}

	protected virtual void Update()
	{
		if (!IsInitObject()) return;
		// uses the game timer's delta rather than Unity's frame time.
		OnUpdate(CMGameTimer.GetGameDeltaTime());
	}
}

// the rates a stage or monster event puts on an object (1 = as designed)
[System.Serializable]
public class CMObjectAttr
{
	public float m_fObjAiRate = 1.0f;
	public float m_fObjScaleRate = 1.0f;
	public float m_fObjHpRate = 1.0f;
	public float m_fObjDamageRate = 1.0f;
	public float m_fObjBullitSpeedRate = 1.0f;
	public float m_fObjMoveSpeedRate = 1.0f;
}

// how hard an object hits
[System.Serializable]
public class CMDamageInfo
{
	public float m_fImpactDamage = 1.0f;
	public float m_fRangeDamage;
	public float m_fRangeRadius;
	public float m_fCriticalRate;
	public float m_fCriticalDamage;
	public float m_fPushPower;
	public float m_fStunTime;
	public int m_nAttackLevel;

	/// <summary>
	/// the defaults are an impact of 1 and 0 for every other field.
	/// </summary>
	public CMDamageInfo()
	{
	}

	public CMDamageInfo(float fImpactDamage, float fRangeDamage, float fRangeRadius, float fCriticalRate, float fCriticalDamage, float fPushPower, float fStunTime, int nAttackLevel)
	{
		m_fImpactDamage = fImpactDamage;
		m_fRangeDamage = fRangeDamage;
		m_fRangeRadius = fRangeRadius;
		m_fCriticalRate = fCriticalRate;
		m_fCriticalDamage = fCriticalDamage;
		m_fPushPower = fPushPower;
		m_fStunTime = fStunTime;
		m_nAttackLevel = nAttackLevel;
	}

	public void SetDamage(CMDamageInfo src)
	{
		m_fImpactDamage = src.m_fImpactDamage;
		m_fRangeDamage = src.m_fRangeDamage;
		m_fRangeRadius = src.m_fRangeRadius;
		m_fCriticalRate = src.m_fCriticalRate;
		m_fCriticalDamage = src.m_fCriticalDamage;
		m_fPushPower = src.m_fPushPower;
		m_fStunTime = src.m_fStunTime;
		m_nAttackLevel = src.m_nAttackLevel;
	}
}
