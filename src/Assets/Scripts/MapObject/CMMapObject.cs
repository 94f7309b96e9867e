/*
 * Base for map objects: init puts the object into a live, flying state with magnet off and its
 * sprite paused, and entering the screen or its operate position restarts the sprite. The magnet
 * can start only once per init: StartMagnet sets m_bRunMagnet, which makes IsValidMagnet false. A
 * direct pull targets the player straight away, while otherwise the object heads back and randomly
 * up or down before damping toward the player.
 */
using UnityEngine;

public class CMMapObject : CMObject
{
	public bool				m_bMagnetToPlayer;
	protected bool			m_bRunMagnet;

	public NcSpriteAnimation	m_SpriteAnimation;

	protected float			m_fMagnetFollowDamp = 2.0f;

	public CMMapObject()
	{
	}
	
	public bool IsValidMagnet()
	{
		// False when magnet is disabled for this object or a pull is already running.
		return (m_bMagnetToPlayer && !m_bRunMagnet);
	}

	public void InitMapObject(Vector3 startPos, gEnum.OBJECT_TYPE objType)
	{
		InitObject(startPos, objType, gEnum.CHAR_TYPE.NONE, CMObjectFsm.MOVE_TYPE.FLY);
		
		objectFsm.ChangeObjectState(CMObjectFsm.OBJECT_STATE.LIVE);
		
		m_bRunMagnet = false;
		
		if(m_SpriteAnimation)
		{
			m_SpriteAnimation.PauseAnimation();
		}
	}
	
	public virtual void CommandMagnet(bool bDirectMove)
	{
		StartMagnet(bDirectMove);
	}
	
	protected void StartMagnet(bool bDirectMove)
	{
		if(IsValidMagnet())
		{
			m_bRunMagnet = true;
		
			// Detached from its parent so the pull moves it in world space.
			if(IsDesignObject())
			{
				transform.parent = null;
				m_bDesignObject = false;
			}
			
			float fRandVal = 1.0f;
			Vector3 dirVec;
			if(bDirectMove)
			{
				dirVec = CMMapSystem.inst.GetPlayerObject().transform.position - transform.position;
				controlMoveFly.SetTargetPos(transform.position, CMMapSystem.inst.GetPlayerObject(), 2.0f);
			}
			else
			{
				// Initial heading is always -x with a random y of +1 or -1, so pulled items fan
				// out before homing in.
				dirVec = new Vector3(-1.0f, Random.Range(0, 2) == 0 ? -fRandVal : fRandVal, 0);
				controlMoveFly.SetTargetPosForwardRotDamp(transform.position, CMMapSystem.inst.GetPlayerObject(), dirVec, 0, 3, m_fMagnetFollowDamp);
			}
		}
	}

	override protected void Update()
	{
		if(!IsInitObject())
		{
			return;
		}
		
		base.Update();
	}

	/// <summary>
	/// Restarts the sprite that InitMapObject paused.
	/// </summary>
	public override void OnInPosObjectOperate()
	{
		base.OnInPosObjectOperate();
		
		if(m_SpriteAnimation)
		{
			m_SpriteAnimation.ResetAnimation();
		}
	}
	
	public override void OnInPosScreen()
	{
		base.OnInPosScreen();
		
		if(m_SpriteAnimation)
		{
			m_SpriteAnimation.ResetAnimation();
		}
	}
	
	public override void OnInPosBossAppear()
	{
		base.OnInPosBossAppear();
	}
}
