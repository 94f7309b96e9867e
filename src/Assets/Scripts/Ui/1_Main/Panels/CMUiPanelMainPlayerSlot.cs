/*
 * Drives the main screen's loadout panel: the character, the wand, three attack-wing slots and one
 * buff-wing slot, all read from the shared player data in CMApp.playerData. UpdateControlInfo
 * rebuilds every visual from that data and runs whenever the page is shown or a slot is unlocked.
 * Slot clicks first clear an equipped slot, then save the profile, refresh the main info and push
 * the full loadout to the server through RequestUserUpdateSlot, and only then open a selection
 * popup. Locked attack-wing slots 2 and 3 instead lead to a diamond cost check and a server unlock
 * request, whose reply clears the lock flag and plays the lock overlay's tweens.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class CMUiPanelMainPlayerSlot : CMUiPanelBehaviour
{
	/// <summary>
	/// Order matters: ShowUpgradeEffect uses these values as the base index into m_UpEffectTargets.
	/// </summary>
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

	/// <summary>
	/// Holds the character, wand and buff-wing anchors at indexes 0 to 2, then the attack-wing slot
	/// anchors from index 3.
	/// </summary>
	public GameObject[] m_UpEffectTargets;

	public AudioSource m_UpEffectSound;

	/// <summary>
	/// Server-side slot number, 2 or 3, chosen before checkCost and sent by requestUnlock; it is
	/// one higher than the matching array index.
	/// </summary>
	private int m_SlotId;

	private void Awake()
	{
		// Stays off until ShowPopupPage applies the music option.
		gameObject.GetComponent<AudioSource>().enabled = false;
	}

	private void Start()
	{
		// Only slots 1 and 2 can be locked; an overlay is shown while its lock flag is 1.
		if (m_AttackWingLock[1])
		{
			m_AttackWingLock[1].SetActive(CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock == 1);
		}
		if (m_AttackWingLock[2])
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
		gameObject.GetComponent<AudioSource>().enabled = CMApp.playerData.m_bOptionMusic;
		UpdateControlInfo();
	}

	public void UpdateControlInfo()
	{
		m_CharSprite.namePrefix = string.Format("ready_char_{0}_", CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().GetGameDataPlayerCharInfo()
			.GetCodeName())
			.ToLower();
		m_WandSprite.spriteName = string.Format("wand_{0}", CMApp.playerData.m_MyUserInfos.GetCurrentWandInfo().m_nIndex + 1);
		// Slot buttons are enabled on the lobby page, or on any page when not in a match lobby.
		UpdateButton(CMUiMainManager.inst.m_CurrentMainPage == gEnum.UIMAIN_PAGE.LOBBY || !CMUiMainManager.inst.m_bMatchLobby);
		for (int i = 0; i < 3; i++)
		{
			// A slot counts as equipped when its stored code is anything other than NONE.
			bool bEquipped = gEnum.CHAR_CODE.NONE != CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[i];
			m_AttackWingsIcons[i].SetActive(!bEquipped);
			// A locked slot hides its empty-slot icon even when nothing is equipped, so only the
			// lock overlay shows.
			if (i == 1 && CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock == 1)
			{
				m_AttackWingsIcons[1].SetActive(false);
			}
			if (i == 2 && CMApp.playerData.m_MyUserInfos.m_AttackWing3Lock == 1)
			{
				m_AttackWingsIcons[2].SetActive(false);
			}
			if (bEquipped)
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
		// The buff slot shows its empty icon exactly when no buff wings info is returned.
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
		foreach (UIButton button in gameObject.GetComponentsInChildren<UIButton>())
		{
			button.isEnabled = bEnable;
		}
	}

	public void ShowUpgradeEffect(UPEFFECT_TARGET target, int nAttackWingsIndex)
	{
		GameObject effectObj = NgObject.CreateGameObject(m_UpEffectPrefab);
		NcSpriteTexture[] spriteTextures = effectObj.GetComponentsInChildren<NcSpriteTexture>(true);
		// Attack wings add their slot index to the base value 3, so attack slot 2 uses anchor 5,
		// while the other targets use their own value of 0 to 2.
		effectObj.transform.position = m_UpEffectTargets[(int)(target + ((target == UPEFFECT_TARGET.ATTACK_WINGS) ? nAttackWingsIndex : 0))].transform.position;
		effectObj.transform.localScale = effectObj.transform.localScale * ((target == UPEFFECT_TARGET.CHAR) ? 0.3f : 0.2f);
		foreach (Transform child in effectObj.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = gameObject.layer;
		}
		foreach (NcSpriteTexture ncSpriteTexture in spriteTextures)
		{
			// The character and the wand use frame 6, and every wing target uses frame 5.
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
		// Clicking an equipped buff slot unequips it and syncs before the popup, so the slot is
		// empty while a new choice is made.
		if (CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot != gEnum.CHAR_CODE.NONE)
		{
			CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot = gEnum.CHAR_CODE.NONE;
			CMApp.inst.SaveProfile();
			CMUiMainManager.inst.UpdateMainInfo();
			RequestUserUpdateSlot();
		}
		// Counts owned buff wings to pick between the selection popup and a shop prompt.
		int nBuffWingsCount = 0;
		List<CMDataWingsNode> myPlayerWingsList = CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList();
		for (int i = 0; i < myPlayerWingsList.Count; i++)
		{
			if (myPlayerWingsList[i].m_WingsType == gEnum.WINGS_TYPE.BUFF)
			{
				nBuffWingsCount++;
			}
		}
		if (nBuffWingsCount > 0)
		{
			CMUiMainManager.inst.ShowPopupBuffWingsSelectSlot();
		}
		else
		{
			// The callback is given by name as a string together with this, so ShowShopWings must
			// keep that name.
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
		if (CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0] != gEnum.CHAR_CODE.NONE)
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
			// Records server slot 2 for array index 1 before the cost check, because requestUnlock
			// reads m_SlotId later.
			m_SlotId = 2;
			checkCost();
			return;
		}
		if (CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1] != gEnum.CHAR_CODE.NONE)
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
		if (CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2] != gEnum.CHAR_CODE.NONE)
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
		// The cost depends on how many slots are still locked: one gives 50, two gives 10, and
		// anything else gives 0.
		int nLockCount = CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock + CMApp.playerData.m_MyUserInfos.m_AttackWing3Lock;
		int nCost = (nLockCount == 1) ? 50 : ((nLockCount == 2) ? 10 : 0);
		if (nCost <= CMApp.playerData.m_MyUserInfos.m_nDiamond)
		{
			// requestUnlock runs by name after the dialog closes, with the OK or Cancel choice.
			CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_UNLOCK_WINGSLOT, nCost.ToString()), this, "requestUnlock");
		}
		else
		{
			CMUiMainManager.inst.m_DialogShopPackage.ShowPopupDetailTHXDInUnlockSlot();
			CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_UNLOCK_WINGSLOT_WARNING, nCost.ToString()));
		}
	}

	public static void RequestUserUpdateSlot()
	{
		// Sends the whole current loadout as integer codes, with unequipped slots sent as NONE; a
		// successful reply only stores the server's LAST_TIME and saves the profile.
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
				GameObject lockObj = null;
				// The reply's slot number, not m_SlotId, decides which lock flag is cleared; a
				// number other than 2 or 3 clears nothing but still updates the diamonds.
				if (respUnlockWingSlot.data.SLOAT_ID == 2)
				{
					CMApp.playerData.m_MyUserInfos.m_AttackWing2Lock = 0;
					lockObj = m_AttackWingLock[1];
				}
				else if (respUnlockWingSlot.data.SLOAT_ID == 3)
				{
					CMApp.playerData.m_MyUserInfos.m_AttackWing3Lock = 0;
					lockObj = m_AttackWingLock[2];
				}
				if (lockObj)
				{
					// Enabling the tweens plays the overlay's fade and scale.
					lockObj.GetComponent<TweenAlpha>().enabled = true;
					lockObj.GetComponent<TweenScale>().enabled = true;
				}
				// The diamond count comes from the server's reply rather than being lowered here
				// by the cost.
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
