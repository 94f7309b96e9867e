/*
 * Control subclass that keeps the base initialisation and registers itself with the parent object.
 */
using UnityEngine;

public class CMControlCrash : CMControlBehaviour
{
    protected override void OnInitControl()
    {
        base.OnInitControl();
    }

    private void Awake()
    {
        objectBase.AddControl(this);
    }
}
