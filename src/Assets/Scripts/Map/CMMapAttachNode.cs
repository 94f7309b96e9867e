using System.Collections.Generic;
using UnityEngine;

// a node of a wave's design: the wave's node holds the nodes placed along the map, each node the objects placed there
public class CMMapAttachNode : MonoBehaviour
{
	protected List<CMMapAttachNode> m_AttachObjectList;

	public List<CMMapAttachNode> GetAttachObjectList()
	{
		// Built once on first call from direct children only. Grandchildren are not included, and
		// children added later are not picked up.
		if (m_AttachObjectList == null)
		{
			m_AttachObjectList = new List<CMMapAttachNode>();
			foreach (Transform child in transform)
			{
				CMMapAttachNode node = child.GetComponent<CMMapAttachNode>();
				if (node != null) m_AttachObjectList.Add(node);
			}
		}
		return m_AttachObjectList;
	}

	// the node furthest along the map
	public CMMapAttachNode GetLastObject()
	{
		CMMapAttachNode lastNode = null;
		foreach (CMMapAttachNode node in GetAttachObjectList())
			if (lastNode == null || lastNode.transform.position.x < node.transform.position.x) lastNode = node;
		return lastNode;
	}

	// the objects placed at this node come into the run
	public void CreateAttachObject()
	{
		NgObject.SetActiveRecursively(gameObject, true);
		// The true argument includes inactive children. Each object goes only to the first
		// matching branch; any other CMObject is only flagged.
		foreach (CMObject obj in GetComponentsInChildren<CMObject>(true))
		{
			obj.m_bDesignObject = true;
			if (obj is CMMapBlockObject) CMMapSystem.inst.RegisterMapBlockObject((CMMapBlockObject)obj);
			else if (obj is CMMapEffectObject) CMMapSystem.inst.RegisterMapEffectObject((CMMapEffectObject)obj);
			else if (obj is CMMapItemMoneyObject) CMMapSystem.inst.RegisterMapItemMoneyObject((CMMapItemMoneyObject)obj, false);
			else if (obj is CMMapItemPointObject) CMMapSystem.inst.RegisterMapItemPointObject((CMMapItemPointObject)obj, false, 1, 0);
			else if (obj is CMMapItemCharObject) CMMapSystem.inst.RegisterMapItemCharObject((CMMapItemCharObject)obj, gEnum.DROPITEM_CODE.NONE);
			else if (obj is CMMapItemEggObject) CMMapSystem.inst.RegisterMapItemEggObject((CMMapItemEggObject)obj);
			else if (obj is CMCharObject) CMMapSystem.inst.RegisterEnemyObject((CMCharObject)obj, -1);
		}
	}
}
