/*
 * Drives the wing selection dialog. It rebuilds a grid of wings for one wing type and keeps one
 * node selected. The selected node is mirrored in either a class view or an egg view, and button
 * presses become slot equips, direct purchases, gacha draws or class upgrades. ShowPopupPage
 * stores the group and slot, then UpdateNodeInfo clones the template node into m_ChildItemNode.
 * Each clone's list index is also its GameObject name, so a click can be mapped back to its node.
 * Purchases pass a diamond check and a confirm box whose callback is named by string, then go to
 * req_buy_wings, and OnResShopBuyCode uses the isbuy flag to choose between showing the egg result
 * and refreshing after an upgrade.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;

public class CMUiPanelDialogSelectWings : CMUiPanelBehaviour
{
	/// <summary>
	/// Index into m_ChildItemNode of the highlighted node; it is kept between openings, so
	/// ShowPopupPage reselects the same position.
	/// </summary>
	public int m_nSelectIndex;
	/// <summary>
	/// Cast to gEnum.WINGS_TYPE to choose which wings are listed; NONE lists both attack and buff
	/// wings.
	/// </summary>
	protected int m_nGroupIndex;
	/// <summary>
	/// Index into m_CurrentAttackWingsSlots used by ChangeSelected; a negative value makes every
	/// node receive false for its slot flag.
	/// </summary>
	protected int m_nSlotIndex;

	public GameObject m_WingsInfoFrame;
	public GameObject m_TreeInfoFrame;
	public GameObject m_GachaInfoFrame;

	public UIGrid m_UIGrid;
	/// <summary>
	/// Template node; UpdateNodeInfo clones it for every entry and ShowPopupPage hides the template
	/// itself.
	/// </summary>
	public CMUiWingsGridNode m_GridItemNode;
	
	public CMUiWingsClassView m_WingsClassView;
	public GameObject m_WingsEggView;

	public CMUiPanelPopupWingsMix m_WingsMix;
	public CMUiPanelPopupGetInfo m_PanelPopupGetInfoWings;

	public UIButton m_buttonBuyGacha; // << 새 날개 버튼

	public GameObject m_TextNoBuffWing;

	/// <summary>
	/// Replaced on every UpdateNodeInfo; a node's position in this list equals its clone's name and
	/// the nIndex it was given.
	/// </summary>
	protected List<CMUiWingsGridNode> m_ChildItemNode = null;

	/// <summary>
	/// Code last sent to req_buy_wings by OnBuy, used to show the result and to reselect that wing
	/// after the grid is rebuilt.
	/// </summary>
	protected gEnum.CHAR_CODE m_EggWingsCode = gEnum.CHAR_CODE.NONE;
	/// <summary>
	/// True when the pending req_buy_wings came from OnBuy, false when it came from a class
	/// upgrade; OnResShopBuyCode reads it when the response arrives.
	/// </summary>
	bool isbuy = true;
	private gEnum.CHAR_CODE GetSelectedWingsCode()
	{
		return m_ChildItemNode[m_nSelectIndex].m_wingsCode;
	}

	/// <summary>
	/// Looks up game data for a grid node; codes for which IsSkwsCode holds are converted first, so
	/// both forms resolve to the same entry in m_PlayerWingsList.
	/// </summary>
	private CMDataPlayerWingsInfo GetGameDataWingsInfo(int nNodeIndex)
	{
		gEnum.CHAR_CODE wingsCode = m_ChildItemNode[nNodeIndex].m_wingsCode;
		if(CMGameData.IsSkwsCode(wingsCode))
		{
			wingsCode = CMGameData.ConvertToWingsCode(wingsCode);
		}
		return CMGameData.inst.m_PlayerWingsList.GetDataInfo(wingsCode);
	}

	private CMDataPlayerWingsInfo GetGameDataWingsInfo(gEnum.CHAR_CODE wingsCode)
	{
		if(CMGameData.IsSkwsCode(wingsCode))
		{
			wingsCode = CMGameData.ConvertToWingsCode(wingsCode);
		}
		return CMGameData.inst.m_PlayerWingsList.GetDataInfo(wingsCode);
	}

	/// <summary>
	/// Returns the player's own record for the code; callers treat null as not owned.
	/// </summary>
	private CMDataWingsNode GetMyPlayerWingsInfo(gEnum.CHAR_CODE wingsCode)
	{
		return CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsInfo(wingsCode);
	}
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public override void ShowPopupPage(int nGroupIndex, int nSlotIndex)
	{
		// Order matters: the grid is rebuilt first, the template and both views are hidden, and
		// then SetSelected reactivates exactly one view for the stored index.
		base.ShowPopupPage(nGroupIndex, nSlotIndex);

		m_nGroupIndex = nGroupIndex;
		m_nSlotIndex = nSlotIndex;

		gEnum.WINGS_TYPE wingsType = (gEnum.WINGS_TYPE)m_nGroupIndex;

		// NONE opens the gacha frame, and any other type opens the tree frame.
		m_TreeInfoFrame.SetActive(gEnum.WINGS_TYPE.NONE != wingsType);
		m_GachaInfoFrame.SetActive(gEnum.WINGS_TYPE.NONE == wingsType);

		// Passing NONE selects nothing during the rebuild; the SetSelected call at the end does
		// it.
		UpdateNodeInfo(gEnum.CHAR_CODE.NONE);

		// 버프 날개가 하나도 없을 때 안내문 보여줌
		m_TextNoBuffWing.SetActive(0 == m_ChildItemNode.Count && wingsType == gEnum.WINGS_TYPE.BUFF);

		m_GridItemNode.gameObject.SetActive(false);
		m_WingsClassView.gameObject.SetActive(false);
		m_WingsEggView.gameObject.SetActive(false);
		SetSelected(m_nSelectIndex);
	}

	/// <summary>
	/// Builds the grid in four passes: owned S-class attack wings, owned S-class buff wings, then
	/// the fixed code ranges 1200–1203 for attack and 1300–1306 for buff. Each pass runs only when
	/// the group type is NONE or the matching type. nIndex counts created nodes, so it matches the
	/// list position, and nNoneCount counts codes in the fixed ranges the player does not own. A
	/// node whose code equals selWingsCode is selected as soon as it is added.
	/// </summary>
	public void UpdateNodeInfo(gEnum.CHAR_CODE selWingsCode)
	{
		int nIndex = 0;
		int nNoneCount = 0;
		// Forwarded to each node; true only when the dialog was opened for a slot index of 0 or
		// above.
		bool bSlotSel = (0 <= m_nSlotIndex);
		gEnum.WINGS_TYPE wingsType = (gEnum.WINGS_TYPE)m_nGroupIndex;

		// Old clones are destroyed and the list is replaced before adding, so indexes restart at
		// 0.
		m_ChildItemNode = new List<CMUiWingsGridNode>();
		NgObject.RemoveAllChildObject(m_UIGrid.gameObject, true);

		if(wingsType == gEnum.WINGS_TYPE.NONE || wingsType == gEnum.WINGS_TYPE.ATTACK)
		{
			List<CMDataWingsNode> myList = CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList();
			for(int nI = 0; nI < myList.Count; nI++)
			{
				if(myList[nI].m_WingsClass != gEnum.WINGS_CLASS.S) { continue; }
				if(myList[nI].m_WingsType != gEnum.WINGS_TYPE.ATTACK) { continue; }

				bool isCurrent = false;
				GameObject oChildNode = NgObject.CreateGameObject(m_UIGrid.gameObject, m_GridItemNode.gameObject);
				oChildNode.SetActive(true);

				CMUiWingsGridNode uiItem = oChildNode.GetComponent<CMUiWingsGridNode>();
				gEnum.CHAR_CODE itemCode = myList[nI].m_Code;
				// The name carries the index back through OnClickItem, which parses it with
				// NgConvert.ToInt.
				oChildNode.name = nIndex.ToString();

				// The node is marked current when this code occupies an attack slot.
				if(CMApp.playerData.m_MyUserInfos.IsCurrentAttackWingsSlot(itemCode))
				{
					isCurrent = true;
				}

				uiItem.SetWingsGridNode(this, itemCode, GetGameDataWingsInfo(itemCode), nIndex, myList[nI], bSlotSel, isCurrent);
				m_ChildItemNode.Add(uiItem);
				if(selWingsCode == itemCode)
				{
					SetSelected(m_ChildItemNode.Count - 1);
				}
				++nIndex;
			}
		}

		
		if(wingsType == gEnum.WINGS_TYPE.NONE || wingsType == gEnum.WINGS_TYPE.BUFF)
		{
			List<CMDataWingsNode> myList = CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsList();
			for(int nI = 0; nI < myList.Count; nI++)
			{
				if(myList[nI].m_WingsClass != gEnum.WINGS_CLASS.S) { continue; }
				if(myList[nI].m_WingsType != gEnum.WINGS_TYPE.BUFF) { continue; }

				bool isCurrent = false;
				GameObject oChildNode = NgObject.CreateGameObject(m_UIGrid.gameObject, m_GridItemNode.gameObject);
				oChildNode.SetActive(true);

				CMUiWingsGridNode uiItem = oChildNode.GetComponent<CMUiWingsGridNode>();
				gEnum.CHAR_CODE itemCode = myList[nI].m_Code;
				oChildNode.name = nIndex.ToString();

				// Buff nodes are marked current when UseCurrentBuffWings reports this code.
				if(CMApp.playerData.m_MyUserInfos.UseCurrentBuffWings(itemCode))
				{
					isCurrent = true;
				}

				uiItem.SetWingsGridNode(this, itemCode, GetGameDataWingsInfo(itemCode), nIndex, myList[nI], bSlotSel, isCurrent);
				m_ChildItemNode.Add(uiItem);
				if(selWingsCode == itemCode)
				{
					SetSelected(m_ChildItemNode.Count - 1);
				}
				++nIndex;
			}
		}
		
		if(wingsType == gEnum.WINGS_TYPE.NONE || wingsType == gEnum.WINGS_TYPE.ATTACK)
		{
			// Codes 1200 to 1203 are checked one by one; owned ones get a node, and missing ones
			// raise nNoneCount.
			for(int nI = 0; nI < 4; nI++)
			{
				gEnum.CHAR_CODE itemCode = (gEnum.CHAR_CODE)(nI + 1200);
				CMDataWingsNode myWingsNode = GetMyPlayerWingsInfo(itemCode);
				if(myWingsNode != null)
				{
					bool isCurrent = false;
					GameObject oChildNode = NgObject.CreateGameObject(m_UIGrid.gameObject, m_GridItemNode.gameObject);
					oChildNode.SetActive(true);
					
					CMUiWingsGridNode uiItem = oChildNode.GetComponent<CMUiWingsGridNode>();
					oChildNode.name = nIndex.ToString();

					if(CMApp.playerData.m_MyUserInfos.IsCurrentAttackWingsSlot(itemCode))
					{
						isCurrent = true;
					}
					
					uiItem.SetWingsGridNode(this, itemCode, GetGameDataWingsInfo(itemCode), nIndex, myWingsNode, bSlotSel, isCurrent);
					m_ChildItemNode.Add(uiItem);
					if(selWingsCode == itemCode)
					{
						SetSelected(m_ChildItemNode.Count - 1);
					}
					++nIndex;
				}
				else
				{
					++nNoneCount;
				}
			}
		}

		if(wingsType == gEnum.WINGS_TYPE.NONE || wingsType == gEnum.WINGS_TYPE.BUFF)
		{
			// Codes 1300 to 1306; for example, owning 5 of these 7 adds 5 nodes and 2 to
			// nNoneCount.
			for(int nI = 0; nI < 7; nI++)
			{
				gEnum.CHAR_CODE itemCode = (gEnum.CHAR_CODE)(nI + 1300);
				CMDataWingsNode myWingsNode = GetMyPlayerWingsInfo(itemCode);
				if(myWingsNode != null)
				{
					bool isCurrent = false;
					GameObject oChildNode = NgObject.CreateGameObject(m_UIGrid.gameObject, m_GridItemNode.gameObject);
					oChildNode.SetActive(true);
					
					CMUiWingsGridNode uiItem = oChildNode.GetComponent<CMUiWingsGridNode>();
					oChildNode.name = nIndex.ToString();

					if(CMApp.playerData.m_MyUserInfos.UseCurrentBuffWings(itemCode))
					{
						isCurrent = true;
					}
					
					uiItem.SetWingsGridNode(this, itemCode, GetGameDataWingsInfo(itemCode), nIndex, myWingsNode, bSlotSel, isCurrent);
					m_ChildItemNode.Add(uiItem);
					if(selWingsCode == itemCode)
					{
						SetSelected(m_ChildItemNode.Count - 1);
					}
					++nIndex;
				}
				else
				{
					++nNoneCount;
				}
			}
		}

		// The new-wing button stays enabled only while a code in the fixed ranges is unowned; with
		// the BUFF group only the 1300 range counts, and with ATTACK only the 1200 range.
		CMUtil.NguiSetEnableButton(m_buttonBuyGacha, 0 < nNoneCount);

		// Lays out the newly created children.
		m_UIGrid.Reposition();
	}

	public void ChangeSelected(int nGroupIndex, int nSelectIndex)
	{
		// Equips the chosen node: attack wings go into m_CurrentAttackWingsSlots at m_nSlotIndex,
		// and buff wings replace the single buff slot. The profile is then saved, the dialog
		// closes and the main slot panel is asked to refresh.
		SetSelected(nSelectIndex);
		// 공격 날개를 선택했다면
		if(GetGameDataWingsInfo(nSelectIndex).m_WingsType == gEnum.WINGS_TYPE.ATTACK)
			CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[m_nSlotIndex] = GetSelectedWingsCode();
		// 버프 날개를 선택했다면
		if(GetGameDataWingsInfo(nSelectIndex).m_WingsType == gEnum.WINGS_TYPE.BUFF)
			CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot = GetSelectedWingsCode();
		CMApp.inst.SaveProfile();
		ClosePopupPage();
		CMUiPanelMainPlayerSlot.RequestUserUpdateSlot();
	}

	public void BuySelected(int nGroupIndex, int nSelectIndex)
	{
		// Gacha nodes are priced at the gacha cost and other nodes at their class C buy cost. Both
		// confirm boxes call back OnNotifyBuyOkCancel, which checks m_bGachaWindow again to pick
		// the code.
		Debug.Log("선택 " + nSelectIndex);
		SetSelected(nSelectIndex);

		// 날개 뽑기
		if(m_ChildItemNode[nSelectIndex].m_bGachaWindow)
		{
			if(! CheckDiamond(CMGameData.inst.m_PlayerWingsList.m_nGachaCost)) { return; }

			CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_WINGS_GACHA_QUERY, CMGameData.inst.m_PlayerWingsList.m_nGachaCost.ToString()), this, "OnNotifyBuyOkCancel");
			return;
		}

		// 새 날개 바로 구매
		if(! CheckDiamond(GetItemBuyCost(m_nSelectIndex))) { return; }

		// Localized name taken from the attack or buff table by wing type, using the game data
		// index, and inserted into the confirm text.
		string msg;
		if(GetGameDataWingsInfo(m_nSelectIndex).m_WingsType == gEnum.WINGS_TYPE.ATTACK)
		{
			msg = CMLocalManager.inst.GetLocalWingsAttackName(GetGameDataWingsInfo(m_nSelectIndex).m_nIndex);
		}
		else
		{
			msg = CMLocalManager.inst.GetLocalWingsBuffName(GetGameDataWingsInfo(m_nSelectIndex).m_nIndex);
		}

		if(GetGameDataWingsInfo(m_nSelectIndex).m_WingsType == gEnum.WINGS_TYPE.ATTACK)
		{
			CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_ATTWINGS_QUERY, GetItemBuyCost(m_nSelectIndex).ToString(), msg), this, "OnNotifyBuyOkCancel");
		}
		else
		{
			CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_BUFWINGS_QUERY, GetItemBuyCost(m_nSelectIndex).ToString(), msg), this, "OnNotifyBuyOkCancel");
		}
	}

	// 업그레이드
	public void BuySelectedClassUp(int nGroupIndex, int nSelectIndex)
	{
		Debug.Log("선택 " + nSelectIndex);
		SetSelected(nSelectIndex);

		// Despite its name, this holds the owned wing's current class. Class A goes to the mix
		// popup instead of a diamond purchase; any other class is priced, and named in the
		// message, as the enum value one above it.
		gEnum.WINGS_CLASS nextClass = GetMyPlayerWingsInfo(GetGameDataWingsInfo(m_nSelectIndex).m_Code).m_WingsClass;
		if(nextClass == gEnum.WINGS_CLASS.A)
		{
			m_WingsMix.ShowWingsMix(GetMyPlayerWingsInfo(GetGameDataWingsInfo(m_nSelectIndex).m_Code));
		}
		else
		{
			if(! CheckDiamondInSelectWing(GetItemClassCost(m_nSelectIndex, nextClass + 1))) { return; }
			CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_CLASS_QUERY, GetItemClassCost(m_nSelectIndex, nextClass + 1).ToString(), (GetMyPlayerWingsInfo(GetGameDataWingsInfo(m_nSelectIndex).m_Code).m_WingsClass + 1).ToString()), this, "OnNotifyBuyClassupOkCancel");
		}
	}

	/// <summary>
	/// Returns false and opens a shop when diamonds are short; during the CONFIRM_BUY_WING tutorial
	/// it always returns true. Example: 30 diamonds against a cost of 50 outside the tutorial opens
	/// the cheap package popup if the config allows it and package BuyIDPackage[2] can still be
	/// bought, otherwise the diamond shop. It then shows the needed amount with thousands
	/// separators.
	/// </summary>
	private bool CheckDiamondInSelectWing(int nDiaCost)
	{
		if(CMApp.playerData.m_MyUserInfos.m_nDiamond < nDiaCost && ! CMApp.playerData.CheckMainTutorial(TUTORIAL_ID.CONFIRM_BUY_WING))
		{
			int type = 2;
			if(CMApp.playerData.m_ServerConfig.packageOption.IsPayCheapOpen() &&
			   CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[type]))
			{
				CMUiMainManager.inst.m_DialogShopPackage.ShowPopupDetailPayCheapWithType(DialogShopDetailType.PayCheapInSelectWing);
			}
			else
			{
				CMUiMainManager.inst.SimpleShowDiaShop();
			}
			CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_NEEDDIA_BUYDIA_QUERY, nDiaCost.ToString("n0")));
			return false;
		}
		return true;
	}

	// 뽑기
	public void BuyGacha()
	{
		// During the CONFIRM_BUY_WING tutorial a confirm-only box replaces Ok/Cancel. Both routes
		// call OnNotifyBuyGachaOkCancel, which always draws without consulting the selected node.
		if(! CheckDiamondInSelectWing(CMGameData.inst.m_PlayerWingsList.m_nGachaCost)) { return; }

		if(CMApp.playerData.CheckMainTutorial(TUTORIAL_ID.CONFIRM_BUY_WING))
			CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_WINGS_GACHA_EGG, CMGameData.inst.m_PlayerWingsList.m_nGachaCost.ToString()), this, "OnNotifyBuyGachaOkCancel");
		else
			CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_WINGS_GACHA_EGG, CMGameData.inst.m_PlayerWingsList.m_nGachaCost.ToString()), this, "OnNotifyBuyGachaOkCancel");
	}

	/// <summary>
	/// Highlights a node and shows its details; indexes at or past the list end are ignored. The
	/// previous node is unhighlighted only if it differs and still exists, so passing the current
	/// index just refreshes the view. Gacha nodes show the egg view, and others fill the class view
	/// from game data plus the owned record.
	/// </summary>
	private void SetSelected(int nSelectIndex)
	{
		if(m_ChildItemNode.Count <= nSelectIndex) { return; }

		m_ChildItemNode[nSelectIndex].SetNodeSelected(true);

		// 이전에 선택한 노드와 다르다면
		if(m_nSelectIndex != nSelectIndex && m_nSelectIndex < m_ChildItemNode.Count
		   && null != m_ChildItemNode[m_nSelectIndex])
		{
			m_ChildItemNode[m_nSelectIndex].SetNodeSelected(false);
		}
		
		m_nSelectIndex = nSelectIndex;

		if(m_ChildItemNode[nSelectIndex].m_bGachaWindow)
		{
			m_WingsClassView.gameObject.SetActive(false);
			m_WingsEggView.gameObject.SetActive(true);
		}
		else
		{
			CMDataPlayerWingsInfo gameData = GetGameDataWingsInfo(m_nSelectIndex);
			gEnum.CHAR_CODE wingsCode = GetSelectedWingsCode();
			m_WingsEggView.gameObject.SetActive(false);
			m_WingsClassView.gameObject.SetActive(true);
			m_WingsClassView.SetClassView(gameData.m_WingsType, wingsCode, gameData.m_nIndex, GetMyPlayerWingsInfo(wingsCode));
		}
	}

	protected void OnClickItem(GameObject clickItem)
	{
		// Grid nodes are named by index in UpdateNodeInfo; a name that fails to parse falls back
		// to 0.
		SetSelected(NgConvert.ToInt(clickItem.name, 0));
		CMUiMainManager.inst.PlayClickSound();
	}

	private void OnNotifyBuyOkCancel(bool bClickOk)
	{
		if(bClickOk)
		{
			OnBuy(m_ChildItemNode[m_nSelectIndex].m_bGachaWindow);
		}
	}

	private void OnNotifyBuyGachaOkCancel(bool bClickOk)
	{
		if(bClickOk)
		{
			OnBuy(true);
		}
	}

	private void OnBuy(bool bGacha)
	{
		// Setting isbuy makes the response show the egg popup. A NONE code means nothing is left
		// to draw and only shows the full message; otherwise the code is stored in m_EggWingsCode
		// before the request.
		isbuy = true;
		gEnum.CHAR_CODE gachaWingCode;
		if(bGacha)
		{
			gachaWingCode = getGachaWingCode();
		}
		else
		{
			gachaWingCode = m_ChildItemNode[m_nSelectIndex].m_wingsCode;
		}

		if(gachaWingCode == gEnum.CHAR_CODE.NONE)
		{
			CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.WING_NORMAL_FULL));
		}
		else
		{
			m_EggWingsCode = gachaWingCode;
			NetworkManager.inst.req_buy_wings(CMApp.playerData.m_UserID, (int)gachaWingCode, 0, OnResShopBuyCode);
		}

		Debug.Log("구매 " + m_nSelectIndex + " " + bGacha);
	}
	
	/// <summary>
	/// Draws a random wing the player does not own. Owned picks are swapped past the shrinking end
	/// so they cannot be drawn again: with 8 entries, drawing an owned index 3 makes count 7 and
	/// swaps entries 3 and 7, so Random.Range(0, 7) cannot return it. Returns NONE once all 8 are
	/// owned, and during the CONFIRM_BUY_WING tutorial index 0 is forced while SKW_YELLOW is
	/// unowned.
	/// </summary>
	private gEnum.CHAR_CODE getGachaWingCode()
	{
		// 뽑기를 통해 얻을 수 있는 새날개
		gEnum.CHAR_CODE[] itemArray = new gEnum.CHAR_CODE[] {
			gEnum.CHAR_CODE.SKW_YELLOW,
			gEnum.CHAR_CODE.SKW_GOLD,
			gEnum.CHAR_CODE.SKW_DARK,
			gEnum.CHAR_CODE.SKH_STARS,
			gEnum.CHAR_CODE.SKH_MAGNETS,
			gEnum.CHAR_CODE.SKH_COINS,
			gEnum.CHAR_CODE.SKH_POWERS,
			gEnum.CHAR_CODE.SKH_SHIELDS,
		};

		int count = itemArray.Length;
		while(true)
		{
			int index = Random.Range(0, count);

			if(CMApp.playerData.CheckMainTutorial(TUTORIAL_ID.CONFIRM_BUY_WING) &&
			   GetMyPlayerWingsInfo(gEnum.CHAR_CODE.SKW_YELLOW) == null)
			{
				// 튜토리얼에서는 황금날개를 보낸다
				index = 0;
			}

			if(GetMyPlayerWingsInfo(itemArray[index]) != null)
			{
				--count;
				if(count == 0)
				{
					return gEnum.CHAR_CODE.NONE;
				}

				gEnum.CHAR_CODE temp = itemArray[index];
				itemArray[index] = itemArray[count];
				itemArray[count] = temp;
				continue;
			}
			
			return itemArray[index];
		}
	}

	private void OnNotifyBuyClassupOkCancel(bool bClickOk)
	{
		if(bClickOk)
		{
			// Clearing isbuy makes the response refresh the grid instead of showing the egg popup;
			// the request uses the selected wing's game data code.
			isbuy = false;
			CMDataPlayerWingsInfo gameData = GetGameDataWingsInfo(m_nSelectIndex);
			NetworkManager.inst.req_buy_wings(CMApp.playerData.m_UserID, (int)gameData.m_Code, 0, OnResShopBuyCode);
		}
		Debug.Log("구매 " + m_nSelectIndex + bClickOk);
	}

	protected int GetItemBuyCost(int nItemIndex)
	{
		// Direct purchase always uses the class C price from the node's game data.
		return GetGameDataWingsInfo(nItemIndex).GetBuyCost(gEnum.WINGS_CLASS.C);
	}

	protected int GetItemClassCost(int nItemIndex, gEnum.WINGS_CLASS wingsClass)
	{
		return GetGameDataWingsInfo(nItemIndex).GetBuyCost(wingsClass);
	}

	private void OnCloseGetInfo()
	{
		// Callback from the get-info popup; rebuilds the grid with the newly bought wing selected,
		// then continues the tutorial if one is running.
		UpdateNodeInfo(m_EggWingsCode);

		CheckTutorialCloseSelectAttack();
	}

	private void OnResShopBuyCode(JsonObject packetResponse)
	{
		// Null responses are ignored. On success, the server's diamonds, timestamp and wing list
		// replace local values and are saved before the grid is rebuilt, so the rebuild sees the
		// new wing. On failure the server text is shown, and during the CONFIRM_BUY_WING tutorial
		// closing that box calls CheckTutorialCloseSelectAttack.
		if(packetResponse == null) { return; }

		ReqBuyWings packetResult = ReqBuyWings.Deserialize(packetResponse);
		if(packetResult.IsSuccess() && packetResult.data != null)
		{
			CMApp.playerData.m_MyUserInfos.profileSaveDiamond(packetResult.data.COUNT_DIA, true);
			CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = packetResult.data.LAST_TIME;
			CMApp.playerData.m_MyPlayerWingsInfos.OnResUserInfo(packetResult.data.MY_WINGS_LIST);
			
			CMApp.inst.SaveProfile();

			if(isbuy)
				m_PanelPopupGetInfoWings.ShowGetInfoEgg(m_EggWingsCode, this, "OnCloseGetInfo");
			else
			{
				// Class upgrade path: the grid is rebuilt with the upgraded wing kept selected.
				UpdateNodeInfo(GetGameDataWingsInfo(m_nSelectIndex).m_Code);
				CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_UPDATE_OK));
			}
		}
		else
		{
			if(CMApp.playerData.CheckMainTutorial(TUTORIAL_ID.CONFIRM_BUY_WING))
				CMUiMainManager.inst.ShowMsgBoxConfirm(packetResult.GetFullDis(), this, "CheckTutorialCloseSelectAttack");
			else
				CMUiMainManager.inst.ShowMsgBoxConfirm(packetResult.GetFullDis());
		}
	}

	private void CheckTutorialCloseSelectAttack()
	{
		// Shows the EXIT_WING_SHOP tutorial page when either wing tutorial step is active.
		if(CMApp.playerData.CheckMainTutorial(TUTORIAL_ID.CONFIRM_BUY_WING) ||
		   CMApp.playerData.CheckMainTutorial(TUTORIAL_ID.CONFIRM_GET_WING))
		{
			CMUiMainManager.inst.m_MainTutorial.ShowPopupPage(TUTORIAL_ID.EXIT_WING_SHOP);
		}
	}

	public void CloseSelectWings()
	{
		// The ATTACK_WING_SLOT tutorial page is shown after closing when a wing tutorial step is
		// active.
		ClosePopupPage();
		
		if(CMApp.playerData.CheckMainTutorial(TUTORIAL_ID.CONFIRM_BUY_WING) ||
		   CMApp.playerData.CheckMainTutorial(TUTORIAL_ID.CONFIRM_GET_WING))
		{
			CMUiMainManager.inst.m_MainTutorial.ShowPopupPage(TUTORIAL_ID.ATTACK_WING_SLOT);
		}
	}
}
