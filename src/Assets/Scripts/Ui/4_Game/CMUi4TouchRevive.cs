/*
 * Runs the revive offer shown when a run can continue. ShowTouchRevive opens the offer page and
 * fills its score, price and bonus labels, darkens the map, and pauses the game after 0.4 seconds.
 * The diamond button revives for free when the OVER tutorial check passes, pays with diamonds when
 * there are enough, and otherwise switches to the purchase page. OnClickBack returns from that
 * page and OnClickPay starts a store purchase. HideResult undoes the dimming and the pause.
 */
using UnityEngine;


public class CMUi4TouchRevive : MonoBehaviour 
{
    public GameObject   m_revive_base;
    public GameObject   m_pay_base;
    public GameObject   m_pay_base_ios;

    public UILabel      m_revive_score_info;
    public UILabel      m_revive_dia_count;
    public UILabel      m_revive_bonus_info;
    
    public bool IsShow()
    {
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Always opens on the revive page with both purchase pages hidden.
    /// </summary>
    public void ShowTouchRevive()
    {
        gameObject.SetActive (true);
        m_revive_base.SetActive (true);
        m_pay_base.SetActive (false);
        m_pay_base_ios.SetActive (false);

        m_revive_score_info.text = CMGameSystem.inst.GetReliveScoreInfo ();

        // When the OVER tutorial check passes, the price shows 0 with a fixed label, matching the
        // free branch in OnClickDia.
        if (CMApp.playerData.CheckMainTutorial (TUTORIAL_ID.OVER))
        {
            m_revive_dia_count.text = "0";
            m_revive_bonus_info.text = "免费复活";
        }
        else
        {
            m_revive_dia_count.text = CMGameSystem.inst.GetCurrentReliveCost ().ToString ();
            m_revive_bonus_info.text = CMGameSystem.inst.GetCurrentReliveBonusInfo ();
        }
        
        CMMapSystem.inst.SetMapBright (false);
        CMUiGameManager.inst.ShowSkillButton (false);
        
        Invoke ("PauseGame" , 0.4f);
    }

    public void HideResult()
    {
        // Cancelling the pending PauseGame keeps a panel closed within 0.4 seconds from pausing
        // the game afterwards.
        if (!gameObject.activeSelf) return;
        CancelInvoke ("PauseGame");
        gameObject.SetActive(false);
        CMMapSystem.inst.SetMapBright(true);
        CMUiGameManager.inst.SetPauseGame (false, false);
    }

    private void PauseGame()
    {
        CMUiGameManager.inst.SetPauseGame (true, false);
    }

    // Use this for initialization
    void Start () 
    {
        
    }

    // Update is called once per frame
    void Update () 
    {
        
    }

    public void OnClickDia()
    {
        CMPlayerData pdata = CMApp.playerData;
        gEnum.CHAR_CODE code = (gEnum.CHAR_CODE)pdata.m_MyUserInfos.m_CurrentCharCode;

        CMGameSystem gsys = CMGameSystem.inst;

        CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent ("new_first_revive");

        // The same tutorial check as in ShowTouchRevive decides the path. If the cost exceeds the
        // diamonds held, the panel stays open and switches to the purchase page.
        if (pdata.CheckMainTutorial (TUTORIAL_ID.OVER))
        {
            HideResult ();
            CMUiGameManager.inst.ShowSkillButton (true);
            gsys.DoFreeRevive (code);
        }
        else if (gsys.GetCurrentReliveCost() > pdata.m_MyUserInfos.m_nDiamond)
        {
            m_revive_base.SetActive (false);
            m_pay_base.SetActive (true);
        }
        else
        {
            HideResult ();
            CMUiGameManager.inst.ShowSkillButton (true);
            gsys.StartTouchRevive (code);
        }
    }

    public void OnClickEnd()
    {
        HideResult ();
        CMGameSystem.inst.OnEndGame ();
    }

    public void OnClickBack()
    {
        m_revive_base.SetActive (true);
        m_pay_base.SetActive (false);
        m_pay_base_ios.SetActive (false);
    }

    /// <summary>
    /// Does nothing in the editor; in a build the purchase callback ignores its result, so the
    /// panel stays as it is.
    /// </summary>
    public void OnClickPay()
    {
        if (Application.isEditor)
        {
            Debug.Log ("not support in editor");
            return;
        }

        gEnum.CHAR_CODE code = (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentCharCode;

        CMGameSystem.inst.StartTouchReviveForAndroidOrIOS (code, delegate(bool success) {
        });
    }
}
