/*
 * Quest result screen that fills its labels, star sliders and title from a quest record and its
 * quest data, then, only when a new high score was set, starts the inherited fireworks two seconds
 * later. Both buttons and the back key lead to the space scene.
 */
using UnityEngine;

public class CMUi4ResultQuest : CMUi4ResultBase
{
	public UISlider		m_SliderStar;
	public UISlider		m_SliderHighStar;

	public UILabel      m_LabelItem;

	public CMLocalizationText	m_LabelQuest;
	public CMLocalizationText	m_LabelResult;
	public UISprite		m_SpriteQuestBack;
	public CMLocalizationText	m_LocalQuestTitle;
	public UISprite		m_SpriteQuestIcon;
    public NcSpriteAnimation    m_NcSpriteAni;

	public UISprite 	m_SpriteTitleNormal;
	public UISprite 	m_SpriteTitleHighScore;
	public CMLocalizationText	m_LabelHighResult;

	//----------------------------------------------------------------------
	public void ShowResult( CMMyDataQuestNode questMyInfo )
	{
		// Registers this component with the quit handler, which is tied to the OnAndroidBack
		// method below.
		NcApplicationQuit.inst.SetEventMainCom(this);
		gameObject.SetActive(true);
		
		CMDataQuestInfo gameDataQuest = questMyInfo.GetGameDataQuestInfo();
		// Sprite name is built from mode and background index, e.g. mode 2 with index 0 gives
		// "home_quest_node_bg02" and with index 3 gives "home_quest_node_bg02_3".
		m_SpriteQuestBack.spriteName = "home_quest_node_bg0" + (int)gameDataQuest.m_QuestMode + (gameDataQuest.m_nQuestBackgroundIndex == 0 ? string.Empty : "_" + gameDataQuest.m_nQuestBackgroundIndex);
		// The quest mode number selects the localized title line; the result labels below use the
		// same mode index with the score text as argument.
		m_LocalQuestTitle.SetTextLine((int)gameDataQuest.m_QuestMode);
		m_SpriteQuestIcon.spriteName = gameDataQuest.m_QuestIconName;
		// Resizes the icon to its sprite's native pixel size, since quest icons may differ in
		// size.
		m_SpriteQuestIcon.MakePixelPerfect();

		m_LabelQuest.SetTextLine( (int)questMyInfo.GetGameDataQuestInfo().m_QuestMode, 
									questMyInfo.GetGameDataQuestInfo().m_nQuestTargetScore.ToString() );
		m_LabelResult.SetTextLine( (int)questMyInfo.GetGameDataQuestInfo().m_QuestMode, 
									questMyInfo.GetLabelQuestTargetLastScore() );
		m_LabelHighResult.SetTextLine( (int)questMyInfo.GetGameDataQuestInfo().m_QuestMode, 
									questMyInfo.GetLabelQuestTargetHighScore() );

		// The item count is shown only once the best star rate reaches 1, otherwise the label is
		// blank.
		m_LabelItem.text = 1f <= questMyInfo.GetStarHighRate() ? questMyInfo.GetGameDataQuestInfo().GetLabelQuestItemCount() : string.Empty;
		m_SliderStar.value = questMyInfo.GetStarLastRate();
		m_SliderHighStar.value = questMyInfo.GetStarHighRate();

		// Exactly one of the two titles shows, chosen by whether this run renewed the high score.
		m_SpriteTitleNormal.gameObject.SetActive(!questMyInfo.m_bRenewalHighScore);
		m_SpriteTitleHighScore.gameObject.SetActive(questMyInfo.m_bRenewalHighScore);

		// Fireworks only when the high score was renewed, starting 2 seconds in.
		CreateFirework(questMyInfo.m_bRenewalHighScore, 2);
	}
	
	//----------------------------------------------------------------------
	public void HideResult()
	{
		gameObject.SetActive(false);
	}

	//----------------------------------------------------------------------
	protected override void Start ()
	{
		// Forwarding to the base keeps the firework spawning in the base Update running.
		base.Start();
	}
	
	//----------------------------------------------------------------------
	protected override void Update ()
	{
		base.Update();
	}

	#region OnClick
	//----------------------------------------------------------------------
	void OnClickMain()
	{
		CMApp.inst.LoadSceneSpace();
	}

	//----------------------------------------------------------------------
	void OnClickReady()
	{
		CMApp.inst.LoadSceneSpace();
	}

	//----------------------------------------------------------------------
	private void OnAndroidBack()
	{
		OnClickReady();
    }
	#endregion
}
