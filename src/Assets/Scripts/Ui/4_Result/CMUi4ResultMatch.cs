/*
 * Match result screen that shows score and coins, counts the score label up in steps, fills a
 * fixed number of rank rows from the player's match ranking, and returns to the space scene on its
 * own after 10 seconds or on back. ShowResult arms a fresh repeat timer that Update polls; when
 * the timer stops, the exact score is written and the bonus animation paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMUi4ResultMatch : MonoBehaviour
{
    public UIButton m_ButtonMain;
    public UIButton m_ButtonReady;

    public UISlider m_LevelProgressBar;
    public UISprite m_LevelIcon;
    public UILabel m_LabelScore;
    public UILabel m_LabelCoin;
    public UISprite m_SpriteTitleNormal;
    public NcCurveAnimation m_NumAniBonusAni;
    public AudioSource m_NumAniCoinSound;

    public UIGrid m_UIGrid;
    public CMUiRankItemNode m_RankItemNode;
    protected List<CMUiRankItemNode> m_ChildRankItemNode;

    protected NcRepeatTimer m_NumAniScoreRepeatTimer;
    /// <summary>
    /// Number of count-up steps; the shown value is target / count times the current call count.
    /// </summary>
    protected int m_NumAniScoreUpdateCount = 25;
    protected int m_nNumAniTargetScore;

    /// <summary>
    /// Rows always created, even when the ranking list is shorter.
    /// </summary>
    public int m_nRankCount = 4;

    private void Start()
    {
    }

    private void Update()
    {
        if ((m_NumAniScoreRepeatTimer != null) && m_NumAniScoreRepeatTimer.IsEnable())
        {
            if (m_NumAniScoreRepeatTimer.UpdateTimer())
            {
                // Integer division loses the remainder, e.g. target 1234 over 25 steps shows 49
                // per step and reaches 1225, which is why the exact value is written once the
                // timer ends.
                m_LabelScore.text = ((m_nNumAniTargetScore / m_NumAniScoreUpdateCount) * m_NumAniScoreRepeatTimer.GetCallCount()).ToString("n0");
                if (CMApp.playerData.m_bOptionMusic)
                {
                    m_NumAniCoinSound.Play();
                }
            }
            if (!m_NumAniScoreRepeatTimer.IsEnable())
            {
                m_NumAniBonusAni.PauseAnimation();
                m_LabelScore.text = m_nNumAniTargetScore.ToString("n0");
            }
        }
    }

    public void ShowResult(float fCurrentScore, float fCurrentCoin, float fCurrentKey, float fCurrentMaxCombo)
    {
        // Registers this component with the quit handler, which is tied to the OnAndroidBack
        // method below.
        NcApplicationQuit.inst.SetEventMainCom(this);
        gameObject.SetActive(true);

        m_nNumAniTargetScore = (int)fCurrentScore;
        int nCoin = (int)fCurrentCoin;
        if (m_LabelScore != null)
        {
            // Shows the final score immediately; the count-up overwrites it once the timer starts
            // ticking after its 0.6 delay.
            m_LabelScore.text = m_nNumAniTargetScore.ToString("n0");
        }
        if (m_LabelCoin != null)
        {
            m_LabelCoin.text = "$" + nCoin.ToString("n0");
        }
        m_LevelProgressBar.value = 0f;
        m_SpriteTitleNormal.gameObject.SetActive(true);

        m_NumAniBonusAni.ResetAnimation();
        // A new timer on each call restarts the count-up from scratch.
        m_NumAniScoreRepeatTimer = new NcRepeatTimer();
        m_NumAniScoreRepeatTimer.SetRelTimer(0.6f, 0.1f, m_NumAniScoreUpdateCount);

        UpdateRankList();
        // The row template is hidden after the clones are made, so only the copies show in the
        // grid.
        m_RankItemNode.gameObject.SetActive(false);

        // Leaves for the space scene after 10 seconds even without input.
        Invoke("OnClickMain", 10f);
    }

    public void HideResult()
    {
        gameObject.SetActive(false);
    }

    public void UpdateRankList()
    {
        int instCount = 0;
        m_ChildRankItemNode = new List<CMUiRankItemNode>();
        // Old rows are removed first so repeated calls do not stack duplicates.
        NgObject.RemoveAllChildObject(m_UIGrid.gameObject, true);
        List<CMMatchPlayerInfo> rankList = CMApp.playerData.m_MyPlayerMatchInfos.GetMatchPlayerRankList();
        for (int i = 0; i < m_nRankCount; i++)
        {
            GameObject selectedInstObj = NgObject.CreateGameObject(m_UIGrid.gameObject, m_RankItemNode.gameObject);
            selectedInstObj.SetActive(true);
            CMUiRankItemNode selectedInst = selectedInstObj.GetComponent<CMUiRankItemNode>();
            // Rows past the ranking list's length are created but never given data; ranks are
            // 1-based.
            if (i < rankList.Count) selectedInst.SetItem(i + 1, new CMUserScoreInfo { m_UserName = rankList[i].m_UserName });
            // Names rows by index, keeping their order stable for the grid.
            selectedInstObj.name = instCount.ToString();
            m_ChildRankItemNode.Add(selectedInst);
            instCount++;
            
        }
        m_UIGrid.Reposition();
    }

    private void OnClickMain()
    {
        CMApp.inst.LoadSceneSpace();
    }

    private void OnAndroidBack()
    {
        OnClickMain();
    }
}
