/*
 * Shifts the current wave's attach node by the design map start offset, prepares its curve
 * animations, and then spawns attached objects whose x position is left of the creation cutoff.
 * CreateAttachWaveObject does the setup and a first pass that spawns every qualifying node.
 * AppearAttachWaveObject(false) spawns at most one node per call. m_LastDesignAttObject holds the
 * wave's last object, so IsInScreenLastDesignObject returns true when there is none or when its x
 * lies in the screen rate range.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스테이지 만들기.
/// </summary>
public class CMStageBuilder
{
	protected CMMapAttachNode m_LastDesignAttObject;

	//---------------------------------
	// class
	//---------------------------------

    /// <summary>
    /// Constructor.
    /// </summary>
    public CMStageBuilder()
    {
    }

	//---------------------------------
	// Method
	//---------------------------------

	public bool IsInScreenLastDesignObject()
	{
		return m_LastDesignAttObject == null || CMMapLayout.IsInPosRateScreen( m_LastDesignAttObject.transform.position.x );
	}

	//---------------------------------
	// hands object
	//---------------------------------
	
	public void CreateAttachWaveObject()
	{
		//--------------------------------
		// attach object.
		CMMapAttachNode waveAttachParent = CMStageManager.inst.GetCurrentWaveAttachNode();

		// no wave attach node.
		if(waveAttachParent == null)
			return;

		// This objects not exist current camera screen area.
		float designDiff = CMMapLayout.GetDesignMapStartPos();
		Vector3 tempPos;

		m_LastDesignAttObject = waveAttachParent.GetLastObject();

		//--------------------------------------------
		// fix attach parent object position.
		tempPos = waveAttachParent.transform.position;
		tempPos.x += designDiff;
		waveAttachParent.transform.position = tempPos;

		//--------------------------------------------
		// fix curves durantion time and curve time evaluate.
		NcCurveAnimation[] curveAni = waveAttachParent.GetComponentsInChildren<NcCurveAnimation>( true );
		foreach (NcCurveAnimation curve in curveAni)
		{
			// Durations are scaled by the layout adjustment, and each curve is disabled with
			// auto-destruct off. Every CMObject beneath the curve receives it through
			// AddParentAnimation.
			curve.m_fDurationTime *= CMMapLayout.GetAnimationTimeAdjust();
			curve.m_bAutoDestruct = false;
			curve.enabled = false;

			CMObject[] cmObjects = curve.GetComponentsInChildren<CMObject>( true );
			foreach (CMObject obj in cmObjects)
			{
				obj.AddParentAnimation( curve );
			}
		}
		
		AppearAttachWaveObject( true );
	}

	//---------------------------------
	// appear attach object.
	//---------------------------------

	public void AppearAttachWaveObject( bool bAllCheck )
	{
        //--------------------------------
        // attach object.
        CMMapAttachNode waveAttachParent = CMStageManager.inst.GetCurrentWaveAttachNode();

        // no wave attach node.
        if (waveAttachParent == null)
            return;

        float cutOff = CMMapLayout.GetPosObjectCreate( false ).x;
		List<CMMapAttachNode> attachObjList = waveAttachParent.GetAttachObjectList();

		List<CMMapAttachNode> removeAttacheds = new List<CMMapAttachNode>();
		foreach ( CMMapAttachNode attObj in attachObjList )
		{
            // Unity's bool conversion skips null or destroyed nodes.
            if ( attObj )
			{
				if (attObj.transform.position.x < cutOff)
				{
					attObj.CreateAttachObject();
					// With bAllCheck, removal waits for the loop below, because changing the list
					// inside foreach makes the next iteration throw.
					if (bAllCheck)
					{
						removeAttacheds.Add( attObj );
					}
					else
					{
						// The break right after Remove keeps the foreach from advancing over the
						// changed list.
						attachObjList.Remove( attObj );
						break;
					}
				}
			}
		}

		foreach (CMMapAttachNode removedAtt in removeAttacheds)
		{		
			attachObjList.Remove( removedAtt );
		}		
	}
}
