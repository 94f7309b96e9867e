/*
 * Wings are character objects set to FOLLOW right after init, and each FOLLOW frame eases them
 * toward their owner's position plus an offset. The owner is set by a separate SetOwner call, and
 * until then the wings stay where they are. Unlike the base, which allows damage only in LIVE,
 * wings can be hurt while following.
 */
using UnityEngine;

// wings that fly with the player (attack wings shoot, buff wings bounce monsters off)
public class CMCharSkyWingsObject : CMCharObject
{
	public Vector3 m_FollowOffset = new Vector3(-0.8f, 0.4f, 0);
	public float m_fFollowDamp = 4.0f;

	protected CMDataWingsNode m_WingsNode;
	protected CMCharSkyPlayerObject m_Owner;
	protected float m_fWingsLevelValue;

	public void InitWingsObject(CMDataWingsNode wingsNode, int nCharLevel, Vector3 pos, float fDirect, gEnum.OBJECT_TYPE objType, gEnum.CHAR_TYPE charType, CMObjectFsm.MOVE_TYPE moveType, int nCharGroupIndex, CMMapMonEvent monEvent)
	{
		InitCharObject(pos, fDirect, objType, charType, moveType, nCharGroupIndex, monEvent);
		m_WingsNode = wingsNode;
		// the level value comes from the character attribute table, or 1 when the table or entry
		// is missing.
		m_fWingsLevelValue = IntWingsLevel(nCharLevel);
		objectFsm.ChangeObjectState(CMObjectFsm.OBJECT_STATE.FOLLOW);
	}

	public void SetOwner(CMCharSkyPlayerObject owner) { m_Owner = owner; }

	// the value the wings' level gives (1 when the data is not there)
	protected virtual float IntWingsLevel(int nWingsLevel)
	{
		if (CMGameData.inst == null || CMGameData.inst.m_CharAttrList == null || CMGameData.inst.m_CharAttrList.GetCharAttrInfo(gEnum.CHARATTR_CODE.LEVEL_WINGZ) == null) return 1.0f;
		return CMGameData.inst.m_CharAttrList.GetAttrLevelToValue(gEnum.CHARATTR_CODE.LEVEL_WINGZ, nWingsLevel);
	}

	protected gEnum.OBJECT_TYPE GetEnemyObjectType() { return gEnum.OBJECT_TYPE.CHAR_ENEMY; }

	public override bool IsUnsufferState()
	{
		return (objectFsm != null && objectFsm.GetObjectState() == CMObjectFsm.OBJECT_STATE.FOLLOW) ? false : base.IsUnsufferState();
	}

	internal protected override void OnStateUpdateFollow(float fElapsedTime)
	{
		base.OnStateUpdateFollow(fElapsedTime);
		if (m_Owner == null) return;
		// the lerp factor is clamped to 1. For example, 0.016 s times a damp of 4 closes 6.4% of
		// the gap, and a frame of 0.25 s or more snaps onto the target.
		transform.position = Vector3.Lerp(transform.position, m_Owner.transform.position + m_FollowOffset, Mathf.Clamp01(fElapsedTime * m_fFollowDamp));
	}
}
