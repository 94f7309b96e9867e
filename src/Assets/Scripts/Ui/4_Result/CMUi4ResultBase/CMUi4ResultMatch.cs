using UnityEngine;
using System.Runtime.CompilerServices;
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
    protected int m_NumAniScoreUpdateCount = 25;
    protected int m_nNumAniTargetScore;

    public int m_nRankCount = 4;

    private void Start()
    {
    }

    private void Update()
    {
        if ((this.m_NumAniScoreRepeatTimer != null) && this.m_NumAniScoreRepeatTimer.IsEnable())
        {
            if (this.m_NumAniScoreRepeatTimer.UpdateTimer())
            {
                this.m_LabelScore.text = ((this.m_nNumAniTargetScore / this.m_NumAniScoreUpdateCount) * this.m_NumAniScoreRepeatTimer.GetCallCount()).ToString("n0");
                if (CMApp.playerData.m_bOptionMusic)
                {
                    this.m_NumAniCoinSound.Play();
                }
            }
            if (!this.m_NumAniScoreRepeatTimer.IsEnable())
            {
                this.m_NumAniBonusAni.PauseAnimation();
                this.m_LabelScore.text = this.m_nNumAniTargetScore.ToString("n0");
            }
        }
    }

    public void ShowResult(float fCurrentScore, float fCurrentCoin, float nCurrentKey, float nCurrentMaxCombo)
    {
        NcApplicationQuit.inst.SetEventMainCom(this);
        base.gameObject.SetActive(true);

        this.m_nNumAniTargetScore = (int)fCurrentScore;
        int num = (int)fCurrentCoin;
        if (this.m_LabelScore != null)
        {
            this.m_LabelScore.text = this.m_nNumAniTargetScore.ToString("n0");
        }
        if (this.m_LabelCoin != null)
        {
            this.m_LabelCoin.text = "$" + num.ToString("n0");
        }
        this.m_LevelProgressBar.value = 0f;
        this.m_SpriteTitleNormal.gameObject.SetActive(true);

        this.m_NumAniBonusAni.ResetAnimation();
        this.m_NumAniScoreRepeatTimer = new NcRepeatTimer();
        this.m_NumAniScoreRepeatTimer.SetRelTimer(0.6f, 0.1f, this.m_NumAniScoreUpdateCount);

        UpdateRankList();
        this.m_RankItemNode.gameObject.SetActive(false);

        Invoke("OnClickMain", 10f);
    }

    public void HideResult()
    {
        base.gameObject.SetActive(false);
    }

    public void UpdateRankList()
    {
        int instCount = 0;
        this.m_ChildRankItemNode = new List<CMUiRankItemNode>();
        NgObject.RemoveAllChildObject(this.m_UIGrid.gameObject, true);
        List<CMMatchPlayerInfo> rankList = CMApp.playerData.m_MyPlayerMatchInfos.GetMatchPlayerRankList();
        for (int i = 0; i < m_nRankCount; i++)
        {
            GameObject selectedInstObj = NgObject.CreateGameObject(this.m_UIGrid.gameObject, this.m_RankItemNode.gameObject);
            selectedInstObj.SetActive(true);
            CMUiRankItemNode selectedInst = selectedInstObj.GetComponent<CMUiRankItemNode>();
            if (i < rankList.Count) selectedInst.SetItem(i + 1, new CMUserScoreInfo { m_UserName = rankList[i].m_UserName });
            selectedInstObj.name = instCount.ToString();
            this.m_ChildRankItemNode.Add(selectedInst);
            instCount++;
            
        }
        this.m_UIGrid.Reposition();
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
