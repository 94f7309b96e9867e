/*
 * Draws one leaderboard row: the rank as a medal or a number, the user name, the summed episode
 * score and a head image.
 */
using UnityEngine;

public class CMUiRankItemNode : MonoBehaviour {

	public UISprite			m_SpriteMedal;
	public UISprite			m_SpritePhoto;

	public UILabel			m_LabelRank;
	public UILabel			m_LabelName;
	public UILabel			m_LabelScore;



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void SetItem(int nRank, CMUserScoreInfo rankInfo)
	{
		// Ranks 1 to 3 use a medal sprite with suffix 0 to 2 when a medal widget is assigned.
		// Other ranks, and rows without a medal widget, show the number.
		if (nRank <= 3 && m_SpriteMedal != null)
		{
			m_LabelRank.gameObject.SetActive(false);
			m_SpriteMedal.gameObject.SetActive(true);
			m_SpriteMedal.spriteName = "home_rank_node_list_medal_" + (nRank - 1);
		}
		else
		{
			m_LabelRank.gameObject.SetActive(true);
			m_LabelRank.text = nRank.ToString();
			if (m_SpriteMedal)
			{
				m_SpriteMedal.gameObject.SetActive(false);
			}
		}

		m_LabelName.text = rankInfo.m_UserName;
		// The n0 format adds group separators and drops decimals, e.g. 1234567 becomes 1,234,567
		// in a culture that uses commas.
		m_LabelScore.text = rankInfo.GetEpisodeScoreSum().ToString("n0");

		// The head id wraps around the image name table, e.g. id 7 with 5 names picks index 2.
		int nHeadDefault = rankInfo.m_HeadID % CMUiPanelPopupSetup.m_sHeadImageName.Length;
		string sImageName = CMUiPanelPopupSetup.m_sHeadImageName[nHeadDefault];
		
		m_SpritePhoto.spriteName = sImageName;

	}

	void OnClickItemNode(GameObject clickButton)
	{
        CMUiMainManager.inst.PlayClickSound();
	}	

}
