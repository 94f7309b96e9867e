/*
 * A single reused popup shows one of three results: a roulette item, a wings piece, or an egg
 * draw. Each Show method opens the page, stores a target component and a method name, and then
 * switches widgets on or off. This is needed because the other views may have left different
 * widgets showing. OK and the Android back button both close the popup and then call that method
 * by name on the target. Because of DontRequireReceiver, a target without that method is ignored.
 * The title, egg label, egg sprite and both icons are checked for null, so a panel without them
 * still works.
 */
using UnityEngine;

public class CMUiPanelPopupGetInfo : CMUiPanelBehaviour
{
	public UISprite m_SpriteItemIamge;
	public CMUiWingsPartsNGui m_spriteWings;
	public CMLocalizationText m_LocalTextDesc1;
	public CMLocalizationText m_LocalTextDesc2;

	public UILabel m_LabelTitle;
	public UILabel m_LocalTextDescEgg;

	public UISpriteAnimation m_EggOpenSprite;

	public GameObject m_IconAttack;
	public GameObject m_IconBuff;

	/// <summary>
	/// Every Show method sets this. OnClickOk calls SendMessage on it, so a Show method has to run
	/// before OK is pressed.
	/// </summary>
	protected Component m_TargetCom;
	protected string m_TargetfuncName;

	// Use this for initialization
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ShowGetInfoItem(int nResultIndex, int nResultGetCount, CMUiPanelPopupRoulette.ITEM_TYPE ResultItemType, int nResultRealCount, Component targetCom, string funcName)
	{
		ShowPopupPage();
		m_TargetCom = targetCom;
		m_TargetfuncName = funcName;

		string[] arrSpriteName = 
		{
			"popup_coin_node_icon01",
			"popup_dia_node_icon01",
			"popup_coin_node_icon01",
			"popup_roulette_icon_3",
			"popup_coin_node_icon01",
			"popup_roulette_icon_3",
			"popup_roulette_icon_6",
			"shop_item_teleport",
			"popup_roulette_icon_6",
			"shop_item_warp",
		};
		// The result index picks a sprite name, so index 1 picks the second entry. An index such
		// as -1 or 10 leaves the sprite from the last showing in place.
		if (0 <= nResultIndex && nResultIndex < arrSpriteName.Length)
			m_SpriteItemIamge.spriteName = arrSpriteName[nResultIndex];

		// The other views turn these widgets on or off differently, so each one is reset here.
		if (m_LabelTitle != null)
			m_LabelTitle.gameObject.SetActive(true);
		m_LocalTextDesc1.gameObject.SetActive(true);
		m_LocalTextDesc2.gameObject.SetActive(true);
		if (m_IconAttack != null) m_IconAttack.SetActive(false);
		if (m_IconBuff != null)   m_IconBuff.SetActive(false);
		m_spriteWings.gameObject.SetActive(false);

		if(m_LocalTextDescEgg != null)
			m_LocalTextDescEgg.gameObject.SetActive(false);
		if(m_EggOpenSprite != null)
			m_EggOpenSprite.gameObject.SetActive(false);

		// The first line uses the result index to pick its text and fills in the count it got. The
		// second line uses the item type enum value and fills in the real count.
		m_LocalTextDesc1.SetTextLine(nResultIndex, nResultGetCount.ToString());
		m_LocalTextDesc2.SetTextLine((int)ResultItemType, nResultRealCount.ToString());
	}

	public void ShowGetInfoWings(CMDataWingsNode swingsInfo, Component targetCom, string funcName)
	{
		ShowPopupPage();
		m_TargetCom = targetCom;
		m_TargetfuncName = funcName;

		if (m_LabelTitle != null)
			m_LabelTitle.gameObject.SetActive(true);
		m_LocalTextDesc1.gameObject.SetActive(true);
		m_LocalTextDesc2.gameObject.SetActive(true);

		// Only the icon that matches the wings type is shown; any other type hides both icons.
		if (m_IconAttack != null) m_IconAttack.SetActive(swingsInfo.m_WingsType == gEnum.WINGS_TYPE.ATTACK);
		if (m_IconBuff != null)   m_IconBuff.SetActive(swingsInfo.m_WingsType == gEnum.WINGS_TYPE.BUFF);
		
		m_spriteWings.gameObject.SetActive(true);

		if(m_LocalTextDescEgg != null)
			m_LocalTextDescEgg.gameObject.SetActive(false);
		if(m_EggOpenSprite != null)
			m_EggOpenSprite.gameObject.SetActive(false);

		m_LocalTextDesc1.UpdateText(CMLocalManager.inst.GetLocalWingsAttackName(swingsInfo.m_nBaseIndex));
		m_LocalTextDesc2.SetTextLine(swingsInfo.GetMergeBuffIndex());
		m_spriteWings.SetParts(swingsInfo.m_WingsType, swingsInfo.m_Code, swingsInfo.m_WingsClass);
	}

	public void ShowGetInfoEgg(gEnum.CHAR_CODE wingsCode, Component targetCom, string funcName)
	{
		ShowPopupPage();
		m_TargetCom = targetCom;
		m_TargetfuncName = funcName;

		if (m_LabelTitle != null)
			m_LabelTitle.gameObject.SetActive(false);
		m_LocalTextDesc1.gameObject.SetActive(false);
		m_LocalTextDesc2.gameObject.SetActive(false);

		if(m_LocalTextDescEgg != null)
			m_LocalTextDescEgg.gameObject.SetActive(true);
		if(m_EggOpenSprite != null)
		{
			m_EggOpenSprite.gameObject.SetActive(true);
			// The sprite is reset to the closed egg frame before Play, so each reveal starts from
			// a closed egg.
			m_EggOpenSprite.GetComponent<UISprite>().spriteName = "egg_close_00";
			m_EggOpenSprite.Play();
		}

		// The type stays NONE on a lost draw, so both icons are hidden below.
		gEnum.WINGS_TYPE nWingsType = gEnum.WINGS_TYPE.NONE;
		if(wingsCode == gEnum.CHAR_CODE.NONE)
		{
			if(m_LocalTextDescEgg != null)
				m_LocalTextDescEgg.text = "Lose the draw";
			m_spriteWings.gameObject.SetActive(false);
		}
		else
		{
			CMDataPlayerWingsInfo playerWingsInfo = CMGameData.inst.m_PlayerWingsList.GetDataInfo(wingsCode);
			nWingsType = playerWingsInfo.m_WingsType;
			if(m_LocalTextDescEgg != null)
				m_LocalTextDescEgg.text = playerWingsInfo.GetWingsName();
			m_spriteWings.gameObject.SetActive(true);
			// Wings from an egg are always drawn as class C.
			m_spriteWings.SetParts(nWingsType, playerWingsInfo.m_Code, gEnum.WINGS_CLASS.C);
		}

		if (m_IconAttack != null) m_IconAttack.SetActive(nWingsType == gEnum.WINGS_TYPE.ATTACK);
		if (m_IconBuff != null)   m_IconBuff.SetActive(nWingsType == gEnum.WINGS_TYPE.BUFF);
	}

	public void CloseMsgBox()
	{
		this.gameObject.SetActive(false);
		NcApplicationQuit.inst.SetEventPopupCom(null);
	}

	void OnClickOk()
	{
		CMUiMainManager.inst.PlayClickSound();
		CloseMsgBox();
		// The popup is closed before the callback runs. If the callback reopened this panel,
		// closing it afterwards would hide it again.
		m_TargetCom.SendMessage(m_TargetfuncName, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Back acts like OK, so the callback still runs.
	/// </summary>
	protected override void OnAndroidBack() { OnClickOk(); }

}
