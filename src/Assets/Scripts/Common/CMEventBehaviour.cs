/*
 * Base component that fans game events out to a list of child control components. Lazy accessors
 * find the CMObject, CMCharObject and CMObjectFsm on this GameObject, and the control components
 * on a child named "Controls". Each accessor caches its result and looks again while the cache is
 * null. Controls register through AddControl. Almost every virtual On... method passes its
 * arguments to each registered control in the order added; OnEggCharSorting only returns false.
 * Subclasses override these hooks and call the base to keep the forwarding.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMEventBehaviour : MonoBehaviour {
	/// <summary>
	/// Backing caches for the lazy properties below; they stay null until an access finds the
	/// component.
	/// </summary>
	protected Transform _attrTransform;
	protected CMObject _objectBase;
	protected CMCharObject _objectChar;
	protected CMObjectFsm _objectFsm;
	
	/// <summary>
	/// transform.Find with a plain name searches only the direct children of this transform.
	/// </summary>
	protected static string _AttrGameObjectName = "Controls";
	protected virtual Transform attrTransform {
		get {
			// Unity's overloaded == also treats a destroyed component as null, so the lookup runs
			// again after a destroy or while the child is still missing.
			if (_attrTransform == null) {
				_attrTransform = this.transform.Find(_AttrGameObjectName);
			}
			return _attrTransform;
		}
	}
	protected virtual CMObject objectBase {
		get {
			if (_objectBase == null) {
				_objectBase = GetComponent<CMObject>();
			}
			return _objectBase;
		}
	}
	protected virtual CMCharObject objectChar {
		get {
			if (_objectChar == null) {
				_objectChar = GetComponent<CMCharObject>();
			}
			return _objectChar;
		}
	}
	protected virtual CMObjectFsm objectFsm {
		get {
			if (_objectFsm == null) {
				_objectFsm = GetComponent<CMObjectFsm>();
			}
			return _objectFsm;
		}
	}
	
	//-> conrol list
	protected CMControlSuffer _controlSuffer;
	protected CMControlEnergy _controlEnergy;
	protected CMControlMoveGround _controlMoveGround;
	protected CMControlMoveFly _controlMoveFly;
	protected CMControlInput _controlInput;
	protected CMControlAttack _controlAttack;
	protected CMControlEgg _controlEgg;
	
	protected virtual CMControlSuffer controlSuffer {
		get {
			// attrTransform is checked first, so a missing Controls child makes every control
			// getter return null instead of throwing.
			if ((_controlSuffer == null) && (attrTransform != null)) {
				_controlSuffer = attrTransform.GetComponent<CMControlSuffer>();
			}
			return _controlSuffer;
		}
	}
	protected virtual CMControlEnergy controlEnergy {
		get {
			if ((_controlEnergy == null) && (attrTransform != null)) {
				_controlEnergy = attrTransform.GetComponent<CMControlEnergy>();
			}
			return _controlEnergy;
		}
	}
	protected virtual CMControlMoveGround controlMoveGround {
		get {
			if ((_controlMoveGround == null) && (attrTransform != null)) {
				_controlMoveGround = attrTransform.GetComponent<CMControlMoveGround>();
			}
			return _controlMoveGround;
		}
	}
	protected virtual CMControlMoveFly controlMoveFly {
		get {
			if ((_controlMoveFly == null) && (attrTransform != null)) {
				_controlMoveFly = attrTransform.GetComponent<CMControlMoveFly>();
			}
			return _controlMoveFly;
		}
	}
	protected virtual CMControlInput controlInput {
		get {
			if ((_controlInput == null) && (attrTransform != null)) {
				_controlInput = attrTransform.GetComponent<CMControlInput>();
			}
			return _controlInput;
		}
	}
	protected virtual CMControlAttack controlAttack {
		get {
			if ((_controlAttack == null) && (attrTransform != null)) {
				_controlAttack = attrTransform.GetComponent<CMControlAttack>();
			}
			return _controlAttack;
		}
	}
	protected virtual CMControlEgg controlEgg {
		get {
			if ((_controlEgg == null) && (attrTransform != null)) {
				_controlEgg = attrTransform.GetComponent<CMControlEgg>();
			}
			return _controlEgg;
		}
	}
	//<- conrol list
	protected List<CMEventBehaviour> m_ControlList = new List<CMEventBehaviour>();
	public void AddControl(CMEventBehaviour control) {
		m_ControlList.Add(control);
	}
	
	public void InitControls(gEnum.OBJECT_TYPE objType, gEnum.CHAR_TYPE charType, CMObjectFsm.MOVE_TYPE moveType) {
		// This tests the backing field, not objectFsm, so the FSM is created and initialised only
		// when nothing is cached. A CMObjectFsm already on the object but never fetched through
		// objectFsm is not detected here.
		if (_objectFsm == null) {
			// The FSM is added to objectBase's GameObject, so a CMObject must be present before
			// this call.
			_objectFsm = objectBase.gameObject.AddComponent<CMObjectFsm>();
			_objectFsm.InitFsm(objType, charType, moveType);
		}
		
		// The input control is added only for objects that IsControlObject accepts, and only if
		// none exists. It goes on the Controls child, so that child must exist for such objects.
		if ( (objectBase.IsControlObject()) &&
		     (attrTransform.GetComponent<CMControlInput>() == null )) {
				attrTransform.gameObject.AddComponent<CMControlInput>();
		}
		
		// Runs after the FSM and input setup, so controls see them during their own
		// initialisation. It reaches only controls already registered through AddControl.
		InitControls();
	}
	
	/// <summary>
	/// Public entry point, because OnInitControl is protected.
	/// </summary>
	public void InitControls() {
		OnInitControl();
	}
	
	protected virtual void OnInitControl() {
		// Each control's own OnInitControl forwards to that control's list, so nested controls are
		// visited depth first in registration order.
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnInitControl();
		}
	}
	
	/// <summary>
	/// The rate multipliers are passed on unchanged; this class applies none of them itself.
	/// </summary>
	public virtual void OnInitAddAttr(float fAiRate, float fScaleRate, float fHpRate, float fDamageRate, float fBullitSpeedRate, float fMoveSpeedRate) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnInitAddAttr(fAiRate, fScaleRate, fHpRate, fDamageRate, fBullitSpeedRate, fMoveSpeedRate);
		}
	}
	
	/// <summary>
	/// Per-frame tick; the elapsed time is forwarded as received, so controls share one time step.
	/// </summary>
	public virtual void OnUpdate(float fElapsedTime) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnUpdate(fElapsedTime);
		}
	}
	
	public virtual void OnInPosObjectCreate() {
		
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnInPosObjectCreate();
		}
	}
	
	public virtual void OnInPosObjectOperate() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnInPosObjectOperate();
		}
	}
	
	public virtual void OnInPosScreen() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnInPosScreen();
		}
	}
	
	public virtual void OnInPosBossAppear() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnInPosBossAppear();
		}
	}
	
	public virtual void OnInputAttack(bool bClick) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnInputAttack(bClick);
		}
	}
	
	public virtual void OnAttack(CMObjectFsm.CHAR_ANI aniAttack) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnAttack(aniAttack);
		}
	}
	
	/// <summary>
	/// attackObjPos is the attacker's position; bRangeDamage and bSufferMotion are passed through
	/// without being read here.
	/// </summary>
	public virtual void OnSuffer(bool bSufferMotion, Vector3 attackObjPos, bool bRangeDamage) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnSuffer(bSufferMotion, attackObjPos, bRangeDamage);
		}
	}
	
	public virtual void OnTargetAttacked(CMObject targetChar, float fTargetDamage) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnTargetAttacked(targetChar, fTargetDamage);
		}
	}
	
	public virtual void OnTargetDied(CMObject targetChar, float fTargetDamage) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnTargetDied(targetChar, fTargetDamage);
		}
	}
	
	/// <summary>
	/// The controls' return values are ignored and the base always reports true; an override must
	/// supply its own result.
	/// </summary>
	protected virtual bool OnTurnDirect(int newDirect, bool bTurnColli) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnTurnDirect(newDirect, bTurnColli);
		}
		return true;
	}
	
	protected virtual void OnCollisionFlying() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnCollisionFlying();
		}
	}
	
	//-> state events
	internal protected virtual void OnStateChangeFollow() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateChangeFollow();
		}
	}
	internal protected virtual void OnStateChangeReady() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateChangeReady();
		}
	}
	internal protected virtual void OnStateChangeAppear() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateChangeAppear();
		}
	}
	internal protected virtual void OnStateChangeLive() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateChangeLive();
		}
	}
	internal protected virtual void OnStateChangeDying() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateChangeDying();
		}
	}
	internal protected virtual void OnStateChangeRevive() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateChangeRevive();
		}
	}
	internal protected virtual void OnStateChangeDied() {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateChangeDied();
		}
	}
	
	/// <summary>
	/// The Update variants repeat each tick, with the elapsed time. The Change variants above take
	/// no time argument and are not forwarded from here when an update runs.
	/// </summary>
	internal protected virtual void OnStateUpdateFollow(float fElapsedTime) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateUpdateFollow(fElapsedTime);
		}
	}
	internal protected virtual void OnStateUpdateAppear(float fElapsedTime) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateUpdateAppear(fElapsedTime);
		}
	}
	internal protected virtual void OnStateUpdateLive(float fElapsedTime) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateUpdateLive(fElapsedTime);
		}
	}
	internal protected virtual void OnStateUpdateDying(float fElapsedTime) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateUpdateDying(fElapsedTime);
		}
	}
	internal protected virtual void OnStateUpdateRevive(float fElapsedTime) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateUpdateRevive(fElapsedTime);
		}
	}
	internal protected virtual void OnStateUpdateDied(float fElapsedTime) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnStateUpdateDied(fElapsedTime);
		}
	}
	//<- state events
	
	public virtual void OnAnimationChange(CMObjectFsm.CHAR_ANI oldAni, CMObjectFsm.CHAR_ANI newAni) {
		// Both the previous and the new animation are forwarded, so a control can react to
		// specific transitions.
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnAnimationChange(oldAni, newAni);
		}
	}

	/// <summary>
	/// The picked-up item object is passed through to every control as it is.
	/// </summary>
	public virtual void OnItemPickup(CMMapItemObject itemObj) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnItemPickup(itemObj);
		}
	}

	/// <summary>
	/// Controls receive the bullet after it has been created.
	/// </summary>
	public virtual void OnBulletCreated(CMBulletObject createBulletObj) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnBulletCreated(createBulletObj);
		}
	}

	/// <summary>
	/// parentObj is forwarded unchanged to each control.
	/// </summary>
	public virtual void OnEggCharInit(CMObject parentObj) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnEggCharInit(parentObj);
		}
	}
	
	/// <summary>
	/// Does not consult the registered controls; the base answers false, and an override must do
	/// the sorting and return true.
	/// </summary>
	public virtual bool OnEggCharSorting(int nDirect, List<CMObject> eggCharList, CMObject targetEggChar, CMControlEgg.SORTEVENT_TYPE sortEventType) {
		return false;
	}
	
	/// <summary>
	/// Forwards the dying egg character to each registered control.
	/// </summary>
	public virtual void OnEggCharDie(CMObject eggChar) {
		foreach (CMEventBehaviour control in m_ControlList) {
			control.OnEggCharDie(eggChar);
		}
	}
}
