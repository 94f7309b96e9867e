/*
 * Rank result screen: ShowResult fills coins, keys, combos and high score, picks a step count from
 * the score size, and 1.6 seconds later starts a fast repeat timer that Update uses to count the
 * score label up. When the count ends, on its own or by a screen tap, ScoreCountEnd writes the
 * exact score, shows the back button, and, if the score beat the old high score, shows the best
 * title and fireworks.
 */
using UnityEngine;

public class CMUi4ResultRank : CMUi4ResultBase
{
	/// <summary>
	/// Width in pixels per collected key in the key bar.
	/// </summary>
	private const int KEY_W = 29;
	public UISprite     m_bar_keys;
	public UILabel      m_label_coin;
	public UILabel      m_label_max_combo;
	public UILabel      m_label_bonus_combo;
	public UILabel		m_label_score;
	public UILabel		m_label_high_score;
	public GameObject 	m_title_high_score;

	public GameObject	m_btn_back;
	public Transform	m_base_left;
	public Transform	m_base_right;

    //---- 再生音 ----
    public AudioSource m_QuestCoinSound;

    //---- スコアカウント ----
    protected NcRepeatTimer m_QuestScoreRepeatTimer;
    /// <summary>
    /// Final score the label counts up to.
    /// </summary>
    protected int m_nCurrentRankScore;
    protected bool m_is_high_score;
    /// <summary>
    /// Steps in the count-up; replaced by SetScoreUpdateCount before each run.
    /// </summary>
    protected int m_QuestScoreUpdateCount = 25;

	//----------------------------------------------------------------------
	private void Awake()
	{
		//パルーンベースを画面外に移動する
		float aspect = 640f;
		// Balloon bases are moved off-screen at x ±640 and a height scaled by aspect, e.g. a 640
		// by 1136 screen gives 1136.
		float h = aspect * (float)Screen.height / (float)Screen.width;
		
		m_base_left.localPosition = new Vector3(-aspect, h, 0f);
		m_base_right.localPosition = new Vector3(aspect, h, 0f);

		//ベストタイトルを非表示にする
		m_title_high_score.SetActive(false);

		//戻るボタンを非表示にする
		m_btn_back.SetActive(false);
	}

	//----------------------------------------------------------------------
	protected override void Start ()
	{
        base.Start();
    }

    //----------------------------------------------------------------------
    public void ShowResult(float fCurrentScore, float fCurrentCoin, float fCurrentKey, float fCurrentMaxCombo, 
                            float fCurrentRealScore, float fCurrentHighScore)
    {
        NcApplicationQuit.inst.SetEventMainCom(this);
        gameObject.SetActive(true);

        m_nCurrentRankScore = (int)fCurrentScore;
        m_label_score.text = string.Empty;
        m_label_coin.text = fCurrentCoin.ToString("n0");
        // Key bar width grows with keys, e.g. 3 keys give 87.
        int key_w = KEY_W * (int)fCurrentKey;
        m_bar_keys.width = key_w;
        // Hidden entirely at zero keys.
        m_bar_keys.gameObject.SetActive( key_w > 0 );
        m_label_max_combo.text = fCurrentMaxCombo.ToString("n0");
        // Bonus shown is the difference between the displayed score and the real score.
        m_label_bonus_combo.text = (fCurrentScore - fCurrentRealScore).ToString("n0");
        m_label_high_score.text = fCurrentHighScore.ToString("n0");
        // Only a strictly higher score counts as new best; a tie does not.
        m_is_high_score = fCurrentScore > fCurrentHighScore;

        // Step count must be set before the timer starts, because Update divides by it.
        SetScoreUpdateCount();
        // Delays the count-up 1.6 seconds after the screen appears.
        Invoke("StartScoreCount", 1.6f);
    }

    //----------------------------------------------------------------------
    public void HideResult()
    {
        gameObject.SetActive(false);
    }


    //----------------------------------------------------------------------
    private void StartScoreCount()
    {
        m_QuestScoreRepeatTimer = new NcRepeatTimer();
        m_QuestScoreRepeatTimer.SetRelTimer(0.6f, 0.01f, m_QuestScoreUpdateCount);
    }

    //----------------------------------------------------------------------
    private void SetScoreUpdateCount()
    {
        // score_base is roughly the amount added per step, so large scores do not take too many
        // steps.
        int score_base;
        if (m_nCurrentRankScore > 1000000)
        {
            score_base = 11110;
        }
        else if (m_nCurrentRankScore > 100000)
        {
            score_base = 1110;
        }
        else if (m_nCurrentRankScore > 10000)
        {
            score_base = 111;
        }
        else if (m_nCurrentRankScore > 1000)
        {
            score_base = 11;
        }
        else if (m_nCurrentRankScore > 500 )
        {
            score_base = 2;
        }
        else
        {
            score_base = 1;
        }
        // E.g. 250000 uses base 1110 and gives 225 steps of 1111 each; 300 uses base 1 and gives
        // 300 steps of 1.
        m_QuestScoreUpdateCount = m_nCurrentRankScore / score_base;
        // Keeps at least one step, so a score of 0 does not lead to division by zero in Update.
        if ( m_QuestScoreUpdateCount < 1 ) m_QuestScoreUpdateCount = 1;
    }

	
	//----------------------------------------------------------------------
	protected override void Update ()
	{
		// Base Update keeps firework spawning running alongside the count.
		base.Update();

        if ((m_QuestScoreRepeatTimer != null) && m_QuestScoreRepeatTimer.IsEnable())
        {
            if (m_QuestScoreRepeatTimer.UpdateTimer())
            {
                // Integer division drops the remainder, so the last step can fall short;
                // ScoreCountEnd writes the exact value.
                m_label_score.text = ((m_nCurrentRankScore / m_QuestScoreUpdateCount) * m_QuestScoreRepeatTimer.GetCallCount()).ToString("n0");
                if (CMApp.playerData.m_bOptionMusic)
                {
                    m_QuestCoinSound.Play();
                }
                // Scores under 100 stop after the first tick and jump straight to the final value.
                if (m_nCurrentRankScore < 100)
                {
                    m_QuestScoreRepeatTimer.Pause();
                }
            }
            // Checked after the tick, so the end step runs in the same frame the timer stops.
            if (!m_QuestScoreRepeatTimer.IsEnable())
            {
                ScoreCountEnd();
            }
        }
	}

    // カウント終了(強制終了もあり)
    private void ScoreCountEnd()
    {

        // Exact score replaces any truncated count-up value.
        m_label_score.text = m_nCurrentRankScore.ToString("n0");
        m_btn_back.SetActive(true);

        if ( m_is_high_score )
        {
            m_title_high_score.SetActive(true);
            // Fireworks start at once, since the count has already finished.
            CreateFirework(true, 0);
        }
    }


	#region OnClick
	//----------------------------------------------------------------------
	public void OnClickMain()
	{
		// During the welcome tutorial, closing the result also records a guide event before
		// leaving.
		if( CMApp.playerData.CheckMainTutorial( TUTORIAL_ID.WELCOME ) )
		{
            CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_08_close_result");
        }

		CMApp.inst.LoadSceneSpace();
	}

    //スクリーンタップ処理(カウント中に強制終了する)
    public void OnClickScreen()
    {
        // Taps only act while counting; once the timer has stopped, the end step has already run.
        if (m_QuestScoreRepeatTimer != null && m_QuestScoreRepeatTimer.IsEnable())
        {
            m_QuestScoreRepeatTimer.Pause();
            ScoreCountEnd();
        }
    }


    //----------------------------------------------------------------------
    private void OnAndroidBack()
	{
		OnClickMain();
    }
	#endregion
}
