/*
 * A per-object state machine advances each frame by the game timer's delta and tracks the time
 * since creation and since the last state change. The usual path is READY, then APPEAR when an
 * appear time is set, then LIVE, DYING and DIED. FOLLOW and REVIVE are entered on request. Every
 * change resets the state timer and calls the owner's matching change hook, and each frame calls
 * the current state's update hook. Nothing runs until InitFsm has found the owner and the owner is
 * initialized.
 */
using UnityEngine;

// the state an object of a run is in, calling its state events as the states change and last
public class CMObjectFsm : MonoBehaviour
{
	public enum OBJECT_STATE { NONE, READY, FOLLOW, APPEAR, LIVE, DYING, REVIVE, DIED }
	public enum MOVE_TYPE { NONE, FLY, GROUND }
	public enum CHAR_ANI { IDLE, MOVE, ATTACK, SUFFER, DIE }

	public float m_fAppearTime = 0.0f;
	public float m_fDyingTime = 0.3f;
	public float m_fAttackCoolTime = 1.0f;

	protected CMObject m_Owner;
	protected OBJECT_STATE m_ObjectState = OBJECT_STATE.NONE;
	protected MOVE_TYPE m_MoveType;
	protected CHAR_ANI m_CurrentAni = CHAR_ANI.IDLE;
	protected float m_fCreateElapsedTime;
	protected float m_fStateElapsedTime;
	/// <summary>
	/// starting at -999 makes the first attack available at once.
	/// </summary>
	protected float m_fLastAttackTime = -999.0f;
	protected bool m_bFixedAllHorizontal;

	public void InitFsm(gEnum.OBJECT_TYPE objType, gEnum.CHAR_TYPE charType, MOVE_TYPE moveType)
	{
		m_Owner = GetComponent<CMObject>();
		m_MoveType = moveType;
		m_fCreateElapsedTime = 0;
		m_fLastAttackTime = -999.0f;
		m_bFixedAllHorizontal = false;
		m_CurrentAni = CHAR_ANI.IDLE;
		ChangeObjectState(OBJECT_STATE.READY);
	}

	public OBJECT_STATE GetObjectState() { return m_ObjectState; }
	public MOVE_TYPE GetMoveType() { return m_MoveType; }
	public float GetCreateElapsedTime() { return m_fCreateElapsedTime; }
	public void SetFixedAllHorizontal(bool bFixed) { m_bFixedAllHorizontal = bFixed; }

	public void ChangeObjectState(OBJECT_STATE newState)
	{
		m_ObjectState = newState;
		m_fStateElapsedTime = 0;
		// without an owner, the state is only recorded and no hooks run.
		if (m_Owner == null) return;
		switch (newState)
		{
			case OBJECT_STATE.READY: m_Owner.OnStateChangeReady(); break;
			case OBJECT_STATE.FOLLOW: m_Owner.OnStateChangeFollow(); break;
			case OBJECT_STATE.APPEAR: m_Owner.OnStateChangeAppear(); break;
			case OBJECT_STATE.LIVE: m_Owner.OnStateChangeLive(); break;
			// the die animation is set before the owner's dying hook runs.
			case OBJECT_STATE.DYING: ChangeAni(CHAR_ANI.DIE); m_Owner.OnStateChangeDying(); break;
			case OBJECT_STATE.REVIVE: m_Owner.OnStateChangeRevive(); break;
			case OBJECT_STATE.DIED: m_Owner.OnStateChangeDied(); break;
		}
	}

	public bool IsCanAttack()
	{
		// for example, with a cooldown of 1 and the last attack at 5.0, a time of 5.6 gives false
		// and 6.0 gives true.
		return (m_ObjectState == OBJECT_STATE.LIVE || m_ObjectState == OBJECT_STATE.FOLLOW)
			&& m_fAttackCoolTime <= CMGameTimer.GetGameTime() - m_fLastAttackTime;
	}

	public void Attack()
	{
		m_fLastAttackTime = CMGameTimer.GetGameTime();
		ChangeAni(CHAR_ANI.ATTACK);
		m_Owner.OnAttack(CHAR_ANI.ATTACK);
	}

	public void ChangeAni(CHAR_ANI newAni)
	{
		// asking for the current animation again fires nothing.
		if (m_CurrentAni == newAni || m_Owner == null) return;
		CHAR_ANI oldAni = m_CurrentAni;
		m_CurrentAni = newAni;
		m_Owner.OnAnimationChange(oldAni, newAni);
	}

	void Update()
	{
		if (m_Owner == null || !m_Owner.IsInitObject()) return;
		float fElapsed = CMGameTimer.GetGameDeltaTime();
		m_fCreateElapsedTime += fElapsed;
		m_fStateElapsedTime += fElapsed;
		switch (m_ObjectState)
		{
			case OBJECT_STATE.READY:
				// READY lasts exactly one frame.
				ChangeObjectState(0 < m_fAppearTime ? OBJECT_STATE.APPEAR : OBJECT_STATE.LIVE);
				break;
			case OBJECT_STATE.FOLLOW: m_Owner.OnStateUpdateFollow(fElapsed); break;
			case OBJECT_STATE.APPEAR:
				m_Owner.OnStateUpdateAppear(fElapsed);
				if (m_fAppearTime <= m_fStateElapsedTime) ChangeObjectState(OBJECT_STATE.LIVE);
				break;
			case OBJECT_STATE.LIVE: m_Owner.OnStateUpdateLive(fElapsed); break;
			case OBJECT_STATE.DYING:
				m_Owner.OnStateUpdateDying(fElapsed);
				// the state ends on the first frame its timer reaches the time, so a dying time of
				// 0.3 at 60 frames a second takes about 18 frames.
				if (m_fDyingTime <= m_fStateElapsedTime) ChangeObjectState(OBJECT_STATE.DIED);
				break;
			case OBJECT_STATE.REVIVE:
				m_Owner.OnStateUpdateRevive(fElapsed);
				// REVIVE lasts one frame and then returns to LIVE.
				ChangeObjectState(OBJECT_STATE.LIVE);
				break;
			// DIED only updates. For a CMObject owner, entering DIED destroys the object and
			// clears its init flag, which stops these updates.
			case OBJECT_STATE.DIED: m_Owner.OnStateUpdateDied(fElapsed); break;
		}
	}
}
