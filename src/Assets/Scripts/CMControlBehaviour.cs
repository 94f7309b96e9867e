/*
 * Base for control components that sit on a child of a game object. Object-level components (base,
 * character, state machine) are looked up on the parent transform, and sibling controls (suffer,
 * energy, movement, input, attack, egg) on this same GameObject. Each lookup is cached in a
 * backing field on first use. Awake registers the component with the parent object.
 */
using UnityEngine;

public class CMControlBehaviour : CMEventBehaviour
{
    /// <summary>
    /// Not supported on controls: reading it logs an error and returns null.
    /// </summary>
    protected override Transform attrTransform { get { CMLogManager.Error("call demand"); return null; } }
    /// <summary>
    /// Parent lookups need a parent transform, or the getter throws. A missing component leaves the
    /// field null, so the search runs again on every access.
    /// </summary>
    protected override CMObject objectBase    { get { if (_objectBase      == null) { _objectBase      = transform.parent.GetComponent<CMObject             >(); } return _objectBase;        } }
    protected override CMCharObject objectChar    { get { if (_objectChar      == null) { _objectChar      = transform.parent.GetComponent<CMCharObject         >(); } return _objectChar;        } }
    protected override CMObjectFsm objectFsm      { get { if (_objectFsm       == null) { _objectFsm       = transform.parent.GetComponent<CMObjectFsm          >(); } return _objectFsm;         } }
    protected override CMControlSuffer controlSuffer    { get { if (_controlSuffer     == null) { _controlSuffer     = GetComponent<CMControlSuffer       >(); } return _controlSuffer;     } }
    
    protected override CMControlEnergy    controlEnergy    { get { if (_controlEnergy     == null) { _controlEnergy     = GetComponent<CMControlEnergy       >(); } return _controlEnergy;     } }
    protected override CMControlMoveGround controlMoveGround    { get { if (_controlMoveGround == null) { _controlMoveGround = GetComponent<CMControlMoveGround   >(); } return _controlMoveGround; } }
    protected override CMControlMoveFly controlMoveFly { get { if (_controlMoveFly == null) { _controlMoveFly = GetComponent<CMControlMoveFly       >(); } return _controlMoveFly;    } }
    protected override CMControlInput controlInput { get { if (_controlInput == null) { _controlInput = GetComponent<CMControlInput       >(); } return _controlInput;    } }
    protected override CMControlAttack controlAttack    { get { if (_controlAttack     == null) { _controlAttack     = GetComponent<CMControlAttack       >(); } return _controlAttack;     } }
    protected override CMControlEgg controlEgg { get { if (_controlEgg == null) { _controlEgg = GetComponent<CMControlEgg       >(); } return _controlEgg;    } }
    
    
    public override void OnInitAddAttr(float fAiRate, float fScaleRate, float fHpRate, float fDamageRate, float fBullitSpeedRate, float fMoveSpeedRate)
    {
        base.OnInitAddAttr(fAiRate, fScaleRate, fHpRate, fDamageRate, fBullitSpeedRate, fMoveSpeedRate);
    }

    private void Awake()
    {
        // Registration goes through the parent lookup, so a root object without a parent fails
        // here.
        objectBase.AddControl(this);
    }

}
