/*
 * Stage intro overlay for the game scene: on ShowTitle it shows the stage name, then animates a
 * row of boss icons marking cleared and current stages, and afterwards ShowPercent switches to a
 * progress readout that Update refreshes from the distance travelled. Group 4 is treated as
 * endless mode, where only a numbered title is shown and then hidden. Boss nodes are built once on
 * the first ShowTitle, and the timed steps PlayTitle, PlayBoss and PlayBossSelect are chained with
 * Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMUi4StageTitle : MonoBehaviour {

	public UIPlayTween  m_StageTitleTween;
   	public UIPlayTween  m_StageBossTween;
	public UILabel		m_StageTitleLabel;

	public GameObject	m_StageBoss;
	public GameObject	m_BossNode;
	public GameObject	m_StageTitle;
	public GameObject   m_StagePercent;
	public GameObject	m_StagePercentBox;
	public UILabel		m_StagePercentLabel;
	public UISprite		m_StagePercentIcon;
	public UISprite		m_StagePercentIconBG;
	public int			m_SpaceWidth;

    /// <summary>
    /// Indexed by [group, stage] with index 0 unused in both dimensions, so group 1 to 3 and stage
    /// 1 to 7 map directly; null slots are entries with no stage.
    /// </summary>
    readonly string[,] STAGE_NAMES = new string[4,8]{
        {null, null, null ,null, null, null ,null, null },
        {null, "角木森林", "威哈克沙漠" , "达罗克海岸", null ,null, null, null},                                
        {null, "威尔凯斯丘陵", "威塞岩穴","伊格索尔冻原","瑞斯卡尔","诅咒森林", null,null},                                    
        {null, "乌克高地", "豪昆峡谷","恐怖森林","巨人之山","东方之湖","卡杜恩", "里莱克遗址"}                                
    };

    // Stage距離数値
    readonly int[,] STAGE_DISTANCE = new int[4, 8] {
        {1, 1, 1, 1, 1, 1, 1, 1},
        {1, 345, 355, 490, 1, 1, 1, 1},                           
        {1, 535, 570, 445, 850, 548, 1,1},                                  
        {1, 670, 455, 465, 593, 460, 475, 480} 
    };

    /// <summary>
    /// Slot 0 holds null so that node index equals the 1-based stage number used everywhere else.
    /// </summary>
    protected List<CMUiStageTitleNode> m_BossNodes;

	/// <summary>
	/// Set when the start group is 4; endless mode skips boss nodes, the percent bar and the
	/// distance table.
	/// </summary>
	private bool m_bEndlessMode = false;
    private int m_nStageCount = 0;
	private int m_nGroupNum = 0;
	private int m_nStageNum = 0;
	/// <summary>
	/// True after Awake until Init runs, which makes Init a one-time step triggered from ShowTitle.
	/// </summary>
	private bool m_bInit = false;
	/// <summary>
	/// Last unclamped ratio seen in Update, used only to skip redrawing when the value has not
	/// changed.
	/// </summary>
	private float m_percent = 0f;
	/// <summary>
	/// Clear distance for the current stage taken from STAGE_DISTANCE; stays 0 in endless mode.
	/// </summary>
	private int m_stage_distance = 0;

	void Awake()
	{
		// Starts hidden; ShowTitle or ShowPercent switches the overlay on when needed.
		gameObject.SetActive(false);		
		m_BossNode.SetActive(false);

		// Places the percent panel at the left edge and a height scaled by aspect ratio; the
		// division is integer, e.g. a 720 by 1280 screen gives -(640*1280)/720 = -1137.
		m_StagePercent.transform.localPosition = new Vector3(-640, -(640 * Screen.height)/Screen.width , 0);

        m_bInit = true;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Ratio of distance travelled to clear distance, e.g. 172.5 of 345 gives 0.5 and shows
		// "50%".
		float percent = CMGameSystem.inst.GetGameStageDistance() / (float)m_stage_distance;
		if(m_percent != percent)
		{
			m_percent = percent;
			// Clamped to 0.99 so the label and fill never read 100% before the stage is actually
			// cleared.
			if(percent > 0.99f)
				percent = 0.99f;
			m_StagePercentLabel.text = string.Format("{0:N0}%", percent*100);
			m_StagePercentIcon.fillAmount = percent;
		}

	}

	void Init() {
		m_bInit = false;

        m_nGroupNum = CMApp.inst.m_nStartMapGroupNum;
        // Group 4 is the endless group.
        m_bEndlessMode = (m_nGroupNum == 4);
        m_nStageCount = CMStageManager.inst.GetCurrentMapGroupStageCount();
        // 最初のストーリーの時だけはボスが１体しかいない
        if (m_nGroupNum == 1 && !CMApp.playerData.CheckMainTutorialOver()) 
        {
            // Before the main tutorial is over, group 1 uses a single boss node.
            m_nStageCount = 1; 
        }

		if(m_bEndlessMode)
		{
			m_StageBoss.SetActive(false);
            
		} else {
			m_BossNodes = new List<CMUiStageTitleNode>();
			// Centres the row: with width 100 and 3 stages, -(300-100)/2 = -100, so nodes sit at
			// -100, 0 and 100; integer arithmetic truncates odd halves.
			float startx = -(m_SpaceWidth*m_nStageCount - m_SpaceWidth)/2;
			m_BossNodes.Add(null);
			for (int i = 0; i < m_nStageCount; ++i) {
				// Each node is cloned from the m_StageBoss template under m_BossNode and given its
				// 1-based stage number.
				GameObject bossNodeInst = NgObject.CreateGameObject(m_StageBoss, m_BossNode);
				CMUiStageTitleNode bossNode = bossNodeInst.GetComponent<CMUiStageTitleNode>();
				bossNode.Init(m_nGroupNum, i+1, startx+i*m_SpaceWidth);
				m_BossNodes.Add(bossNode);
			}
		}
		

	}

	public void ShowTitle()
	{
		gameObject.SetActive(true);
		if(m_bInit)
			Init();
		// Read on every call, because the current stage changes between stages while Init runs
		// only once.
		m_nStageNum = CMApp.playerData.m_nCurrentStageNum;
		if(m_bEndlessMode) {
			// Endless stages keep counting across loops: with 5 stages, loop 3 and stage 2 the
			// title reads "Stage 12".
			m_StageTitleLabel.text = string.Format("Stage {0}", m_nStageCount * (CMGameSystem.inst.EndlessLoopCounter - 1) + m_nStageNum);
		} else {
			m_StageTitleLabel.text = string.Format("Stage {0}_{1} {2}", m_nGroupNum, m_nStageNum, STAGE_NAMES[m_nGroupNum, m_nStageNum]);
		}

		//クリア距離を取得
		if(!m_bEndlessMode)
			m_stage_distance = STAGE_DISTANCE[m_nGroupNum, m_nStageNum];

		// Restarts the title, boss row and select sequence; the stage distance above must be set
		// first for the percent readout to work.
		PlayTitle();
	}

	public void ShowPercent()
	{
		// Endless mode has no percent readout and leaves the overlay as it is.
		if(m_bEndlessMode)
			return;
		gameObject.SetActive(true);

		m_StageTitle.SetActive(false);
		m_StageBoss.SetActive(false);
		m_StagePercent.SetActive(true);

		// The extra box is shown only on the final stage of the group.
		m_StagePercentBox.SetActive(m_nStageNum == m_nStageCount);
		// The icon reuses the current stage's boss sprite, so Init must have built m_BossNodes
		// before this is called.
		m_StagePercentIcon.spriteName = m_BossNodes[m_nStageNum].m_boss.spriteName;
		m_StagePercentIconBG.spriteName = m_StagePercentIcon.spriteName;

		// Resetting m_percent to 0 alongside the display makes the next Update redraw as soon as
		// distance changes.
		m_StagePercentIcon.fillAmount = 0;
		m_StagePercentLabel.text = string.Empty;
		m_percent = 0;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void PlayTitle()
	{
		m_StagePercent.SetActive(false);
		m_StageBoss.SetActive(false);
		m_StageTitle.SetActive(true);

		// Endless mode hides the overlay after 2.8 seconds; otherwise the boss row follows 1.5
		// seconds later.
		m_StageTitleTween.Play(true);
		if(m_bEndlessMode) {
			Invoke("Hide", 2.8f);
		} else {
			Invoke("PlayBoss", 1.5f);
		}
	}

	void PlayBoss() {
		m_StageBoss.SetActive(true);
		// Clears every selection marker first so a repeated showing starts from a clean row.
		for (int i = 1; i <= m_nStageCount; ++i) {
			m_BossNodes[i].m_select.SetActive(false);
		}
		// Stages before the current one are marked killed.
		for (int i = 1; i < m_nStageNum; ++i) {
			m_BossNodes[i].m_killed.SetActive(true);
		}
		m_StageBossTween.tweenGroup = 0;
		m_StageBossTween.Play(true);
		// Waits longer for larger rows, e.g. 3 stages gives 0.3 + 0.6 = 0.9 seconds before the
		// current boss is highlighted.
		Invoke("PlayBossSelect", 0.3f + 0.2f * m_nStageCount);
	}

	void PlayBossSelect() {
		m_BossNodes[m_nStageNum].m_select.SetActive(true);
		// Tween groups are numbered by stage, so the tween played here belongs to the current node
		// while group 0 animates the whole row.
		m_StageBossTween.tweenGroup = m_nStageNum;
		m_StageBossTween.Play(true);
	}


}
