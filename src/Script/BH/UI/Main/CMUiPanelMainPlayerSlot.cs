using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class CMUiPanelMainPlayerSlot : CMUiPanelBehaviour
{
	public enum UPEFFECT_TARGET
	{
		CHAR = 0,
		WAND = 1,
		BUFF_WINGS = 2,
		ATTACK_WINGS = 3
	}

	public UISpriteAnimation m_CharSprite;

	public UISprite m_WandSprite;

	public CMUiWingsPartsNc[] m_AttackWingsSprites;

	public GameObject[] m_AttackWingLock;

	public CMUiWingsPartsNc m_BuffWingsSprites;

	public GameObject[] m_AttackWingsIcons;

	public GameObject m_BuffWingsIcon;

	public GameObject m_UpEffectPrefab;

	public GameObject[] m_UpEffectTargets;

	public AudioSource m_UpEffectSound;

	private int m_SlotId;

	private void Awake()
	{
		base.gameObject.GetComponent<AudioSource>().enabled = false;
	}

	private void Start()
	{
		if ((bool)m_AttackWingLock[1])
		{
			m_AttackWingLock[1].SetActive(CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock == 1);
		}
		if ((bool)m_AttackWingLock[2])
		{
			m_AttackWingLock[2].SetActive(CMApp.playerData.m_MyUserInfos.m_AttackWing3Lock == 1);
		}
	}

	private void Update()
	{
	}

	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage(nGroupIndex, nArgIndex);
		base.gameObject.GetComponent<AudioSource>().enabled = CMApp.playerData.m_bOptionMusic;
		UpdateControlInfo();
	}

	public void UpdateControlInfo()
	{
		m_CharSprite.namePrefix = string.Format("ready_char_{0}_", CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().GetGameDataPlayerCharInfo()
			.GetCodeName())
			.ToLower();
		m_WandSprite.spriteName = string.Format("wand_{0}", CMApp.playerData.m_MyUserInfos.GetCurrentWandInfo().m_nIndex + 1);
		UpdateButton((int)CMUiMainManager.inst.m_CurrentMainPage == 0 || !CMUiMainManager.inst.m_bMatchLobby);
		for (int i = 0; i < 3; i++)
		{
			bool flag = gEnum.CHAR_CODE.NONE != CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[i];
			m_AttackWingsIcons[i].SetActive(!flag);
			if (i == 1 && CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock == 1)
			{
				m_AttackWingsIcons[1].SetActive(false);
			}
			if (i == 2 && CMApp.playerData.m_MyUserInfos.m_AttackWing3Lock == 1)
			{
				m_AttackWingsIcons[2].SetActive(false);
			}
			if (flag)
			{
				CMDataWingsNode currentAttackWingsInfo = CMApp.playerData.m_MyUserInfos.GetCurrentAttackWingsInfo(i);
				UpdateSlotAttackWings(i, currentAttackWingsInfo.m_Code, currentAttackWingsInfo.m_WingsClass);
			}
			else
			{
				m_AttackWingsSprites[i].gameObject.SetActive(false);
			}
		}
		CMDataWingsNode currentBuffWingsInfo = CMApp.playerData.m_MyUserInfos.GetCurrentBuffWingsInfo();
		m_BuffWingsIcon.SetActive(currentBuffWingsInfo == null);
		if (currentBuffWingsInfo != null)
		{
			UpdateSlotBuffWings(currentBuffWingsInfo.m_Code, currentBuffWingsInfo.m_WingsClass);
		}
		else
		{
			m_BuffWingsSprites.gameObject.SetActive(false);
		}
	}

	private void UpdateSlotAttackWings(int nSlotIndex, gEnum.CHAR_CODE wingsCode, gEnum.WINGS_CLASS wingsClass)
	{
		m_AttackWingsSprites[nSlotIndex].gameObject.SetActive(true);
		m_AttackWingsSprites[nSlotIndex].SetFlyParts(gEnum.WINGS_TYPE.ATTACK, wingsCode, wingsClass);
	}

	private void UpdateSlotBuffWings(gEnum.CHAR_CODE wingsCode, gEnum.WINGS_CLASS wingsClass)
	{
		m_BuffWingsSprites.gameObject.SetActive(true);
		m_BuffWingsSprites.SetFlyParts(gEnum.WINGS_TYPE.BUFF, wingsCode, wingsClass);
	}

	private void UpdateButton(bool bEnable)
	{
		UIButton[] componentsInChildren = base.gameObject.GetComponentsInChildren<UIButton>();
		UIButton[] array = componentsInChildren;
		foreach (UIButton uIButton in array)
		{
			uIButton.isEnabled = bEnable;
		}
	}

	public void ShowUpgradeEffect(UPEFFECT_TARGET target, int nAttackWingsIndex)
	{
		GameObject gameObject = NgObject.CreateGameObject(m_UpEffectPrefab);
		NcSpriteTexture[] componentsInChildren = gameObject.GetComponentsInChildren<NcSpriteTexture>(true);
		gameObject.transform.position = m_UpEffectTargets[(int)(target + ((target == UPEFFECT_TARGET.ATTACK_WINGS) ? nAttackWingsIndex : 0))].transform.position;
		gameObject.transform.localScale = gameObject.transform.localScale * (float)((target == UPEFFECT_TARGET.CHAR) ? 0.3f : 0.2f);
		Transform[] componentsInChildren2 = gameObject.GetComponentsInChildren<Transform>(true);
		Transform[] array = componentsInChildren2;
		foreach (Transform transform in array)
		{
			transform.gameObject.layer = base.gameObject.layer;
		}
		NcSpriteTexture[] array2 = componentsInChildren;
		foreach (NcSpriteTexture ncSpriteTexture in array2)
		{
			ncSpriteTexture.SetFrameIndex((target == UPEFFECT_TARGET.CHAR || target == UPEFFECT_TARGET.WAND) ? 6 : 5);
		}
		if (CMApp.playerData.m_bOptionMusic)
		{
			m_UpEffectSound.Play();
		}
	}

	private void OnClickCharSlot()
	{
		RequestUserUpdateSlot();
		CMUiMainManager.inst.OnClickControlsChar();
	}

	private void OnClickWandSlot()
	{
		CMUiMainManager.inst.OnClickControlsWand();
	}

	private void OnClickBuffWingsSlot()
	{
		CMUiMainManager.inst.PlayClickSound();
		if (CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot != 0)
		{
			CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot = gEnum.CHAR_CODE.NONE;
			CMApp.inst.SaveProfile();
			CMUiMainManager.inst.UpdateMainInfo();
			RequestUserUpdateSlot();
		}
		int num = 0;
		List<CMDataWingsNode> myPlayerWingsList = CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList();
		for (int i = 0; i < myPlayerWingsList.Count; i++)
		{
			if (myPlayerWingsList[i].m_WingsType == gEnum.WINGS_TYPE.BUFF)
			{
				num++;
			}
		}
		if (num > 0)
		{
			CMUiMainManager.inst.ShowPopupBuffWingsSelectSlot();
		}
		else
		{
			CMUiMainManager.inst.ShowGoWingsShop("您目前还未拥有辅助羽翼\n请前往羽翼商店抽取", this, "ShowShopWings");
		}
	}

	private void ShowShopWings(bool clickOk)
	{
		if (clickOk)
		{
			CMUiMainManager.inst.OnClickControlsWings();
		}
	}

	public void OnClickWingsSlot0()
	{
		CMUiMainManager.inst.PlayClickSound();
		if (CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0] != 0)
		{
			CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0] = gEnum.CHAR_CODE.NONE;
			CMApp.inst.SaveProfile();
			CMUiMainManager.inst.UpdateMainInfo();
			RequestUserUpdateSlot();
		}
		CMUiMainManager.inst.ShowPopupAttackWingsSelectSlot(0);
	}

	private void OnClickWingsSlot1()
	{
		CMUiMainManager.inst.PlayClickSound();
		if (CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock == 1)
		{
			m_SlotId = 2;
			checkCost();
			return;
		}
		if (CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1] != 0)
		{
			CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1] = gEnum.CHAR_CODE.NONE;
			CMApp.inst.SaveProfile();
			CMUiMainManager.inst.UpdateMainInfo();
			RequestUserUpdateSlot();
		}
		CMUiMainManager.inst.ShowPopupAttackWingsSelectSlot(1);
	}

	private void OnClickWingsSlot2()
	{
		CMUiMainManager.inst.PlayClickSound();
		if (CMApp.playerData.m_MyUserInfos.m_AttackWing3Lock == 1)
		{
			m_SlotId = 3;
			checkCost();
			return;
		}
		if (CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2] != 0)
		{
			CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2] = gEnum.CHAR_CODE.NONE;
			CMApp.inst.SaveProfile();
			CMUiMainManager.inst.UpdateMainInfo();
			RequestUserUpdateSlot();
		}
		CMUiMainManager.inst.ShowPopupAttackWingsSelectSlot(2);
	}

	private void checkCost()
	{
		int num = CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock + CMApp.playerData.m_MyUserInfos.m_AttackWing3Lock;
		int num2 = (num == 1) ? 50 : ((num == 2) ? 10 : 0);
		if (num2 <= CMApp.playerData.m_MyUserInfos.m_nDiamond)
		{
			CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_UNLOCK_WINGSLOT, num2.ToString()), this, "requestUnlock");
		}
		else
		{
			CMUiMainManager.inst.m_DialogShopPackage.ShowPopupDetailTHXDInUnlockSlot();
			CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_UNLOCK_WINGSLOT_WARNING, num2.ToString()));
		}
	}

	public static void RequestUserUpdateSlot()
	{
		NetworkManager.inst.req_select_update(CMApp.playerData.m_UserID, (int)CMApp.playerData.m_MyUserInfos.m_CurrentCharCode, (int)CMApp.playerData.m_MyUserInfos.m_CurrentWandCode, (int)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0], (int)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1], (int)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2], (int)CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot, delegate(JsonObject packetResponse)
		{
			if (packetResponse != null)
			{
				RespSelectUpdate respSelectUpdate = RespSelectUpdate.Deserialize(packetResponse);
				if (respSelectUpdate.IsSuccess() && respSelectUpdate.data != null)
				{
					CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = respSelectUpdate.data.LAST_TIME;
					CMApp.inst.SaveProfile();
				}
			}
		});
	}

	private void requestUnlock(bool isClickOk)
	{
		if (!isClickOk)
		{
			return;
		}
		NetworkManager.inst.req_unlock_wing_slot(CMApp.playerData.m_UserID, m_SlotId, delegate(JsonObject result)
		{
			RespUnlockWingSlot respUnlockWingSlot = RespUnlockWingSlot.Deserialize(result);
			if (respUnlockWingSlot.IsSuccess())
			{
				CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = respUnlockWingSlot.data.LAST_TIME;
				GameObject gameObject = null;
				if (respUnlockWingSlot.data.SLOAT_ID == 2)
				{
					CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock = 0;
					gameObject = m_AttackWingLock[1];
				}
				else if (respUnlockWingSlot.data.SLOAT_ID == 3)
				{
					CMApp.playerData.m_MyUserInfos.m_AttackWing3Lock = 0;
					gameObject = m_AttackWingLock[2];
				}
				if ((bool)gameObject)
				{
					gameObject.GetComponent<TweenAlpha>().enabled = true;
					gameObject.GetComponent<TweenScale>().enabled = true;
				}
				CMApp.playerData.m_MyUserInfos.profileSaveDiamond(respUnlockWingSlot.data.COUNT_DIA, true);
				CMApp.inst.SaveProfile();
				UpdateControlInfo();
			}
			else
			{
				CMUiMainManager.inst.ShowMsgBoxConfirm(respUnlockWingSlot.GetFullDis());
			}
		});
	}
}
