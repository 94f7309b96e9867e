/*
 * Runs the main screen's top bar: the coin and diamond totals, the energy gauge with its refill
 * timer, and a few buttons. Awake sets which buttons are visible and places the bar by screen
 * aspect. Update redraws the energy every frame, while the currency labels change only when
 * UpdateMoneyAndDiamond is called.
 */
using UnityEngine;

public class CMUiPanelMainTop : CMUiPanelBehaviour
{
	public UISlider m_WingCountSlider;

	public UILabel m_WingMaxLabel;

	public UILabel m_MoneyLabel;

	public UILabel m_DiaLabel;

	public GameObject m_MyNewFriendCount;

	public UIButton m_BtnInvite;

	public UIButton m_BtnMoreGame;

	public UIButton m_BtnService;

	private void Awake()
	{
		if (m_BtnMoreGame)
		{
			m_BtnMoreGame.gameObject.SetActive(false);
		}
		if (m_BtnInvite)
		{
			m_BtnInvite.gameObject.SetActive(false);
		}
		if (m_BtnService)
		{
			m_BtnService.gameObject.SetActive(true);
		}
		// Uses integer arithmetic before conversion, so a 1920 by 1080 landscape screen gives a
		// height of 640 × 1080 / 1920 = 360.
		transform.localPosition = new Vector3(0f, 640 * Screen.height / Screen.width);
	}

	private void Start()
	{
		UpdateMoneyAndDiamond();
	}

	private void Update()
	{
		UpdateEnergy();
	}

	public void UpdateMoneyAndDiamond()
	{
		// The "n0" format shows whole numbers with the current culture's group separators.
		m_MoneyLabel.text = CMApp.playerData.m_MyUserInfos.m_nCoin.ToString("n0");
		m_DiaLabel.text = CMApp.playerData.m_MyUserInfos.m_nDiamond.ToString("n0");
	}

	private void UpdateEnergy()
	{
		// Five energy fills the gauge; larger counts give values above 1.
		m_WingCountSlider.value = (float)CMApp.playerData.m_MyUserInfos.m_nEnergyCount / 5f;
		if (CMApp.playerData.m_MyUserInfos.m_nEnergyCount > 5)
		{
			// Energy above five is shown as a capped extra count, so 7 shows "+2" and anything
			// from 104 up shows "+99".
			int nExtraCount = CMApp.playerData.m_MyUserInfos.m_nEnergyCount - 5;
			if (nExtraCount > 99)
			{
				nExtraCount = 99;
			}
			m_WingMaxLabel.text = $"+{nExtraCount}";
		}
		else
		{
			// At five or below, the label shows the refill timer text from the player data.
			m_WingMaxLabel.text = CMApp.playerData.UpdateEnergyTimer();
		}
	}

	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage(nGroupIndex, nArgIndex);
	}

	public void SetEnable(bool bEnable)
	{
		foreach (UIButton button in gameObject.GetComponentsInChildren<UIButton>())
		{
			button.isEnabled = bEnable;
		}
	}

	public void SetShopShow(bool bShopShow)
	{
		// These three buttons are disabled while the shop is showing and enabled when it closes.
		m_BtnInvite.isEnabled = !bShopShow;
		m_BtnMoreGame.isEnabled = !bShopShow;
		m_BtnService.isEnabled = !bShopShow;
	}
}
