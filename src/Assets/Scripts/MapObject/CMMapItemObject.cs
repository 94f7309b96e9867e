/*
 * Base for pickup items. Init places the item in front, then either ends the drop at once or plays
 * a drop motion. A ground drop uses physics and Update ends it; a back or front drop uses a tween
 * that calls OnEndDrop when it finishes. m_bEndDropMove guards the drop so it ends only once, and
 * magnet pulls force it to end first. Picking either destroys the item or flies it along a curve
 * to the combo bar, adding a combo count on the way.
 */
using UnityEngine;

public class CMMapItemObject : CMMapObject
{
	/// <summary>
	/// How the item leaves its spawn point. NONE skips the drop motion entirely.
	/// </summary>
	public enum DROP_TYPE
	{
		NONE			= 0,
		BACK			= 1,
		FRONT			= 2,
		GROUND			= 3,
	}

	/// <summary>
	/// NONE destroys on pickup; the other values fly to the combo bar and add to the point or kill
	/// combo.
	/// </summary>
	public enum PICKMOVE_TYPE
	{
		NONE			= 0,
		POINTCOMBO		= 1,
		KILLCOMBO		= 2,
	}
	
	public gEnum.MAPITEM_CODE		m_ItemCode;
	
	public DROP_TYPE				m_DropType;
	public PICKMOVE_TYPE			m_PickmoveType;
	
	/// <summary>
	/// Set once the drop motion has ended. OnEndDrop returns early when it is already set, so the
	/// drop ends only once.
	/// </summary>
	protected bool					m_bEndDropMove;
	
	protected Vector3				m_StartPos;
	protected Vector3				m_LastPos;

	public NcBillboard				m_SpriteBaseBillboard;
	public NcSpriteAnimation		m_BubbleSpriteAnimation;
	
	public NcAttachSound			m_SoundPickup;
	
	protected bool					m_bPickuped = false;
	public bool						m_bPlayerPickingItem = true;
	
	/// <summary>
	/// Horizontal drop distance. BACK travels this far in +x, and FRONT travels one unit less in
	/// -x.
	/// </summary>
	protected float					m_fMovePosX = 2.2f;

	public int						m_nBubbleSpriteIndex = -1;
	public int						m_nBubbleAniSpriteIndex = -1;

	/// <summary>
	/// Control points for the quadratic pickup curve: start, jittered midpoint and combo-bar
	/// target.
	/// </summary>
	protected Vector3[]				m_PickupMovePoss = new Vector3[3];
	
	public CMMapItemObject()
	{
	}
	public virtual void InitItemObject(Vector3 startPos, gEnum.MAPITEM_CODE itemCode, bool bDropDirect)
	{
		// Fixed depth so items draw in front.
		startPos.z = -0.1f;
		// 아이템은 항상 앞에서.. 존재하게 하자.
		InitMapObject(startPos, gEnum.OBJECT_TYPE.MAPOBJ_ITEM);
		
		m_ItemCode = itemCode;
		
		m_StartPos = startPos;
		m_bEndDropMove = false;

		m_bPickuped = false;
		
		SetBillboard(false);
		
		if(m_SpriteBaseBillboard)
		{
			m_SpriteBaseBillboard.transform.localScale = Vector3.one;
		}
		
		if(m_SpriteAnimation)
		{
			m_SpriteAnimation.transform.localScale = Vector3.one;
		}
		
		if(0 <= m_nBubbleSpriteIndex && m_BubbleSpriteAnimation)
		{
			m_BubbleSpriteAnimation.SetSpriteFactoryIndex(m_nBubbleSpriteIndex, true);
			m_BubbleSpriteAnimation.ResetAnimation();
		}
		
		// Items that are not dropped directly, or that have no drop type, end their drop
		// immediately and never move.
		if(!bDropDirect || m_DropType == DROP_TYPE.NONE)
		{
			OnEndDrop();
		}
		else
		{
			controlMoveFly.SetAutoFly(true);
			
			if(m_DropType == DROP_TYPE.GROUND)
			{
				if(rigidbody == null)				this.gameObject.AddComponent<Rigidbody>();
				rigidbody.useGravity = true;
				// Launch impulse. Update ends the drop once the body has come to rest.
				rigidbody.AddForce(0, 10, 10);
				rigidbody.WakeUp();
			}
			else if(m_DropType == DROP_TYPE.BACK || m_DropType == DROP_TYPE.FRONT)
			{
				// Example: BACK flies 2.2 to the right over 0.44 s; FRONT flies 1.2 to the left
				// over 0.24 s. The tween calls OnEndDrop by name when it completes.
				float flyX = (m_DropType == DROP_TYPE.BACK ? m_fMovePosX : m_fMovePosX-1);
				Vector3 vtPos = transform.position;
				vtPos.x += (m_DropType == DROP_TYPE.BACK ? flyX : -flyX);
				
				iTweenCs.moveToWorld(this.gameObject, flyX/5, 0, vtPos, iTweenCs.EasingType.easeOutCubic, "OnEndDrop");
			}
		}
	}
	
	/// <summary>
	/// Pops the billboard from 0.7 to a spring scale. t is (1-fRate)/3 and Lerp clamps it: rate 1
	/// gives 1.3, rate 0.4 gives 1.48, and rate -2 or lower gives 2.2.
	/// </summary>
	public virtual void SetItemRate(float fRate)
	{
		if(m_SpriteBaseBillboard)
		{
			m_SpriteBaseBillboard.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			float fRateRange = 3.0f;
			float fScale = Mathf.Lerp(1.3f, 2.2f, (1.0f - fRate) / fRateRange);
			iTweenCs.scaleTo(m_SpriteBaseBillboard.gameObject, 0.4f, 0.1f, Vector3.one*fScale, iTweenCs.EasingType.spring);
		}
	}
	
	public void SetBillboard(bool bEnable)
	{
		if(m_SpriteBaseBillboard)
		{
			m_SpriteBaseBillboard.enabled = bEnable;
		}
	}

	override protected void Update()
	{
		if(!IsInitObject())
		{
			return;
		}
		
		base.Update();
		
		// The 0.5 s wait keeps the check off the first frames, before the launch force has moved
		// the body.
		if(!m_bEndDropMove && m_DropType == DROP_TYPE.GROUND)
		{
			if(0.5f < objectFsm.GetCreateElapsedTime() && rigidbody != null && rigidbody.velocity == Vector3.zero)
			{
				OnEndDrop();
			}
		}
	}
	
	/// <summary>
	/// Also the tween callback for back and front drops. Turning gravity off holds a ground-dropped
	/// item where it landed.
	/// </summary>
	void OnEndDrop()
	{
		if(m_bEndDropMove)			return;
		
		m_bEndDropMove = true;
		
		if(m_DropType != DROP_TYPE.NONE)
		{
			controlMoveFly.SetAutoFly(true);
		}
		
		if(rigidbody)
		{
			rigidbody.useGravity = false;
		}
	}
	
	public override void OnItemPickup(CMMapItemObject itemObj)
	{
		
	}
	
	/// <summary>
	/// Ends any drop still running so the magnet does not fight the physics or tween. Ground items
	/// are always pulled directly.
	/// </summary>
	public override void CommandMagnet(bool bDirectMove)
	{
		if(m_bEndDropMove == false)
		{
			OnEndDrop();
		}
		
		StartMagnet(bDirectMove || m_DropType == DROP_TYPE.GROUND);
	}
	
	public void CommandPicked()
	{
		m_bPickuped = true;
		
		if(m_SoundPickup)
		{
			m_SoundPickup.CreateAttachSound();
		}
		
		// m_bPickuped is set before this branch, so ProcessFly in subclasses treats the item as
		// picked in either path.
		if(m_PickmoveType == PICKMOVE_TYPE.NONE)
		{
			CommandDestroy();
		}
		else
		{
			// Removed rather than destroyed so the object can still animate toward the combo bar.
			CommandRemove();
			if(m_SpriteAnimation)
			{
				m_SpriteAnimation.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			}

			Vector3 vtTarget = CMGameLevel.gameCombo.GetTopComboProgressEnd();

			m_PickupMovePoss[0] = transform.position;
			m_PickupMovePoss[1] = Vector3.Lerp(transform.position, vtTarget, 0.5f);
			// Midpoint x jitter in [-1,1] makes each pickup curve differ.
			m_PickupMovePoss[1].x += Random.Range(-1.0f, 1.0f);
			m_PickupMovePoss[2] = vtTarget;

			iTweenCs.moveToBezierWorld(this.gameObject, 1.3f, 0.1f, iTweenCs.EasingType.easeOutCubic, "OnEndMoveCommandPicked", null, m_PickupMovePoss);
			
			// Called by name after 0.5 s, partway through the 1.3 s flight, so renaming
			// AddComboCount breaks it silently.
			Invoke("AddComboCount", 0.5f);
		}
	}
	
	/// <summary>
	/// Tween callback that snaps to the target in case it has moved during the flight, then
	/// destroys the item.
	/// </summary>
	protected virtual void OnEndMoveCommandPicked()
	{
		transform.position = CMGameLevel.gameCombo.GetTopComboProgressEnd();
		
		CommandDestroy();
	}

	protected void AddComboCount()
	{
		if(m_PickmoveType == PICKMOVE_TYPE.POINTCOMBO)
		{
			CMGameLevel.gameCombo.AddPointComboCount();
		}
		else
		{
			CMGameLevel.gameCombo.AddKillComboCount();
		}
	}
}
