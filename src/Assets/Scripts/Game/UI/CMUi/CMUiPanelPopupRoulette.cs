/*
 * Runs a reward roulette popup that spends keys to spin a wheel and then shows the prize.
 * OnClickStart deducts the key cost locally, starts a long placeholder spin and sends a turntable
 * request. The response callback picks the prize from the server result, or from a weighted local
 * roll if there is none. It then aims the wheel at that prize's slot and restarts the animation.
 * Update polls for the end of the animation, and OnEndRoulette then schedules OnShowResult, which
 * applies server totals to the profile and opens the get-info popup.
 */
using UnityEngine;
using SimpleJson;

public class CMUiPanelPopupRoulette : CMUiPanelBehaviour
{
    public enum ITEM_TYPE
    {
        COIN = 0,
        DIA,
        ITEM,
    }

    /// <summary>
    /// Wheel slots in order; each value indexes the factor, count, real, realcount and posX tables
    /// in OnClickStart, and NONE means no prize has been chosen yet.
    /// </summary>
    protected enum ROULETTE_ITEM
    {
        NONE = -1,
        SILVER_50 = 0,	// 硬幣×50
        DIA_5,			// 鑽石×5
        SILVER_100,		// 硬幣×100
        GOLDSACK_100,	// 金幣袋×100
        SILVER_200,		// 硬幣×200
        GOLDSACK_50,	// 金幣袋×50
        GOLD_50,		// 金幣×50
        ITEM_TELEPORT,	// 瞬間移動腳賬
        GOLD_100,		// 金幣×100
        ITEM_WARP,		// 掃除道具
    }

    /// <summary>
    /// Set nowhere in this class.
    /// </summary>
    protected int m_nSelectIndex;

    public UILabel m_LabelKeyNum;
    public UILabel m_LabelButtonNum;
    public NcCurveAnimation m_RouletteAnimation;
    public UIButton m_CloseButton;
    public UIButton m_StartButton;

    /// <summary>
    /// Keys spent per spin; the start button stays disabled while the player holds fewer than this.
    /// </summary>
    public int m_nKeyCost = 1;

    public CMUiPanelPopupGetInfo m_PanelPopupGetInfoItem;

    protected bool m_bStartRoulette;
    /// <summary>
    /// The chosen slot is used as an index into the lookup tables and is also passed to the
    /// get-info popup as an int.
    /// </summary>
    protected ROULETTE_ITEM m_Result;
    protected int m_nResultCount;

    protected ITEM_TYPE m_ResultReal;
    protected int m_nResultRealCount;

	/// <summary>
	/// Null when the request returned nothing; OnShowResult then skips the profile update and shows
	/// only the locally chosen prize.
	/// </summary>
	protected RespTurntable m_TurntableResult;
    protected int m_MissionId;

    /// <summary>
    /// Checks for the end of the spin every frame; OnEndRoulette clears m_bStartRoulette, so the
    /// end is handled only once per spin.
    /// </summary>
    private void Update()
    {
        if (m_bStartRoulette && m_RouletteAnimation.IsEndAnimation())
        {
            OnEndRoulette();
        }

    }

    public override void ShowPopupPage()
    {
        base.ShowPopupPage();

        // Keeps the wheel still until a spin starts; OnStartRoulette enables it again.
        m_RouletteAnimation.enabled = false;
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        m_CloseButton.gameObject.SetActive(!m_bStartRoulette);
        // Start is allowed only when no spin is running and the cached key count covers the cost.
        m_StartButton.isEnabled = !m_bStartRoulette && m_nKeyCost <= CMApp.playerData.m_MyUserInfos.m_nKey;
        m_LabelKeyNum.text = CMApp.playerData.m_MyUserInfos.m_nKey.ToString();
        m_LabelButtonNum.text = m_nKeyCost.ToString();
    }

    protected void OnClickStart(GameObject clickItem)
    {
        // The key is deducted locally before the request; OnShowResult later overwrites it with
        // the server's COUNT_KEY when data came back.
        CMApp.playerData.m_MyUserInfos.profileSaveKey(CMApp.playerData.m_MyUserInfos.m_nKey - m_nKeyCost);

        m_MissionId = CMApp.playerData.m_MyPlayerMissionInfos.GetMssionID(CMConfigInfo.TASK_TYPE.KEY);
		NetworkManager.inst.req_turntable(CMApp.playerData.m_UserID, m_MissionId, result =>
        {
            // Local roll weights add up to 100, so any roll from 0 to 99 lands in a slot.
            int[] factor = new int[] { 18, 3, 16, 3, 14, 6, 12, 9, 10, 9};
            int[] count = new int[] { 100, 5, 100, 100, 200, 50, 50, 1, 100, 1 };
            ITEM_TYPE[] real = new ITEM_TYPE[] { ITEM_TYPE.COIN, ITEM_TYPE.DIA, ITEM_TYPE.COIN, ITEM_TYPE.COIN, ITEM_TYPE.COIN, ITEM_TYPE.COIN, ITEM_TYPE.COIN, ITEM_TYPE.ITEM, ITEM_TYPE.COIN, ITEM_TYPE.ITEM };
            // Amounts shown beside the wheel amounts; for example, slot GOLDSACK_100 shows 100 on
            // the wheel but passes 10000 as its real amount.
            int[] realcount = new int[] { 100, 5, 100, 10000, 200, 5000, 500, 1, 1000, 1 };

            m_Result = ROULETTE_ITEM.NONE;
            m_TurntableResult = null;
			if (result != null)
			{
				m_TurntableResult = RespTurntable.Deserialize(result);
				if (m_TurntableResult.IsSuccess() && m_TurntableResult.data != null)
				{
					// The server's RESULT is 1-based, so 1 maps to SILVER_50; a RESULT of 0 yields
					// NONE and falls through to the local roll.
					m_Result = (ROULETTE_ITEM)(m_TurntableResult.data.RESULT - 1);
				}
			}
			// fallback to generate random result
			if (m_Result == ROULETTE_ITEM.NONE)
			{
				// Walks the cumulative weights: a roll of 25 passes 18 and 21, then lands under
				// 37, so slot 2 (SILVER_100) is chosen.
				int nRoll = Random.Range(0, 100);
				int range = 0;
				for (int i = 0; i < factor.Length; ++i)
				{
					range += factor[i];
				
					if (nRoll < range)
					{
						m_Result = (ROULETTE_ITEM)i;
						break;
					}
				}
			}
			m_nResultCount = count[(int)m_Result];
			m_nResultRealCount = realcount[(int)m_Result];
			m_ResultReal = real[(int)m_Result];
		
			// Eleven boundaries for ten slots: slot i spans posX[i] to posX[i+1].
			float[] posX = new float[] { -29.0f, 31.0f, 51.0f, 106.0f, 129.0f, 181.0f, 204.0f, 245.0f, 270.0f, 304.0f, 331.0f };
			float randomGap = 4.0f;
		
			// Picks a point inside the slot, skipping its first 4 units; for slot 2 this is
			// Random.Range(55, 106).
			float pos = Random.Range(posX[(int)m_Result] + randomGap, posX[(int)m_Result + 1]);
			// Four full 360 turns plus the slot offset, so the wheel spins before it stops on the
			// prize.
			m_RouletteAnimation.GetCurveInfo(0).m_fValueScale = 360.0f * 4.0f + pos;
			
			m_RouletteAnimation.m_fDurationTime = 6.0f;

			OnStartRoulette();
        });
		
		// Until the response arrives, the wheel runs with ten times the duration and rotation
		// scale, so it keeps turning while the request is pending; the callback sets a 6 second
		// duration and restarts the spin.
		m_RouletteAnimation.m_fDurationTime *= 10.0f;
		m_RouletteAnimation.GetCurveInfo(0).m_fValueScale = m_RouletteAnimation.GetCurveInfo(0).m_fValueScale * 10;
		
        OnStartRoulette();
        UpdateInfo();
    }

    private void OnStartRoulette()
    {
        m_bStartRoulette = true;
        // Blocks the Android back button until the wheel stops.
        m_bAndoridBackLockState = true;

        m_RouletteAnimation.enabled = true;
        m_RouletteAnimation.ResetAnimation();
    }

    private void OnEndRoulette()
    {
        m_bStartRoulette = false;
        m_bAndoridBackLockState = false;

        // Waits half a second after the wheel stops before showing the prize.
        Invoke("OnShowResult", 0.5f);
    }



    private void OnShowResult()
    {
		if (m_TurntableResult != null && m_TurntableResult.data != null)
		{
			// 本地存檔
			CMApp.playerData.m_MyUserInfos.profileSaveCoin(m_TurntableResult.data.COUNT_COIN, true);
	        CMApp.playerData.m_MyUserInfos.profileSaveDiamond(m_TurntableResult.data.COUNT_DIA, true);
			CMApp.playerData.m_MyUserInfos.profileSaveKey(m_TurntableResult.data.COUNT_KEY);
			CMApp.playerData.m_MyUserInfos.profileSaveEnergy(m_TurntableResult.data.COUNT_ENERGY, true);
			// Item count is reset to the server's total for the returned item code, not added to
			// the local count.
			CMApp.playerData.m_MyPlayerItemInfos.ResetPlayerItemCount((gEnum.SHOPITEM_CODE)m_TurntableResult.data.ITEM_CODE, m_TurntableResult.data.ITEM_COUNT);
	        CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = m_TurntableResult.data.LAST_TIME;
	        CMApp.playerData.m_MyPlayerMissionInfos.SetMissionSum(m_MissionId, m_TurntableResult.data.MISSION_SUM);
	
	        CMApp.inst.SaveProfile();
	        CMUiMainManager.inst.m_MainTop.UpdateMoneyAndDiamond();
		}
		
        // The get-info popup calls OnHideResult on this panel when it closes.
        m_PanelPopupGetInfoItem.ShowGetInfoItem((int)m_Result, m_nResultCount, m_ResultReal, m_nResultRealCount, this, "OnHideResult");
        UpdateInfo();
    }

    private void OnHideResult()
    {
    }

    private void OnClickClose()
    {
        CMUiMainManager.inst.PlayClickSound();
		this.gameObject.SetActive(false);
		NcApplicationQuit.inst.SetEventPopupCom(null);
    }

    protected override void OnAndroidBack()
    {
        if (!m_bAndoridBackLockState)
        {
            OnClickClose();
        }
    }
}
