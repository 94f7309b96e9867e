using UnityEngine;

// the hurt reactions of an object
public class CMControlSuffer : CMControlBehaviour
{
}

// the energy (hp, mp) of an object
public class CMControlEnergy : CMControlBehaviour
{
}

// the eggs a character carries
public class CMControlEgg : CMControlBehaviour
{
	public enum SORTEVENT_TYPE { ADD, REMOVE }
}

// walking on the ground
public class CMControlMoveGround : CMControlBehaviour
{
	public float m_fGroundUpSpeed = 2.0f;
	protected bool m_bGroundUp;

	// rises from the ground up to the valid lines of the map
	public void MoveGroundUp()
	{
		m_bGroundUp = true;
	}

	public override void OnUpdate(float fElapsedTime)
	{
		base.OnUpdate(fElapsedTime);
		if (!m_bGroundUp) return;
		Vector3 pos = objectBase.transform.position;
		Vector3 valid = CMMapLayout.ClampValidWorldYPos(pos, 0);
		objectBase.transform.position = Vector3.MoveTowards(pos, valid, m_fGroundUpSpeed * fElapsedTime);
		if (objectBase.transform.position == valid) m_bGroundUp = false;
	}
}

// flying: with the map (auto fly), straight to a target, or homing on it with damping
public class CMControlMoveFly : CMControlBehaviour
{
	protected bool m_bAutoFly;
	protected CMObject m_Target;
	protected float m_fSpeed;
	protected Vector3 m_Velocity;
	protected float m_fDamp;

	public void SetAutoFly(bool bAutoFly)
	{
		m_bAutoFly = bAutoFly;
	}

	public void SetTargetPos(Vector3 startPos, CMObject target, float fSpeed)
	{
		objectBase.transform.position = startPos;
		m_Target = target;
		m_fSpeed = fSpeed;
		m_fDamp = 0;
	}

	public void SetTargetPosForwardRotDamp(Vector3 startPos, CMObject target, Vector3 dirVec, int nMinSpeed, int nMaxSpeed, float fDamp)
	{
		objectBase.transform.position = startPos;
		m_Target = target;
		m_Velocity = dirVec.normalized * nMaxSpeed;
		m_fSpeed = nMaxSpeed;
		m_fDamp = fDamp;
	}

	public override void OnUpdate(float fElapsedTime)
	{
		base.OnUpdate(fElapsedTime);
		Transform trans = objectBase.transform;
		if (m_Target != null)
		{
			Vector3 toTarget = m_Target.transform.position - trans.position;
			if (0 < m_fDamp)
			{
				m_Velocity = Vector3.Lerp(m_Velocity, toTarget.normalized * m_fSpeed * 3, Mathf.Clamp01(fElapsedTime * m_fDamp));
				trans.position += m_Velocity * fElapsedTime;
			}
			else
			{
				trans.position = Vector3.MoveTowards(trans.position, m_Target.transform.position, m_fSpeed * 3 * fElapsedTime);
			}
		}
		else if (m_bAutoFly && CMGameMain.inst != null)
		{
			trans.position += Vector3.left * (fElapsedTime * CMGameMain.inst.m_fMoveTimeScale);
		}
	}
}

// steering by the player's input, kept within the map's lines
public class CMControlInput : CMControlBehaviour
{
	public float m_fFollowSpeed = 10.0f;

	public override void OnUpdate(float fElapsedTime)
	{
		base.OnUpdate(fElapsedTime);
		if (CMInputManager.inst == null || objectChar == null || objectChar.GetObjectState() != CMObjectFsm.OBJECT_STATE.LIVE) return;
		Vector3 target = CMInputManager.inst.GetInputMoveSky(true);
		if (target == Vector3.zero) return;
		Transform trans = objectBase.transform;
		target.z = trans.position.z;
		target = CMMapLayout.ClampValidWorldPos(target, objectBase.GetColliderHeight() / 2);
		trans.position = Vector3.MoveTowards(trans.position, target, m_fFollowSpeed * fElapsedTime);
	}
}

// attacking: the bullets of an object and their times
public class CMControlAttack : CMControlBehaviour
{
	public bool m_bBullitChar = true;
	public float m_fAttackInterval = 1.0f;
	protected float m_fLastAttackTime = -999.0f;

	public bool IsBullitChar()
	{
		return m_bBullitChar;
	}

	public bool IsAttackTime()
	{
		return m_fAttackInterval <= CMGameTimer.GetGameTime() - m_fLastAttackTime;
	}

	public override void OnAttack(CMObjectFsm.CHAR_ANI aniAttack)
	{
		base.OnAttack(aniAttack);
		m_fLastAttackTime = CMGameTimer.GetGameTime();
	}
}
