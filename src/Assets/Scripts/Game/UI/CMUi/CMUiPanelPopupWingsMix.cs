/*
 * Popup that combines one attack-type wing and one buff-type wing. ShowWingsMix places the given
 * wing in the slot for its type and fills a 3-by-3 grid with the player's class A wings of the
 * opposite type, and clicking a grid node fills the other slot. Each slot change reruns
 * CheckImpossibleMix, and the mix button sends a purchase request whose handler applies the
 * upgrade and opens the result panel. m_MyAttackWingsInfo and m_MyBuffWingsInfo are the state
 * shared by the check, the request and the response handler.
 */
using UnityEngine;
using System.Collections.Generic;

using SimpleJson;

public class CMUiPanelPopupWingsMix : CMUiPanelBehaviour
{
	protected const int m_nMaxItemColumn = 3;
	/// <summary>
	/// Nine grid cells, placed three per row by m_nMaxItemColumn.
	/// </summary>
	protected const int m_nMaxItemCount = 9;

    public CMUiWingsPartsNGui m_MixWingsAttackImage;
    public CMLocalizationText m_MixWingsAttackName;
    public CMLocalizationText m_MixWingsAttackSkill;
    public UISprite m_MixSpriteWingsAttackClassIcon;

    public CMUiWingsPartsNGui m_MixWingsBuffImage;
    public CMLocalizationText m_MixWingsBuffName;
    public CMLocalizationText m_MixWingsBuffSkill;
    public UISprite m_MixSpriteWingsBuffClassIcon;

    public UILabel m_MixButtonCostLabel;

    public CMUiPanelPopupGetInfo m_PanelPopupGetInfoWings;

    public UISprite m_SelectedSprite;
    public CMLocalizationText m_MsgEmptyTargetWings;
    public CMLocalizationText m_MsgImpossibleMix;

    public UIButton m_ButtonMix;

    public int m_nMixCost = 100;

    public CMUiWingsMixNode m_SelWingsNode;
    /// <summary>
    /// Clones of the m_SelWingsNode template, created when a cell is first filled and reused on
    /// later list updates.
    /// </summary>
    protected CMUiWingsMixNode[] m_SelWingsNodes;

    protected CMDataWingsNode m_MyAttackWingsInfo;
    protected CMDataWingsNode m_MyBuffWingsInfo;

    /// <summary>
    /// Type of wing the grid lists, set to the opposite of the wing passed to ShowWingsMix.
    /// </summary>
    protected gEnum.WINGS_TYPE m_TargetWingsType;

    protected int m_nSelectIndex;

    void Awake()
    {
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start()
	{
        // The template node stays hidden; only its clones are shown.
        m_SelWingsNode.gameObject.SetActive(false);
	}

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows the wings mix.
    /// </summary>
    /// <param name="myWingsInfo">My wings info.</param>
    public void ShowWingsMix(CMDataWingsNode myWingsInfo)
    {
        ShowPopupPage(0, 0);

        m_MixButtonCostLabel.text = m_nMixCost.ToString();

        // Example: opening with an attack wing sets the target type to BUFF, fills the attack slot
        // and clears the buff slot.
        m_TargetWingsType = (myWingsInfo.m_WingsType == gEnum.WINGS_TYPE.ATTACK) ? gEnum.WINGS_TYPE.BUFF : gEnum.WINGS_TYPE.ATTACK;

        UpdateSelectAttackWings((myWingsInfo.m_WingsType == gEnum.WINGS_TYPE.ATTACK) ? myWingsInfo : null);
        UpdateSelectBuffWings((myWingsInfo.m_WingsType == gEnum.WINGS_TYPE.BUFF) ? myWingsInfo : null);

        UpdateTargetWingsList();
    }

    /// <summary>
    /// Updates the select attack wings.
    /// </summary>
    /// <param name="selWingsNode">Sel wings node.</param>
    private void UpdateSelectAttackWings(CMDataWingsNode selWingsNode)
    {
        m_MyAttackWingsInfo = selWingsNode;

        // The slot's widgets are hidden while it is empty, so passing null clears the slot.
        m_MixWingsAttackImage.gameObject.SetActive(m_MyAttackWingsInfo != null);
        m_MixWingsAttackName.gameObject.SetActive(m_MyAttackWingsInfo != null);
        m_MixWingsAttackSkill.gameObject.SetActive(m_MyAttackWingsInfo != null);
        m_MixSpriteWingsAttackClassIcon.gameObject.SetActive(m_MyAttackWingsInfo != null);

        if (m_MyAttackWingsInfo != null)
        {
            m_MixWingsAttackImage.SetParts(m_MyAttackWingsInfo.m_WingsType, m_MyAttackWingsInfo.m_Code, m_MyAttackWingsInfo.m_WingsClass);
            // The base index chooses which line of the name and skill texts is shown.
            m_MixWingsAttackName.SetTextLine(m_MyAttackWingsInfo.m_nBaseIndex);
            m_MixWingsAttackSkill.SetTextLine(m_MyAttackWingsInfo.m_nBaseIndex);
            m_MixSpriteWingsAttackClassIcon.spriteName = "popup_wings_tree_icon_" + m_MyAttackWingsInfo.m_WingsClass.ToString();
        }

        CheckImpossibleMix();
    }

    /// <summary>
    /// Updates the select buff wings.
    /// </summary>
    /// <param name="selWingsNode">Sel wings node.</param>
    private void UpdateSelectBuffWings(CMDataWingsNode selWingsNode)
    {
        m_MyBuffWingsInfo = selWingsNode;

        m_MixWingsBuffImage.gameObject.SetActive(m_MyBuffWingsInfo != null);
        m_MixWingsBuffName.gameObject.SetActive(m_MyBuffWingsInfo != null);
        m_MixWingsBuffSkill.gameObject.SetActive(m_MyBuffWingsInfo != null);
        m_MixSpriteWingsBuffClassIcon.gameObject.SetActive(m_MyBuffWingsInfo != null);

        if (m_MyBuffWingsInfo != null)
        {
            m_MixWingsBuffImage.SetParts(m_MyBuffWingsInfo.m_WingsType, m_MyBuffWingsInfo.m_Code, m_MyBuffWingsInfo.m_WingsClass);
            m_MixWingsBuffName.SetTextLine(m_MyBuffWingsInfo.m_nBaseIndex);
            m_MixWingsBuffSkill.SetTextLine(m_MyBuffWingsInfo.m_nBaseIndex);
            m_MixSpriteWingsBuffClassIcon.spriteName = "popup_wings_tree_icon_" + m_MyBuffWingsInfo.m_WingsClass.ToString();
        }

        CheckImpossibleMix();
    }

    /// <summary>
    /// Checks the impossible mix.
    /// </summary>
    private void CheckImpossibleMix()
    {
        // While either slot is empty the button stays visible but cannot be pressed.
        if (m_MyAttackWingsInfo == null || m_MyBuffWingsInfo == null)
        {
            m_MsgImpossibleMix.gameObject.SetActive(false);
            m_ButtonMix.gameObject.SetActive(true);

            m_ButtonMix.isEnabled = false;

            return;
        }

        // If the player already has the result of this pair, the button is replaced by the
        // impossible-mix message.
        bool bExist = CMApp.playerData.m_MyPlayerWingsInfos.ExistSClassWings(m_MyAttackWingsInfo, m_MyBuffWingsInfo);
        if (bExist)
        {
            m_MsgImpossibleMix.gameObject.SetActive(true);
            m_ButtonMix.gameObject.SetActive(false);

            return;
        }

        m_MsgImpossibleMix.gameObject.SetActive(false);
        m_ButtonMix.gameObject.SetActive(true);

        m_ButtonMix.isEnabled = true;
    }

    /// <summary>
    /// Updates the target wings list.
    /// </summary>
    private void UpdateTargetWingsList()
    {
        if (m_SelWingsNodes == null)
        {
            m_SelWingsNodes = new CMUiWingsMixNode[m_nMaxItemCount];
        }

        m_SelWingsNode.gameObject.SetActive(false);

        List<CMDataWingsNode> wingsList = CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList();

        int nWingsIndex = 0;
        int nTreeCount = 0;

        // nWingsIndex carries over between cells, so each cell takes the next matching wing after
        // the previous pick and cells left over get null.
        for (int i = 0; i < m_nMaxItemCount; ++i)
        {
            CMDataWingsNode treeWings = null;

            for (; nWingsIndex < wingsList.Count; ++nWingsIndex)
            {
                if (wingsList[nWingsIndex].m_WingsClass != gEnum.WINGS_CLASS.A)
                {
                    continue;
                }

                if (wingsList[nWingsIndex].m_WingsType != m_TargetWingsType)
                {
                    continue;
                }

                treeWings = wingsList[nWingsIndex];
                // Step past the chosen wing here, because the break skips the loop's own
                // increment.
                ++nWingsIndex;

                ++nTreeCount;

                break;
            }

            if (m_SelWingsNodes[i] == null)
            {
                m_SelWingsNodes[i] = NgObject.CreateGameObject(
                    m_SelWingsNode.transform.parent, m_SelWingsNode.gameObject).GetComponent<CMUiWingsMixNode>();

                // The clone is named by its grid index, which OnClickItem parses back to find the
                // node.
                m_SelWingsNodes[i].name = i.ToString();

                Vector3 localPos = m_SelWingsNodes[i].transform.localPosition;

                // Example: cell 4 is in column 1 and row 1, so it sits 125 units right of and 125
                // units below the template.
                localPos.x += ((i % m_nMaxItemColumn) * 125);
                localPos.y -= ((i / m_nMaxItemColumn) * 125);

                m_SelWingsNodes[i].transform.localPosition = localPos;
            }

            // nTreeCount only grows, so once one wing has been found every later cell is shown
            // too, even with null data; with no matches all cells stay hidden.
            m_SelWingsNodes[i].gameObject.SetActive(nTreeCount > 0);
            m_SelWingsNodes[i].SetMixNode(treeWings);
        }

        m_MsgEmptyTargetWings.gameObject.SetActive((nTreeCount == 0));

        // Any earlier selection highlight is hidden because the grid contents may have changed.
        m_SelectedSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the popup.
    /// </summary>
    public void ClosePopup()
    {
        CMUiMainManager.inst.PlayClickSound();
        gameObject.SetActive(false);

        NcApplicationQuit.inst.SetEventPopupCom(null);
    }

    /// <summary>
    /// Raises the click mix event.
    /// </summary>
    void OnClickMix()
    {
        // The request carries both wing codes and is sent only when both slots are filled; its
        // reply goes to OnResShopMixWings.
        if (m_MyAttackWingsInfo != null && m_MyBuffWingsInfo != null)
        {
            NetworkManager.inst.req_buy_wings(CMApp.playerData.m_UserID,
                (int)m_MyAttackWingsInfo.m_Code, (int)m_MyBuffWingsInfo.m_Code, OnResShopMixWings);
        }
    }

    private void OnResShopMixWings(JsonObject packetResponse)
    {
        // A null response takes a local path that applies and saves the upgrade without any server
        // data.
        if (packetResponse == null)
        {
            ClosePopup();

            gEnum.CHAR_CODE eResultCode = CMApp.playerData.m_MyPlayerWingsInfos.UpgradeSClassWings(m_MyAttackWingsInfo, m_MyBuffWingsInfo);

            CMApp.inst.SaveProfile();

            CMUiMainManager.inst.m_DialogSelectWings.UpdateNodeInfo(eResultCode);

            m_PanelPopupGetInfoWings.ShowGetInfoWings(m_MyAttackWingsInfo, this, "OnCloseGetInfo");
        }
        else
        {
            // The popup closes before the reply is checked, on success and on failure alike.
            ClosePopup();

            ReqBuyWings response = ReqBuyWings.Deserialize(packetResponse);

            if (response.IsSuccess() && response.data != null)
            {
                // On success the server's diamond count, timestamp and wing list replace the local
                // values before the upgrade is applied to the chosen pair.
                CMApp.playerData.m_MyUserInfos.profileSaveDiamond(response.data.COUNT_DIA, true);
                CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = response.data.LAST_TIME;

                CMApp.playerData.m_MyPlayerWingsInfos.OnResUserInfo(response.data.MY_WINGS_LIST);

                CMApp.inst.SaveProfile();

                gEnum.CHAR_CODE eResultCode = CMApp.playerData.m_MyPlayerWingsInfos.UpgradeSClassWings(m_MyAttackWingsInfo, m_MyBuffWingsInfo);

                CMUiMainManager.inst.m_DialogSelectWings.UpdateNodeInfo(eResultCode);

                m_PanelPopupGetInfoWings.ShowGetInfoWings(m_MyAttackWingsInfo, this, "OnCloseGetInfo");
            }
            else
            {
                // On failure only the server's message is shown; the slots and wing data are left
                // unchanged.
                CMUiMainManager.inst.ShowMsgBoxConfirm(response.GetFullDis());
            }
        }
    }

    /// <summary>
    /// Raises the click close event.
    /// </summary>
    void OnClickClose()
    {
        ClosePopup();
    }

    /// <summary>
    /// Raises the close get info event.
    /// </summary>
    void OnCloseGetInfo()
    {
    }

    /// <summary>
    /// Raises the android back event.
    /// </summary>
    protected override void OnAndroidBack()
    {
        // The Android back button acts like the close button.
        OnClickClose();
    }

    /// <summary>
    /// Raises the click item event.
    /// </summary>
    /// <param name="clickItem">Click item.</param>
    protected void OnClickItem(GameObject clickItem)
    {
        // The clicked node's name is its grid index, set when the clone was created.
        m_nSelectIndex = NgConvert.ToInt(clickItem.name, 0);

        m_SelectedSprite.transform.position = clickItem.transform.position;
        m_SelectedSprite.gameObject.SetActive(true);

        CMDataWingsNode selTreeWings = m_SelWingsNodes[m_nSelectIndex].m_myAClassWings;
        // The picked wing goes into the slot for the target type, which also reruns the mix check.
        if (m_TargetWingsType == gEnum.WINGS_TYPE.ATTACK)
        {
            UpdateSelectAttackWings(selTreeWings);
        }
        else
        {
            UpdateSelectBuffWings(selTreeWings);
        }
    }
}
