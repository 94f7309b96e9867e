/*
 * Fills a page of quest slots with the player's three daily tasks and passes clicks back to the
 * parent popup. SetItemPage must run first: it caches the child nodes and sets each slot's quest
 * and button index. Both the click handler and GetSelectedQuestItemNode read that cached array. A
 * click is resolved by picking the node nearest the pointer, not by the button that raised it.
 */
using UnityEngine;

public class CMUiQuestItemPage : MonoBehaviour {

	public int							m_nPageIndex;

	protected int 						m_nQuestGroupNum;
	protected CMUiPanelPopupQuests		m_ParentQuestCom;

	protected CMUiQuestItemNode[]		m_QuestItemNodes;

	
	/// <summary>
	/// Returns the node whose button index matches, or null for -1 or when SetItemPage has not yet
	/// cached the nodes.
	/// </summary>
	public CMUiQuestItemNode GetSelectedQuestItemNode(int nSelectedButtonIndex) { 
        
		if (nSelectedButtonIndex == -1 || nSelectedButtonIndex == -1) { 
			return null;
		}

		if (m_QuestItemNodes != null) { 
			for (int i = 0; i < m_QuestItemNodes.Length; i++) { 
				if (m_QuestItemNodes[i].m_nButtonIndex == nSelectedButtonIndex) { 
					return m_QuestItemNodes[i];
				}
			}
			
		}
		return null;
	}	


	// Use this for initialization
	void Start () {
	
	}
	
	public void SetItemPage(CMUiPanelPopupQuests parentQuestCom, int nQuestGroupNum, int nSelectedIndex) {

		m_ParentQuestCom = parentQuestCom;
		m_nQuestGroupNum = nQuestGroupNum;

		// Inactive children are included so hidden slots are still filled. The first three nodes
		// found receive the daily tasks, so the page needs at least three nodes.
		m_QuestItemNodes = gameObject.GetComponentsInChildren<CMUiQuestItemNode>(true);

		int[] arryQuestNum = new int[3] { CMApp.playerData.m_MyDailyInfo.TASK_DAILY_1, CMApp.playerData.m_MyDailyInfo.TASK_DAILY_2, CMApp.playerData.m_MyDailyInfo.TASK_DAILY_3 };
		for (int i = 0; i < arryQuestNum.Length; i++) {
			CMUiQuestItemNode node = m_QuestItemNodes[i]; 

			if (node != null) { 

				CMDataQuestInfo dataInfo = CMDataQuestManager.inst.GetQuestInfo(m_nQuestGroupNum, arryQuestNum[i]);
				node.SetItemNode(this, m_nQuestGroupNum, dataInfo, i == nSelectedIndex);

				// The index is assigned after SetItemNode and equals the daily task slot, 0 to 2,
				// which nSelectedIndex is compared against.
				node.m_nButtonIndex = i;
			}
		}	

	}

	/// <summary>
	/// Converts the pointer through the UI camera and keeps the node whose world position is
	/// closest. A node 999 units or more away is never chosen, so the result can be null.
	/// </summary>
	CMUiQuestItemNode FindClickNode()
	{
		float distanceMin = 999.0f;
		
		CMUiQuestItemNode returnNode = null;
		Vector3 vecPressPosition = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
		
		foreach (CMUiQuestItemNode node in m_QuestItemNodes)
		{
			float distance = Vector3.Distance(node.transform.position, vecPressPosition);
			
			if (distance < distanceMin) {
				distanceMin = distance;
				returnNode = node;
			}
		}
		return returnNode;
	}
	
	void OnClickNode(GameObject clickButton)
	{
		CMUiQuestItemNode node = FindClickNode();

		Debug.Log("OnClickNode " + node);

		
        CMUiMainManager.inst.PlayClickSound();
		// Empty or completed quests still play the click sound but leave the selection unchanged.
		if (node.IsEmpty()) return;
		
		m_ParentQuestCom.ChangeSelected(m_nPageIndex, node.m_nButtonIndex);

	}	

	
}
