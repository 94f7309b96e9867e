/*
 * Stage result screen that shows coins, a key-based progress bar, max combo and stored high score,
 * then counts the score label up in steps. ShowResult keeps the stage record and arms a repeat
 * timer; Update polls it and, when it stops, fades in the high score title if the record was
 * renewed and writes the exact score. All buttons and back lead to the space scene.
 */
using UnityEngine;

//リザルト ステージモード

public class CMUi4ResultStage : MonoBehaviour
{
	public UIButton		m_ButtonMain;
	public UIButton		m_ButtonReady;
	
	public UISlider		m_StartProgressBar; //スター進行バー
	public UILabel		m_LabelScore;
	public UILabel		m_LabelCoin;
    public UILabel      m_LabelMaxCombo;
    public UILabel      m_LabelHighScore;
	public UISprite 	m_SpriteTitleNormal;
	public UISprite 	m_SpriteTitleHighScore;
	
    public UISlider     m_SliderStar;  //スター数(ベーススター)
    public UISlider     m_SliderHighStar; //ハイスコアスター

	public NcCurveAnimation	m_NumAniBonusAni;

	/// <summary>
	/// Recreated on each ShowResult; null until the screen is first shown, which Update checks.
	/// </summary>
	protected NcRepeatTimer m_NumAniScoreRepeatTimer;
	/// <summary>
	/// Count-up steps; each step shows target / 25 times the call count.
	/// </summary>
	protected int			m_NumAniScoreUpdateCount	= 25;
	protected int			m_nNumAniTargetScore;

    /// <summary>
    /// Stage record kept so Update can check for a renewed high score when counting ends.
    /// </summary>
    protected CMMyDataStageNode m_StageMyInfo;

    public AudioSource m_NumAniCoinSound;

	//----------------------------------------------------------------------
	private void Start()
	{
	}

	//----------------------------------------------------------------------
	private void Update()
	{
		// Counting runs only between ShowResult and the timer's end.
		if( m_NumAniScoreRepeatTimer != null &&
			m_NumAniScoreRepeatTimer.IsEnable() )
		{
			//数値上げ中
			if( m_NumAniScoreRepeatTimer.UpdateTimer() )
			{
                // Integer division, e.g. target 1010 over 25 steps reaches 1000, so the exact
                // value is set at the end.
                m_LabelScore.text = (m_nNumAniTargetScore / m_NumAniScoreUpdateCount * m_NumAniScoreRepeatTimer.GetCallCount()).ToString("n0");

                if( CMApp.playerData.m_bOptionMusic )
                {
                    m_NumAniCoinSound.Play();
                }
			}

			// The end step runs in the same frame the timer stops.
			if( m_NumAniScoreRepeatTimer.IsEnable() == false )
			{
                //新ハイスコアタイトル表示
                if (m_StageMyInfo.m_bRenewalHighScore)
                {
                    m_SpriteTitleHighScore.gameObject.SetActive(true);
                    // Fades the high score title to full opacity over 1 second.
                    TweenAlpha.Begin(m_SpriteTitleHighScore.gameObject, 1, 1);
                }

                m_NumAniBonusAni.PauseAnimation();
				m_LabelScore.text = m_nNumAniTargetScore.ToString("n0");
			}
		}
	}
	
	//----------------------------------------------------------------------
	public void ShowResult( 
		float fCurrentScore, float fCurrentCoin, float fCurrentKey, float fCurrentMaxCombo, 
        CMMyDataStageNode stageMyInfo )
	{
		NcApplicationQuit.inst.SetEventMainCom(this);
		gameObject.SetActive(true);

		m_nNumAniTargetScore = (int)fCurrentScore;
        // Stored for Update's end-of-count check.
        m_StageMyInfo = stageMyInfo;
		
		int nCurrentCoin = (int)fCurrentCoin;

		if( m_LabelScore != null )
		{
			// Starts at 0 so the count-up is seen from the beginning.
			m_LabelScore.text = "0";
		}

        if (m_LabelCoin != null) 
		{
			m_LabelCoin.text = nCurrentCoin.ToString("n0");
		}

        // Ten keys fill the bar, e.g. 7 keys give 0.7.
        m_StartProgressBar.value = fCurrentKey / 10f;

        m_LabelMaxCombo.text = fCurrentMaxCombo.ToString("n0");

        m_LabelHighScore.text = stageMyInfo.m_nTargetHighScore.ToString("n0");

        m_SpriteTitleNormal.gameObject.SetActive(true);
        m_SpriteTitleHighScore.gameObject.SetActive(false);

		// Bonus animation is restarted here and paused once counting ends.
		m_NumAniBonusAni.ResetAnimation();
		// Count-up starts after 0.6 and ticks every 0.1, using m_NumAniScoreUpdateCount steps.
		m_NumAniScoreRepeatTimer = new NcRepeatTimer();
		m_NumAniScoreRepeatTimer.SetRelTimer(0.6f, 0.1f, m_NumAniScoreUpdateCount);
	}

	//----------------------------------------------------------------------
	public void HideResult()
	{
		gameObject.SetActive(false);
	}

	#region OnClick
	//----------------------------------------------------------------------Stage_mode
	void OnClickMain()
	{
		CMApp.inst.LoadSceneSpace();
	}

	//----------------------------------------------------------------------Stage_mode
	void OnClickReady()
	{
		CMApp.inst.LoadSceneSpace();
	}

	//----------------------------------------------------------------------Stage_mode
	private void OnAndroidBack()
	{
		OnClickReady();
	}
	#endregion
}
