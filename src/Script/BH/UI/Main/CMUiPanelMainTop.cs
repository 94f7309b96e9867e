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
		if ((bool)m_BtnMoreGame)
		{
			m_BtnMoreGame.gameObject.SetActive(false);
		}
		if ((bool)m_BtnInvite)
		{
			m_BtnInvite.gameObject.SetActive(false);
		}
		if ((bool)m_BtnService)
		{
			m_BtnService.gameObject.SetActive(true);
		}
		base.transform.localPosition = new Vector3(0f, 640 * Screen.height / Screen.width);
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
		m_MoneyLabel.text = CMApp.playerData.m_MyUserInfos.m_nCoin.ToString("n0");
		m_DiaLabel.text = CMApp.playerData.m_MyUserInfos.m_nDiamond.ToString("n0");
	}

	private void UpdateEnergy()
	{
		m_WingCountSlider.value = (float)CMApp.playerData.m_MyUserInfos.m_nEnergyCount / 5f;
		if (CMApp.playerData.m_MyUserInfos.m_nEnergyCount > 5)
		{
			int num = CMApp.playerData.m_MyUserInfos.m_nEnergyCount - 5;
			if (num > 99)
			{
				num = 99;
			}
			m_WingMaxLabel.text = $"+{num}";
		}
		else
		{
			m_WingMaxLabel.text = CMApp.playerData.UpdateEnergyTimer();
		}
	}

	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage(nGroupIndex, nArgIndex);
	}

	public void SetEnable(bool bEnable)
	{
		UIButton[] componentsInChildren = base.gameObject.GetComponentsInChildren<UIButton>();
		UIButton[] array = componentsInChildren;
		foreach (UIButton uIButton in array)
		{
			uIButton.isEnabled = bEnable;
		}
	}

	public void SetShopShow(bool bShopShow)
	{
		bool flag = !bShopShow;
		m_BtnInvite.isEnabled = flag;
		m_BtnMoreGame.isEnabled = flag;
		m_BtnService.isEnabled = flag;
	}
}
