using UnityEngine;

// the buttons of a wings grid node: equip, buy, or class up, as the player owns the wings or not
public class CMUiButtonNode : MonoBehaviour
{
	public GameObject m_ButtonEquip;
	public GameObject m_ButtonBuy;
	public GameObject m_ButtonClassUp;
	public GameObject m_SelectedMark;

	protected CMUiPanelDialogSelectWings m_ParentWingsShopCom;
	protected int m_nSelectIndex;

	public void SetWingsButton(CMUiPanelDialogSelectWings parentWingsShopCom, int nSelectIndex, bool bSelectPopup, bool bSelected, CMDataPlayerWingsInfo wingsInfo, CMDataWingsNode buyWingsInfo)
	{
		m_ParentWingsShopCom = parentWingsShopCom;
		m_nSelectIndex = nSelectIndex;
		// Owning the wings means a bought node exists. Equip shows only in the select popup, buy
		// only for unowned wings, and class up only outside the select popup for owned wings below
		// class A. Each button is optional.
		bool bOwned = buyWingsInfo != null;
		if (m_ButtonEquip != null) m_ButtonEquip.SetActive(bSelectPopup && bOwned);
		if (m_ButtonBuy != null) m_ButtonBuy.SetActive(!bOwned);
		if (m_ButtonClassUp != null) m_ButtonClassUp.SetActive(!bSelectPopup && bOwned && buyWingsInfo.m_WingsClass < gEnum.WINGS_CLASS.A);
		if (m_SelectedMark != null) m_SelectedMark.SetActive(bSelected);
	}

	void OnClickEquip() { m_ParentWingsShopCom.ChangeSelected(0, m_nSelectIndex); }
	void OnClickBuy() { m_ParentWingsShopCom.BuySelected(0, m_nSelectIndex); }
	void OnClickClassUp() { m_ParentWingsShopCom.BuySelectedClassUp(0, m_nSelectIndex); }
}

// the picture of wings in the NGUI panels: the sprite of its code and class
public class CMUiWingsPartsNGui : MonoBehaviour
{
	public UISprite m_SpriteWings;
	public UISprite m_SpriteClass;

	public void SetParts(gEnum.WINGS_TYPE wingsType, gEnum.CHAR_CODE wingsCode, gEnum.WINGS_CLASS wingsClass)
	{
		// This gives names such as "wings_attack_<code name>", with both parts in lower case.
		if (m_SpriteWings != null) m_SpriteWings.spriteName = string.Format("wings_{0}_{1}", wingsType.ToString().ToLower(), CMGameData.GetWingsCodeName(wingsCode).ToLower());
		if (m_SpriteClass != null) m_SpriteClass.spriteName = "popup_wings_tree_icon_" + wingsClass.ToString();
	}
}

// the flying wings on the player slot and the match nodes: the frame of its code and class
public class CMUiWingsPartsNc : MonoBehaviour
{
	public NcSpriteAnimation m_SpriteAnimation;
	public gEnum.CHAR_CODE m_WingsCode;

	public void SetFlyParts(gEnum.WINGS_TYPE wingsType, gEnum.CHAR_CODE wingsCode, gEnum.WINGS_CLASS wingsClass)
	{
		m_WingsCode = wingsCode;
		// NONE hides the part. The animation frame is set only for a real code.
		gameObject.SetActive(wingsCode != gEnum.CHAR_CODE.NONE);
		if (m_SpriteAnimation != null && wingsCode != gEnum.CHAR_CODE.NONE)
			m_SpriteAnimation.SetSpriteFactoryIndex(CMGameData.ConvertToWingsIndex(wingsCode), true);
	}
}

// an A-class wings the player can mix into S class
public class CMUiWingsMixNode : MonoBehaviour
{
	public CMDataWingsNode m_myAClassWings;
	public CMUiWingsPartsNGui m_WingsParts;

	public void SetMixNode(CMDataWingsNode aClassWings)
	{
		m_myAClassWings = aClassWings;
		// A null node is stored, but the picture is left as it was.
		if (m_WingsParts != null && aClassWings != null) m_WingsParts.SetParts(aClassWings.m_WingsType, aClassWings.m_Code, aClassWings.m_WingsClass);
	}
}
