/*
 * Runs a paid package shop dialog with three views: a package list, a detail view for one package,
 * and a flash-sale view. Callers open a view through ShowPopupPage or one of the ShowPopupDetail
 * methods, which record the selected package index and a detail type that later decides where
 * closing leads. Buying first goes through AndroidPayManager; after a successful payment the order
 * id is sent to the server with req_pay_com, and the reply updates player data, shows result
 * messages and refreshes which buy button is visible. Messages go to the main UI manager when it
 * exists and otherwise to the game UI manager, except in the flash-sale reply, which calls the
 * main manager directly.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class CMUiPanelDialogShopPackage : CMUiPanelBehaviour
{
    public GameObject	m_PagePackage;
    public GameObject	m_PageDetail;
    public GameObject	m_PageNormal;
    public GameObject	m_PageFlashsale;

    /// <summary>
    /// Package entries indexed by package number; the detail view shows exactly one of them, chosen
    /// by m_nSelectIndex.
    /// </summary>
    public GameObject[] m_PackageList;
    public GameObject	m_BtnBuy;
    /// <summary>
    /// Shown instead of m_BtnBuy when the selected package cannot be bought again (see SetBtnBuy).
    /// </summary>
    public GameObject	m_BtnBuyOk;
    public GameObject	m_BtnBuyFlashsale;
    public GameObject	m_BtnBuyOkFlashsale;
    public UISprite m_flashPackagePrice;
    /// <summary>
    /// Selected package index: -1 while the list view is shown, otherwise the entry shown in
    /// detail; also indexes CMGameConstant.BuyIDPackage and picks the pay point.
    /// </summary>
    protected int	m_nSelectIndex;
    /// <summary>
    /// When true, closing the detail view returns to the package list instead of closing the
    /// dialog.
    /// </summary>
    protected bool	m_bDetailBackToPackageList;
    /// <summary>
    /// Holds the server INFO text between the success message and the follow-up message box.
    /// </summary>
    protected string m_info;
    /// <summary>
    /// Decides which dialog OnClickClose opens after closing; None means the plain close path.
    /// </summary>
    private DialogShopDetailType	ShowDetailType;

    private void Awake()
    {
        // Under the 20 RMB payment limit, list entries 3 and 4 are hidden and entries 0 to 2 are
        // each shifted 226 units right along x.
        if(GameChannelControl.PAYMENT_LIMIT_20RMB())
        {
            m_PagePackage.transform.FindChild("List/3").gameObject.SetActive(false);
            m_PagePackage.transform.FindChild("List/4").gameObject.SetActive(false);

            m_PagePackage.transform.FindChild("List/0").gameObject.transform.localPosition += new Vector3(226.0f, 0.0f, 0.0f);
            m_PagePackage.transform.FindChild("List/1").gameObject.transform.localPosition += new Vector3(226.0f, 0.0f, 0.0f);
            m_PagePackage.transform.FindChild("List/2").gameObject.transform.localPosition += new Vector3(226.0f, 0.0f, 0.0f);
        }
    }

    // Use this for initialization
    void Start ()
    {
    }
	
    // Update is called once per frame
    void Update () 
    {
	    
    }

    public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
    {
        // nArgIndex is read as a promotion type: BALANCE_OF_POWER_SET opens the flash-sale view,
        // and any other value opens the package list.
        var targetType = (NetworkManager.GAME_VALUE_PROMOTION_PLUG)nArgIndex;
        switch (targetType)
        {
            case NetworkManager.GAME_VALUE_PROMOTION_PLUG.BALANCE_OF_POWER_SET:
                {
                    ShowPopopFlashsale();
                }
                break;

            default:
                ShowPopupPackage();
                break;
        }
    }

    public void ShowPopopFlashsale()
    {
        ShowDetailType = DialogShopDetailType.None;
        m_PageFlashsale.SetActive(true);
        m_PageNormal.SetActive(false);
        m_bDetailBackToPackageList = false;
        SetBtnBuyFlashsale();
        base.ShowPopupPage();
    }

    public void ShowPopupPackage()
    {
        ShowDetailType = DialogShopDetailType.None;
        m_PageFlashsale.SetActive(false);
        m_PageNormal.SetActive(true);
        m_PagePackage.SetActive(true);
        m_PageDetail.SetActive(false);
        m_bDetailBackToPackageList = false;
        // Resetting to -1 makes SetBtnBuy skip its update and PayPointIdByIndex return null until
        // a package is picked.
        m_nSelectIndex = -1;
        base.ShowPopupPage();
    }

    public void		ShowPopupDetail(int nSelectIndex, bool bIsBackToPackage)
    {
        // Closing first hides this object; ShowPopupDetailInner then opens it again through
        // base.ShowPopupPage.
        if(bIsBackToPackage == true)
        {
            SimpleClosePopup();
        }

        m_bDetailBackToPackageList = bIsBackToPackage;
        ShowPopupDetailInner(nSelectIndex);
        // Set after the inner call, so closing this detail view always takes the None branch of
        // OnClickClose.
        ShowDetailType = DialogShopDetailType.None;
    }

    public void ShowPopupDetailUnlimitWithType(DialogShopDetailType type)
    {
        ShowDetailType = type;
        // Always shows package entry 1; the given type only changes where closing leads.
        ShowPopupDetailInner(1);
        CMUiMainManager.inst.SetShopShow(true);
    }

    public void ShowPopupDetailPayCheapWithType(DialogShopDetailType type)
    {
        ShowDetailType = type;
        // Always shows package entry 2.
        ShowPopupDetailInner(2);
        CMUiMainManager.inst.SetShopShow(true);
    }

    public void ShowPopupDetailTHXDInUnlockSlot()
    {
        ShowDetailType = DialogShopDetailType.THXDInUnlockSlot;
        // Always shows package entry 0.
        ShowPopupDetailInner(0);
        CMUiMainManager.inst.SetShopShow(true);
    }

    public void ShowPopupDetailInBuyDiaWithPackageIndex(int index)
    {
        ShowDetailType = DialogShopDetailType.PackageInBuyDia;
        ShowPopupDetailInner(index);
        CMUiMainManager.inst.SetShopShow(true);
    }

    public void ShowPopupDetailInBuyCharWithPackageIndex(int index)
    {
        ShowDetailType = DialogShopDetailType.PackageInBuyChar;
        ShowPopupDetailInner(index);
        CMUiMainManager.inst.SetShopShow(true);
    }

    private void	ShowPopupDetailInner(int nSelectIndex)
    {
        m_PageFlashsale.SetActive(false);
        m_PageNormal.SetActive(true);
        m_PagePackage.SetActive(false);
        m_PageDetail.SetActive(true);

        m_nSelectIndex = nSelectIndex;
        int nIndex = m_PackageList.Length;
        // Pre-decrement walks indices Length-1 down to 0, so with 5 entries it hides 4, 3, 2, 1, 0
        // before the chosen one is shown.
        while(--nIndex >= 0)
        {
            m_PackageList[nIndex].SetActive(false);
        }

        // nSelectIndex must be a valid index of m_PackageList, otherwise this indexing throws.
        m_PackageList[nSelectIndex].SetActive(true);

        SetBtnBuy();
        base.ShowPopupPage();
    }

    public override void SimpleClosePopup()
    {
        // Only acts while the object is active, so repeated calls play no extra click sound.
        if(gameObject.activeSelf)
        {
            PlayClickSound();
            gameObject.SetActive(false);
            NcApplicationQuit.inst.RemoveComponet(this);
        }
    }

    public void		OnClickPackage(GameObject clickItem)
    {
        PlayClickSound();
        // The clicked object's name is parsed as the package index, so an item named "2" opens
        // detail for package 2 with return-to-list enabled.
        ShowPopupDetail(NgConvert.ToInt(clickItem.name), true);
    }

    public void		OnClickClose()
    {
        if(ShowDetailType == DialogShopDetailType.None)
        {
            // Back-to-list case: closes the detail view and reopens the list, which also resets
            // the selection to -1.
            if(true == m_bDetailBackToPackageList)
            {
                SimpleClosePopup();
                ShowPopupPackage();
            }
            else
            {
                if(CMUiMainManager.inst != null)
                {
                    CMUiMainManager.inst.OnClickClosePopup();
                }else
                {
                    SimpleClosePopup();
                }
            }

            // In the in-game UI the end-game screen is shown again after any None-type close.
            if(CMUiGameManager.inst != null)
            {
                CMUiGameManager.inst.ShowEndGame();
            }
        }
        else if(ShowDetailType == DialogShopDetailType.UnlimitInWing)
        {
            SimpleClosePopup();
            CMUiMainManager.inst.ShowDialogShopWing();
        }
        else if(ShowDetailType == DialogShopDetailType.UnlimitInUpgrade)
        {
            SimpleClosePopup();
            CMUiMainManager.inst.ShowDialogShopCoin();
        }
        else if(ShowDetailType == DialogShopDetailType.UnlimitInCoin)
        {
            SimpleClosePopup();
            CMUiMainManager.inst.ShowDialogShopCoin();
        }
        else if(ShowDetailType == DialogShopDetailType.PayCheapInSelectWing)
        {
            SimpleClosePopup();
            CMUiMainManager.inst.SimpleShowDiaShop();
        }
        else if(ShowDetailType == DialogShopDetailType.THXDInUnlockSlot)
        {
            SimpleClosePopup();
            CMUiMainManager.inst.SimpleShowDiaShop();
        }
        else if(ShowDetailType == DialogShopDetailType.PackageInBuyDia)
        {
            SimpleClosePopup();
            CMUiMainManager.inst.SimpleShowDiaShop();
        }
        else if(ShowDetailType == DialogShopDetailType.PackageInBuyChar)
        {
            SimpleClosePopup();
            CMUiMainManager.inst.SimpleShowDiaShop();
        }
        else if(ShowDetailType == DialogShopDetailType.PayCheapInByWand)
        {
            SimpleClosePopup();
            CMUiMainManager.inst.SimpleShowDiaShop();
        }
    }

    /// <summary>
    /// The Android back key follows the same routing as the close button.
    /// </summary>
    protected override void OnAndroidBack()
    {
        OnClickClose();
    }

    public void		OnClickBuy()
    {
        DoAndroidBuyPackage();
    }

    public void     OnClickBuyFalshsale()
    {
        DoAndroidBuyFlashSale();
    }

    private void DoAndroidBuyPackage()
    {
        CMGameConstant.PayPoint payPoint = PayPointIdByIndex();
        // A null pay point means no valid package is selected, so nothing is charged.
        if(payPoint == null)
        {
            return;
        }

        // In the editor the purchase stops here, so no payment or server request happens.
        if(Application.isEditor)
        {
            return;
        }

        AndroidPayManager.DoPay(payPoint.PointId, resp =>
        {
            if(resp.IsSuccess())
            {
                // The original cost value is read again when payment succeeds and sent to the
                // server with the paid amount.
                var cost_org = CMPlatformHelper.GetCostOrg();

                // A null order id is sent as an empty string.
                DoBuyPackage(payPoint.Money, resp.OrderId ?? string.Empty, cost_org);
            }
            else
            {
                CMPlatformHelper.ToastMessage(
                    CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.PAY_FAIL)
                );
            }
        });
    }

    // 특별 할인 이벤트
    private void DoAndroidBuyFlashSale()
    {
        CMGameConstant.PayPoint payPoint = PayPointIdFlashSale();
        if(payPoint == null)
        {
            return;
        }

        if(Application.isEditor)
        {
            return;
        }

        AndroidPayManager.DoPay(payPoint.PointId, resp =>
        {
            if(resp.IsSuccess())
            {
                var cost_org = CMPlatformHelper.GetCostOrg();

                DoBuyFlashSale(payPoint.Money, resp.OrderId ?? string.Empty, cost_org);
            }
            else
            {
                CMPlatformHelper.ToastMessage(
                    CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.PAY_FAIL)
                );
            }
        });
    }

    /// <summary>
    /// Maps package indices 0 to 4 to their pay points; any other index, including -1, is logged
    /// and returns null.
    /// </summary>
    private CMGameConstant.PayPoint PayPointIdByIndex()
    {
        switch(m_nSelectIndex)
        {
        case 0: return CMGameConstant.PayPoint.Gift0(CMPlatformHelper.GetCostOrg());
        case 1: return CMGameConstant.PayPoint.Gift1(CMPlatformHelper.GetCostOrg());
        case 2: return CMGameConstant.PayPoint.Gift2(CMPlatformHelper.GetCostOrg());
        case 3: return CMGameConstant.PayPoint.Gift3(CMPlatformHelper.GetCostOrg());
        case 4: return CMGameConstant.PayPoint.Gift4(CMPlatformHelper.GetCostOrg());
        default:
            Debug.LogError("error selectIndex: " + m_nSelectIndex);
            return null;
        }
    }

    /// <summary>
    /// Flash sale always uses the SpecialDia10 pay point, whatever package is selected.
    /// </summary>
    private CMGameConstant.PayPoint PayPointIdFlashSale()
    {
        return CMGameConstant.PayPoint.SpecialDia10(CMPlatformHelper.GetCostOrg());
    }

    private void DoBuyPackage(Int32 cost_rmb, string cost_key, Int32 cost_org)
    {
        const Int32 cost_mode = 1; // 서버로 보내는 값이 1일때 인증 받은 상품, 2일때 그렇지 않은 경우 상수로 처리
        NetworkManager.inst.req_pay_com(CMApp.playerData.m_UserID,
                                        (int)NetworkManager.PAYMENT_TYPE.PACKAGE,
                                        CMGameConstant.BuyIDPackage[m_nSelectIndex],
                                        cost_rmb,
                                        cost_key,
                                        cost_org,
                                        cost_mode,
                                        0,
                                        (result) =>
        {
            // A null result or a reply without data falls through to the generic payment-failure
            // message below.
            if(result != null)
            {
                var resp_result = RespPaycom.Deserialize(result);
                if(resp_result.data != null)
                {
                    if(resp_result.IsSuccess())
                    {
                        CMApp.playerData.OnRespPackage(resp_result);

                        var info = resp_result.data.INFO;
                        var desc = CMLocalManager.inst.GetLocalText(
                            CMLocalManager.TEXT_ID.PAY_SUCCESS
                        );

                        // With a non-empty INFO text, the success message is shown first and INFO
                        // appears after it is confirmed, through ShowMsgBoxConfirm2 and
                        // ShowMsgBoxConfirm3.
                        if(info != null && info.Length > 0)
                        {
                            ShowMsgBoxConfirm2(desc, info);
                        }
                        else
                        {
                            ShowMsgBoxConfirm(desc);
                        }
                    }
                    else if(resp_result.code == 411)
                    {
                        ShowMsgBoxConfirm(
                            CMLocalManager.inst.GetLocalText(
                                CMLocalManager.TEXT_ID.MSG_PACKAGE_UPPERLIMIT
                            )
                        );
                    }
                    else
                    {
                        ShowMsgBoxConfirm(resp_result.GetFullDis());
                    }

                    // Runs after every reply with data, so the buy or owned button reflects the
                    // updated purchase count.
                    SetBtnBuy();

                    return;
                }
            }

            ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(
                CMLocalManager.TEXT_ID.PAY_FAIL
            ));
        });
    }

    /// <summary>
    /// Same reply handling as DoBuyPackage, but for the flash-sale product, with its own
    /// upper-limit text and buttons.
    /// </summary>
    private void DoBuyFlashSale(Int32 cost_rmb, string cost_key, Int32 cost_org)
    {
        const Int32 cost_mode = 1; // 서버로 보내는 값이 1일때 인증 받은 상품, 2일때 그렇지 않은 경우 상수로 처리
        NetworkManager.inst.req_pay_com(CMApp.playerData.m_UserID,
                                        (int)NetworkManager.PAYMENT_TYPE.PACKAGE,
                                        CMGameConstant.BuyIDFlashSale,
                                        cost_rmb,
                                        cost_key,
                                        cost_org,
                                        cost_mode,
                                        0,
                                        (result) =>
        {
            if(result != null)
            {
                var resp_result = RespPaycom.Deserialize(result);
                if(resp_result.data != null)
                {
                    if(resp_result.IsSuccess())
                    {
                        CMApp.playerData.OnRespPackage(resp_result);

                        CMUiMainManager.inst.ShowMsgBoxConfirm(
                            CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.PAY_SUCCESS)
                        );
                    }
                    else if(resp_result.code == 411)
                    {
                        CMUiMainManager.inst.ShowMsgBoxConfirm(
                            CMLocalManager.inst.GetLocalText(
                                CMLocalManager.TEXT_ID.MSG_FLASHSALE_UPPERLIMIT
                            )
                        );
                    }
                    else
                    {
                        CMUiMainManager.inst.ShowMsgBoxConfirm(resp_result.GetFullDis());
                    }

                    SetBtnBuyFlashsale();

                    return;
                }
            }

            CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(
                CMLocalManager.TEXT_ID.PAY_FAIL
            ));
        });
    }

    /// <summary>
    /// Falls back to the game UI manager when the main UI manager does not exist; plays nothing if
    /// neither exists.
    /// </summary>
    private void PlayClickSound()
    {
        if(CMUiMainManager.inst != null)
        {
            CMUiMainManager.inst.PlayClickSound();
        }
        else if(CMUiGameManager.inst != null)
        {
            CMUiGameManager.inst.PlayClickSound();
        }
    }

    private void ShowMsgBoxConfirm(System.String msg)
    {
        if(CMUiMainManager.inst != null)
        {
            CMUiMainManager.inst.ShowMsgBoxConfirm(msg);
        }
        else if(CMUiGameManager.inst != null)
        {
            CMUiGameManager.inst.ShowMsgBoxConfirm(msg);
        }
    }

    /// <summary>
    /// Stores msg2 for the second box and registers ShowMsgBoxConfirm3 on this panel, by name, as
    /// the confirm callback.
    /// </summary>
    private void ShowMsgBoxConfirm2(System.String msg1, System.String msg2)
    {
        m_info = msg2;

        if(CMUiMainManager.inst != null)
        {
            CMUiMainManager.inst.ShowMsgBoxConfirm(msg1, this, "ShowMsgBoxConfirm3");
        }
        else if(CMUiGameManager.inst != null)
        {
            CMUiGameManager.inst.ShowMsgBoxConfirm(msg1, this, "ShowMsgBoxConfirm3");
        }
    }

    /// <summary>
    /// Named as the confirm callback in ShowMsgBoxConfirm2; shows the INFO text stored there.
    /// </summary>
    private void ShowMsgBoxConfirm3()
    {
        ShowMsgBoxConfirm(m_info);
    }

    private void		SetBtnBuy()
    {
        // Out-of-range indices, such as -1 in the list view, leave both buttons unchanged.
        if(m_nSelectIndex < 0 || m_nSelectIndex >= CMGameConstant.BuyIDPackage.Length)
        {
            return;
        }

        // Exactly one of the two buttons is active: buy when another purchase is allowed,
        // otherwise the owned button.
        var canBuy = CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(
            CMGameConstant.BuyIDPackage[m_nSelectIndex]
        );
        m_BtnBuy.SetActive(canBuy);
        m_BtnBuyOk.SetActive(!canBuy);
    }

    private void    SetBtnBuyFlashsale()
    {
        var canBuy = CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(
            CMGameConstant.BuyIDFlashSale
        );
        m_BtnBuyFlashsale.SetActive(canBuy);
        m_BtnBuyOkFlashsale.SetActive(!canBuy);
    }
}
