using System.Collections.Generic;
using UnityEngine;

// what the package shop's detail page was opened for
public enum DialogShopDetailType { None, UnlimitInWing, UnlimitInUpgrade, UnlimitInCoin, PayCheapInSelectWing, PayCheapInByWand, THXDInUnlockSlot, PackageInBuyDia, PackageInBuyChar }

// the channel the build is sold in: its payment limits
public static class GameChannelControl
{
	// channels that cap one payment at 20 RMB hide the dearer packages (this build's channel has no cap)
	public static bool PAYMENT_LIMIT_20RMB()
	{
		return false;
	}
}

public class CMUiPanelMainPlayerButton : CMUiPanelBehaviour
{
}

// the NPC's speech bubble in the lobby
public class CMUiPanelMainNpcMsg : MonoBehaviour
{
	public UILabel m_LabelMsg;
	public UISprite m_SpriteIcon;

	public void ShowNpcMessage(string msg)
	{
		gameObject.SetActive(true);
		m_LabelMsg.text = msg;
		// Plain messages hide the icon. ShowNpcMessageShopItem turns it back on after this call.
		if (m_SpriteIcon != null) m_SpriteIcon.gameObject.SetActive(false);
	}

	// a shop item: its name, what it does, its icon and price
	public void ShowNpcMessageShopItem(string title, string msg, string iconName, int nCost)
	{
		// A cost of 12000 reads "title : msg (12,000)", with the separator depending on the
		// culture.
		ShowNpcMessage(string.Format("{0} : {1} ({2})", title, msg, nCost.ToString("n0")));
		if (m_SpriteIcon != null)
		{
			m_SpriteIcon.gameObject.SetActive(true);
			m_SpriteIcon.spriteName = iconName;
		}
	}
}

public class CMUiPanelMainLobbyEpisode : MonoBehaviour
{
}

public class CMUiPanelMainLobbyRank : MonoBehaviour
{
}

public class CMUiPanelMainMatchMap : MonoBehaviour
{
}

public class CMUiPanelMainPlayerList : MonoBehaviour
{
}

public class CMUiPanelDialogSelectChar : CMUiPanelBehaviour
{
}

public class CMUiPanelDialogSelectWand : CMUiPanelBehaviour
{
}

public class CMUiPanelPopupAddFriends : CMUiPanelBehaviour
{
}

// the upgrade panel: the character's attributes and the equipped wings, a node each
public class CMUiPanelMainUpgrade : CMUiPanelBehaviour
{
	/// <summary>
	/// Empty arrays make Length 0 rather than a null reference when nothing is assigned.
	/// </summary>
	public CMUiUpgradeItemNode[] m_CharNodes = new CMUiUpgradeItemNode[0];
	public gEnum.CHARATTR_CODE[] m_CharAttrCodes = new gEnum.CHARATTR_CODE[0];
	public CMUiUpgradeItemNode[] m_WingsNodes = new CMUiUpgradeItemNode[0];
	public UISprite m_SelectedBox;
	public int m_nGroupIndex;
	public int m_nSelectIndex = -1;

	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage(nGroupIndex, nArgIndex);
		UpdateNodes();
	}

	public void UpdateNodes()
	{
		CMApp.playerData.UpdateCurrentAttrInfo();
		// Stops at the shorter of the two arrays, and extra nodes are left as they were.
		for (int i = 0; i < m_CharNodes.Length && i < m_CharAttrCodes.Length; i++)
			m_CharNodes[i].UpdateLevelNode(i, m_CharAttrCodes[i], 0);
		for (int i = 0; i < m_WingsNodes.Length; i++)
		{
			// Nodes 0 to 2 are attack wings 0 to 2, and every node from 3 on shows the buff wing.
			// This is the reverse of the slot order in CMUiPanelMainQuestInfo, which puts the buff
			// wing first.
			CMDataWingsNode wingsInfo = i < 3 ? CMApp.playerData.m_MyUserInfos.GetCurrentAttackWingsInfo(i) : CMApp.playerData.m_MyUserInfos.GetCurrentBuffWingsInfo();
			m_WingsNodes[i].UpdateWingsNode(gEnum.CHARATTR_CODE.LEVEL_WINGZ, wingsInfo);
		}
	}

	public void ChangeSelected(int nGroupIndex, int nSelectIndex)
	{
		m_nGroupIndex = nGroupIndex;
		m_nSelectIndex = nSelectIndex;
		// -1 means nothing is selected, and the box shows only for an index of 0 or more.
		if (m_SelectedBox != null) m_SelectedBox.gameObject.SetActive(0 <= nSelectIndex);
	}
}

// the message box: a text with confirm, ok/cancel or go/cancel; the answer goes to the target's method (true for ok)
public class CMUiPanelPopupMsgBox : CMUiPanelBehaviour
{
	public UILabel m_LabelMsg;
	public GameObject m_ButtonConfirm;
	public GameObject m_ButtonOk;
	public GameObject m_ButtonGo;
	public GameObject m_ButtonCancel;

	protected Component m_TargetCom;
	protected string m_FuncName;
	protected int m_nFontSize = -1;	// the label's own size and alignment, for the ordinary boxes
	protected NGUIText.Alignment m_Alignment;

	protected void ShowMsgBox(string msg, Component targetCom, string funcName, bool bConfirm, bool bGo)
	{
		m_TargetCom = targetCom;
		m_FuncName = funcName;
		// The first call records the label's inspector size and alignment. Later calls restore
		// them, so a size set by the styled ShowMsgBoxConfirm does not carry over into the next
		// box.
		if (m_nFontSize < 0) { m_nFontSize = m_LabelMsg.fontSize; m_Alignment = m_LabelMsg.alignment; }
		m_LabelMsg.fontSize = m_nFontSize;
		m_LabelMsg.alignment = m_Alignment;
		m_LabelMsg.text = msg;
		if (m_ButtonConfirm != null) m_ButtonConfirm.SetActive(bConfirm);
		// Ok shows only when the box is neither a confirm box nor a go box. Cancel is hidden only
		// for confirm boxes.
		if (m_ButtonOk != null) m_ButtonOk.SetActive(!bConfirm && !bGo);
		if (m_ButtonGo != null) m_ButtonGo.SetActive(bGo);
		if (m_ButtonCancel != null) m_ButtonCancel.SetActive(!bConfirm);
		ShowPopupPage();
	}

	public void ShowMsgBoxConfirm(string msg) { ShowMsgBox(msg, null, null, true, false); }
	public void ShowMsgBoxConfirm(string msg, Component targetCom, string funcName) { ShowMsgBox(msg, targetCom, funcName, true, false); }
	public void ShowMsgBoxConfirm(string msg, NGUIText.Alignment alignment, int fontSize, string prefixColor) { ShowMsgBoxConfirm(msg, null, null, alignment, fontSize, prefixColor); }
	public void ShowMsgBoxConfirm(string msg, Component targetCom, string funcName, NGUIText.Alignment alignment, int fontSize, string prefixColor)
	{
		// prefixColor is placed before the text. Size and alignment are set after ShowMsgBox
		// because it resets them.
		ShowMsgBox(prefixColor + msg, targetCom, funcName, true, false);
		m_LabelMsg.fontSize = fontSize;
		m_LabelMsg.alignment = alignment;
	}
	public void ShowMsgBoxOkCancel(string msg, Component targetCom, string funcName) { ShowMsgBox(msg, targetCom, funcName, false, false); }
	public void ShowMsgBoxGoCancel(string msg, Component targetCom, string funcName) { ShowMsgBox(msg, targetCom, funcName, false, true); }

	protected void Answer(bool bOk)
	{
		ClosePopupPage();
		// The target is cleared before the callback. If the reply opens another box here, that box
		// keeps its own target, and a second answer does not call the first target again.
		Component targetCom = m_TargetCom;
		m_TargetCom = null;
		// The target needs a method with this name that takes a bool. Without one, Unity's
		// SendMessage reports an error.
		if (targetCom != null && !string.IsNullOrEmpty(m_FuncName)) targetCom.SendMessage(m_FuncName, bOk);
	}

	void OnClickConfirm() { Answer(true); }
	void OnClickOk() { Answer(true); }
	void OnClickCancel() { Answer(false); }
	/// <summary>
	/// The Android back key counts as a cancel, even on a confirm box.
	/// </summary>
	protected override void OnAndroidBack() { Answer(false); }
}

// the missions and achievements, a node each
public class CMUiPanelPopupMissions : CMUiPanelBehaviour
{
	public UIGrid m_UIGrid;
	public CMUiMissionItemNode m_ItemNode;
	protected List<CMUiMissionItemNode> m_ItemNodes = new List<CMUiMissionItemNode>();

	public override void ShowPopupPage()
	{
		base.ShowPopupPage();
		// Old nodes are removed first, so opening the panel again does not duplicate entries.
		NgObject.RemoveAllChildObject(m_UIGrid.gameObject, true);
		m_ItemNodes.Clear();
		foreach (MISSION_Info info in CMApp.playerData.m_MyPlayerMissionInfos.GetMissionList())
		{
			CMUiMissionItemNode node = NgObject.CreateGameObject(m_UIGrid.gameObject, m_ItemNode.gameObject).GetComponent<CMUiMissionItemNode>();
			node.SetItem(this, new CMDataMissionInfo(CMApp.playerData.m_ConfigInfo.GetTaskReward(info.TASK_MISSION_ID), info));
			m_ItemNodes.Add(node);
		}
		// Repositioning runs once, after all nodes exist.
		m_UIGrid.Reposition();
	}
}

// the daily tasks, a page each
public class CMUiPanelPopupQuests : CMUiPanelBehaviour
{
	public CMUiQuestItemPage[] m_QuestPages = new CMUiQuestItemPage[0];
	public int m_nPageIndex;
	public int m_nButtonIndex = -1;

	public void ChangeSelected(int nPageIndex, int nButtonIndex)
	{
		m_nPageIndex = nPageIndex;
		m_nButtonIndex = nButtonIndex;
	}
}

// the friends (the game server's; offered only where the build has them)
public class CMUiPanelPopupFriends : CMUiPanelBehaviour
{
	public UIButton m_ButtonDelete;

	public void setDeleteButtonEnable(bool bEnable)
	{
		if (m_ButtonDelete != null) m_ButtonDelete.isEnabled = bEnable;
	}
}

// the mail box: energy gifts and invites from friends
public class CMUiPanelPopupMailBox : CMUiPanelBehaviour
{
	public UIGrid m_GridEnergy;
	public UIGrid m_GridInvite;
	public UIButton m_ButtonEnergyAll;
	public UIButton m_ButtonInviteAll;

	public void DeleteEnergyItem(CMUiMailBoxItemNodeE node) { Destroy(node.gameObject); }
	public void DeleteInviteItem(CMUiMailBoxItemNodeI node) { Destroy(node.gameObject); }
	/// <summary>
	/// The button is enabled only with two or more children. Destroy takes effect at the end of the
	/// frame, so a node deleted in the same frame still counts.
	/// </summary>
	public void UpdateEnergyBtn() { if (m_ButtonEnergyAll != null) m_ButtonEnergyAll.isEnabled = 1 < m_GridEnergy.transform.childCount; }
	public void UpdateInviteBtn() { if (m_ButtonInviteAll != null) m_ButtonInviteAll.isEnabled = 1 < m_GridInvite.transform.childCount; }
}

// the setup: options, and the head images a player can take
public class CMUiPanelPopupSetup : CMUiPanelBehaviour
{
	public static string[] m_sHeadImageName = new string[] { "head_01", "head_02", "head_03", "head_04", "head_05", "head_06" };
}

// the attendance reward of today
public class CMUiPanelPopupAttend : CMUiPanelBehaviour
{
	public UILabel m_LabelDay;

	public override void ShowPopupPage()
	{
		base.ShowPopupPage();
		if (m_LabelDay != null) m_LabelDay.text = CMApp.playerData.m_MyDailyInfo.LOGIN_COUNTER.ToString();
	}
}

// the reward that a mission gave, then the node's method is called back
public class CMUiPanelPopupAttendInfo : CMUiPanelBehaviour
{
	public UILabel m_LabelReward;
	protected Component m_TargetCom;
	protected string m_FuncName;

	public void ShowAttendItem(CMUiMissionItemNode targetCom, REWARD_Info reward, string funcName)
	{
		m_TargetCom = targetCom;
		m_FuncName = funcName;
		if (m_LabelReward != null && reward != null) m_LabelReward.text = CMApp.playerData.m_ConfigInfo.GetTaskRewardDetail(reward);
		ShowPopupPage();
	}

	void OnClickOk()
	{
		ClosePopupPage();
		if (m_TargetCom != null) m_TargetCom.SendMessage(m_FuncName);
	}
}

// the notice of the game server (0), or the about page (1)
public class CMUiPanelPopupNotice : CMUiPanelBehaviour
{
	public GameObject[] m_Pages = new GameObject[0];
	public UILabel m_LabelNotice;

	public void ShowPopupPage(int nPageIndex)
	{
		// Only the page at nPageIndex stays active. An index outside the array hides every page.
		for (int i = 0; i < m_Pages.Length; i++) m_Pages[i].SetActive(i == nPageIndex);
		if (nPageIndex == 0)
		{
			if (m_LabelNotice != null) m_LabelNotice.text = CMApp.playerData.m_Notice;
			// The notice is marked as shown only when page 0 opens.
			CMApp.playerData.m_bNoticeAlreadyShow = true;
		}
		ShowPopupPage();
	}
}

// the lobby's tutorial: the hand and text of the step shown
public class CMUIMainTutorial : CMUiPanelBehaviour
{
	public GameObject[] m_Steps = new GameObject[0];
	protected CMUiPanelDialogSelectWings m_DialogSelectWingsAttack;
	protected TUTORIAL_ID m_TutorialID;

	public void setDialogSelectWingsAttack(CMUiPanelDialogSelectWings dialog)
	{
		m_DialogSelectWingsAttack = dialog;
	}

	public void ShowPopupPage(TUTORIAL_ID tutorialID)
	{
		m_TutorialID = tutorialID;
		CMApp.playerData.SetMainTutorialID(tutorialID);
		// The step index equals the integer value of the tutorial ID.
		for (int i = 0; i < m_Steps.Length; i++) m_Steps[i].SetActive(i == (int)tutorialID);
		ShowPopupPage();
	}
}
