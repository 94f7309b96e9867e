/*
 * Bullets and buffs are short-lived objects of a run. Bullet setup comes in two calls:
 * InitBulletObject puts the bullet straight into LIVE with its owner and a start direction, then
 * SetBulletLevel rotates that direction again and sets speed, scale, damage and a side offset.
 * Each live frame the bullet steps along its unit direction, is removed without an end effect once
 * off screen, and hurts the first enemy found within half its width, with its owner passed as the
 * attacker. A buff is pinned to its target and is removed when its time runs out or the target is
 * gone.
 */
using UnityEngine;

// a bullet: flies on from its owner and hurts the first enemy it meets, or each one it passes if it penetrates
public class CMBulletObject : CMObject
{
	public enum BULLET_ALIGN { NORMAL, LEFT, RIGHT }
	public enum BULLET_IMAGE { YELLOW, GOLD, RED, DARK }

	public BULLET_IMAGE m_BulletImage;
	public float m_fSpeed = 10.0f;

	protected CMObject m_Owner;
	protected Vector3 m_Direction = Vector3.right;
	protected int m_nLevelIndex;
	protected BULLET_ALIGN m_Align;
	protected bool m_bPenetrate;
	/// <summary>
	/// holds the enemy hit most recently, so a penetrating bullet that still overlaps the same
	/// first-found enemy does not hurt it again on every frame.
	/// </summary>
	protected CMObject m_LastTarget;

	public override gEnum.OBJECT_TYPE GetObjectType() { return gEnum.OBJECT_TYPE.BULLET_CHAR; }

	public void InitBulletObject(CMCharObject owner)
	{
		m_Owner = owner;
		m_Direction = Vector3.right;
		m_LastTarget = null;
		// InitObject resets the state machine to READY, and the next line moves it straight to
		// LIVE, so a bullet has no appear phase.
		InitObject(transform.position, gEnum.OBJECT_TYPE.BULLET_CHAR, gEnum.CHAR_TYPE.NONE, CMObjectFsm.MOVE_TYPE.FLY);
		objectFsm.ChangeObjectState(CMObjectFsm.OBJECT_STATE.LIVE);
	}

	public void InitBulletObject(CMCharSkyPlayerObject playerObj, float fDirX, float fDirY, float fDirAngle)
	{
		InitBulletObject(playerObj);
		// a zero vector keeps the default right direction. Otherwise the vector is normalized, so
		// (3, 4) becomes (0.6, 0.8).
		if (fDirX != 0 || fDirY != 0) m_Direction = new Vector3(fDirX, fDirY, 0).normalized;
		m_Direction = Rotate(m_Direction, fDirAngle);
	}

	static Vector3 Rotate(Vector3 dir, float fAngle)
	{
		float fRad = fAngle * Mathf.Deg2Rad;
		// rotates counterclockwise in the xy plane and drops z. For example, (1, 0) turned by 90
		// degrees gives about (0, 1).
		return new Vector3(dir.x * Mathf.Cos(fRad) - dir.y * Mathf.Sin(fRad), dir.x * Mathf.Sin(fRad) + dir.y * Mathf.Cos(fRad), 0);
	}

	// the bullet's frame for the owner's character and attack level, and how it hits
	public void SetBulletLevel(int nCharIndex, int nLevelIndex, float fDirAngle, float fScale, CMDamageInfo damageInfo, bool bPenetrate, BULLET_ALIGN align, float fAlignGap, float fSpeed)
	{
		m_nLevelIndex = nLevelIndex;
		m_DamageInfo = damageInfo;
		m_Align = align;
		m_bPenetrate = bPenetrate;
		// a speed of zero or less keeps the prefab's speed.
		if (0 < fSpeed) m_fSpeed = fSpeed;
		// this angle is added to any rotation already set by InitBulletObject, so this call must
		// come after it, and calling it again adds the angle again.
		m_Direction = Rotate(m_Direction, fDirAngle);
		transform.localScale = Vector3.one * fScale;
		// LEFT moves the bullet up by the gap, RIGHT moves it down, and NORMAL leaves it where it
		// is.
		if (align == BULLET_ALIGN.LEFT) transform.position += Vector3.up * fAlignGap;
		else if (align == BULLET_ALIGN.RIGHT) transform.position -= Vector3.up * fAlignGap;
	}

	internal protected override void OnStateUpdateLive(float fElapsedTime)
	{
		base.OnStateUpdateLive(fElapsedTime);
		transform.position += m_Direction * (m_fSpeed * fElapsedTime);
		if (CheckMapOut(false))
		{
			CommandDestroy(false);
			return;
		}
		int nFindCount;
		// only targets[0] is considered, within a radius of half the collider width around the
		// bullet's center.
		CMObject[] targets = CMMapSystem.inst.FindRangeObjects(gEnum.OBJECT_TYPE.CHAR_ENEMY, true, false, GetCenterPos(), GetColliderWidth() / 2, out nFindCount);
		if (0 < nFindCount && targets[0] != m_LastTarget)
		{
			CMObject target = targets[0];
			target.ProcessSuffer(m_Owner, m_DamageInfo, transform.position, false, transform.position, 0);
			m_LastTarget = target;
			// a bullet that does not penetrate is removed with its end effect after its first hit.
			if (!m_bPenetrate) CommandDestroy();
		}
	}
}

// the effect of buff wings on an object, for the wings' time
public class CMBuffObject : CMObject
{
	protected CMCharObject m_Owner;
	protected CMDataWingsNode m_BuffWingsInfo;
	protected CMObject m_TargetObj;
	protected float m_fRemainTime;

	public override gEnum.OBJECT_TYPE GetObjectType() { return gEnum.OBJECT_TYPE.BULLET_BUFF; }

	public void InitBuffObject(CMCharObject owner, CMDataWingsNode buffWingsInfo, CMObject targetObj)
	{
		m_Owner = owner;
		m_BuffWingsInfo = buffWingsInfo;
		m_TargetObj = targetObj;
		m_fRemainTime = buffWingsInfo.GetGameDataAttWingsInfo().m_fAttackFireTime;
		// the buff starts on its target when there is one, and otherwise where it already stands.
		InitObject(targetObj != null ? targetObj.transform.position : transform.position, gEnum.OBJECT_TYPE.BULLET_BUFF, gEnum.CHAR_TYPE.NONE, CMObjectFsm.MOVE_TYPE.FLY);
		objectFsm.ChangeObjectState(CMObjectFsm.OBJECT_STATE.LIVE);
	}

	internal protected override void OnStateUpdateLive(float fElapsedTime)
	{
		base.OnStateUpdateLive(fElapsedTime);
		if (m_TargetObj != null) transform.position = m_TargetObj.transform.position;
		m_fRemainTime -= fElapsedTime;
		if (m_fRemainTime <= 0 || m_TargetObj == null) CommandDestroy(false);
	}
}
