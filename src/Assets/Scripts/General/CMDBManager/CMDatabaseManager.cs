/*
 * Opens or creates the on-device SQLite database when the component wakes, and answers requests
 * whose URLs are registered in CMRequestAction.Dispatcher. At startup it creates a table for each
 * model type and then calls each type's static OnInit and OnUpdate hooks through reflection. A
 * matched request is run one frame later in a coroutine, and its JSON result goes to the request's
 * callback. It also turns redeem results, whether saved locally or received from the network, into
 * a RedeemList and passes the new counts and lists to CMApp.playerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BRIVABEX;
using BRIVABEX.Model;
using SimpleJson;
using SQLite4Unity3d;
using UnityEngine;

public partial class CMDatabaseManager : MonoBehaviour
{
	/// <summary>
	/// Set before the Enable check, so it exists even when the database is skipped.
	/// </summary>
	public static CMDatabaseManager Instance;

    /// <summary>
    /// When false, Awake stops right after setting Instance and no connection is opened.
    /// </summary>
    public readonly bool Enable = true;

	private static String DBFile = Application.persistentDataPath + "/cmdata.db";
	
	/// <summary>
	/// Tables are created and hooks run in this listed order.
	/// </summary>
	private static IList<Type> AllModels = new List<Type>
	{
		typeof(SysUpdateInfo),
        typeof(ChannelReview),

		typeof(User),
			typeof(UserCharacter),
			typeof(UserDaily),
			typeof(UserEpisode),
			typeof(UserItem),
			typeof(UserMission),
			typeof(UserWand),
			typeof(UserWing),

        typeof(UserShopPackage),

		typeof(ConfigUpdate),
			typeof(ConfigRewardTask),
			typeof(ConfigRewardAttend),
			typeof(ConfigShopDia),
			typeof(ConfigShopCoin),
			typeof(ConfigShopEnergy),
			typeof(ConfigShopItem),
			typeof(ConfigShopChar),
			typeof(ConfigShopWand),
			typeof(ConfigShopWing),
            typeof(ConfigShopSwingsMix),
			typeof(ConfigCounter),		
			typeof(ConfigCharLimit),
			typeof(ConfigUpgrade),
			typeof(ConfigCharRelive),
			typeof(ConfigRewardRoulette),
			typeof(ConfigTaskLimit),
            typeof(ConfigShopPackage),

		typeof(InitWing),
			typeof(ConfigUnlockWingSlot),

		typeof(InitCharacter),
		typeof(InitWand),

		typeof(LogPayment),
    };

	/// <summary>
	/// Suffixes for hook names; for example "1_1" means a static method named OnUpdate1_1, and
	/// hooks run in this order.
	/// </summary>
	private static List<String> UpdateVersions = new List<string>
	{
		"1_1",
		"2_0",
    };


	private SQLiteConnection conn;
	public SQLiteConnection Conn{get{return conn;}}
	
	private CMModelService _modelService;
	/// <summary>
	/// Created once, on first access, around whatever connection exists at that moment, and then
	/// reused.
	/// </summary>
	public CMModelService ModelService
	{
		get
		{
			if (_modelService == null)
			{
				_modelService = new CMModelService(Conn);
			}
			return _modelService;
		}
	}

	void Awake ()
	{
		Instance = this;

        if (!Enable)
		{
			return;
		}

		// The channel review handling runs before and after InitDB, so both steps wrap the
		// database setup.
		DealChannelReviewBeforeInit();

		InitDB();

        DealChannelReviewAfterInit();
	}

	/// <summary>
	/// Opens an existing file without the Create flag. If opening it or running table setup throws,
	/// the file is copied to ".bak", which overwrites any earlier backup, and then deleted, and a
	/// fresh database is created.
	/// </summary>
	private void InitDB ()
	{
		if (File.Exists(DBFile))
		{
			try
            {
				CreateConnection(SQLiteOpenFlags.ReadWrite);
				CreateTablesIfNeed();
				Debug.Log("update db success: " + System.DateTime.Now.ToString());
			}
			catch (Exception e)
			{
				Debug.LogError("open database error: " + DBFile);
				Debug.LogException(e);
				// The connection is closed before the file is copied and deleted.
				if (Conn != null) Conn.Close();
				File.Copy(DBFile, DBFile + ".bak", true);
				File.Delete(DBFile);
				CreateNewDB();
			}
		}
		else
		{
			CreateNewDB();
		}
	}

	private void CreateNewDB ()
	{
		Debug.Log("create new database: " + DBFile);
		CreateConnection(SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite);
		CreateTablesIfNeed();
	}

	/// <summary>
	/// All tables are created before any hook runs, so hooks can query every model table.
	/// </summary>
	private void CreateTablesIfNeed()
	{
		foreach (var type in AllModels)
		{
			conn.CreateTable(type);
		}

		// Only static methods are searched, and each is invoked with a null target.
		BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

		foreach (var type in AllModels)
		{
			MethodInfo[] methods = type.GetMethods(bindingFlags);

			foreach (MethodInfo method in methods)
			{
				// Only the first parameterless OnInit is called; the break skips any further
				// match.
				if (method.Name == "OnInit" &&
				    method.GetParameters().Length == 0)
				{
					method.Invoke(null, null);
					break;
				}
			}

			// These hooks run on every launch, not once per version, so each one has to tolerate
			// being run again.
			foreach (var updateVersion in UpdateVersions)
			{
				var methodName = "OnUpdate" + updateVersion;

				foreach (MethodInfo method in methods)
				{
					if (method.Name == methodName &&
					    method.GetParameters().Length == 0)
					{
						method.Invoke(null, null);
						break;
					}
				}
			}
		}
	}

	private void DealChannelReviewAfterInit()
	{
		ChannelReview.SetLastVersion(ChannelReviewVersion);
	}

    /// <summary>
    /// The connection is closed and cleared first, so that the file can be deleted; the saved
    /// PlayerPrefs.txt is removed as well.
    /// </summary>
    private void RemoveClientFiles ()
	{
		if (conn != null)
		{
			conn.Close();
			conn = null;
		}
		File.Delete(DBFile);
		File.Delete(Application.persistentDataPath + "/PlayerPrefs.txt");
	}

	private void CreateConnection (SQLiteOpenFlags flags)
	{
		conn = new SQLiteConnection(DBFile, flags, true);
	}

	private void OnApplicationQuit()
	{
		if (conn != null)
		{
			conn.Close();
		}
	}




	/// <summary>
	/// A URL not in the dispatcher counts as not local.
	/// </summary>
	public bool IsLocalRequest(RequestInfo reqInfo)
	{
		string url = reqInfo.m_RequestUrl;
		CMRequestAction action = FindAction(url);
		if (action != null)
		{
			return action.IsLocal;
		}
		return false;
	}

	/// <summary>
	/// An unknown URL is only logged, and the request's callback is never called.
	/// </summary>
	public void StartRequestLocal(RequestInfo reqInfo)
	{
		string url = reqInfo.m_RequestUrl;
		CMRequestAction action = FindAction(url);
		if (action != null)
		{
			StartCoroutine(callInNextFrame(action, reqInfo));
		}
		else
		{
			Debug.LogError("no action for url: " + url);
		}
	}

	public RedeemList OnRespRedeemSingle (RespRedeemSingle redeem)
	{
		CHAR_Info[] userChars;
		WAND_Info[] userWands;
		WINGS_Info[] userWings;
		ITEM_Info[] userItems;

        // SaveRedeem stores the redeem and returns, through the out parameters, the user's updated
        // character, wand, wing and item arrays.
        RedeemList redeemList = ModelService.SaveRedeem(redeem, out userChars, out userWands, out userWings, out userItems);
        CMApp.playerData.OnRespRedeemSingle(redeemList.CoinCount, redeemList.DiaCount, redeemList.KeyCount, redeemList.EnergyCount, 
            userChars, userWands, userWings, userItems);

        return redeemList;
	}

    /// <summary>
    /// Builds the result from server data without going through ModelService; each list stays null
    /// when its source is null or empty.
    /// </summary>
    public RedeemList OnRespRedeemNet(RespRedeemNet redeem)
    {
		RespRedeemNet._inline_data data = redeem.data;
        RedeemList redeemList = new RedeemList();

        // The REDEEM_COUNT_* fields fill the returned list, while the separate COUNT_* fields
        // below go to player data.
        redeemList.DiaCount = data.REDEEM_COUNT_DIA;
        redeemList.CoinCount = data.REDEEM_COUNT_COIN;
        redeemList.KeyCount = data.REDEEM_COUNT_KEY;
        redeemList.EnergyCount = data.REDEEM_COUNT_ENERGY;
		if (data.ITEM_LIST != null && data.ITEM_LIST.Length > 0)
        {
			redeemList.Items = new List<RedeemList.Item>();
			foreach (var item in data.ITEM_LIST)
            {
                var logItem = new RedeemList.Item();
				logItem.ItemCode = item.ITEM_CODE;
				logItem.ItemCount = item.ITEM_COUNT;
                redeemList.Items.Add(logItem);
			}
        }
        if (data.REDEEM_CHAR_LIST != null && data.REDEEM_CHAR_LIST.Length > 0)
        {
			redeemList.UserChars = new List<RedeemList.UserChar>();
			foreach (var userChar in data.REDEEM_CHAR_LIST)
			{
				var redeemChar = new RedeemList.UserChar();
				redeemChar.CharCode = userChar.CHAR_CODE;
				redeemChar.ValueDiamonds = userChar.COUNT_DIA;
				redeemList.UserChars.Add(redeemChar);
			}
        }
        if (data.REDEEM_WAND_LIST != null && data.REDEEM_WAND_LIST.Length > 0)
        {
			redeemList.UserWands = new List<RedeemList.UserWand>();
			foreach (var userWand in data.REDEEM_WAND_LIST)
			{
				var redeemWand = new RedeemList.UserWand();
				redeemWand.WandCode = userWand.WAND_CODE;
				redeemWand.ValueDiamonds = userWand.COUNT_DIA;
				redeemList.UserWands.Add(redeemWand);
			}
        }
        if (data.REDEEM_WINGS_LIST != null && data.REDEEM_WINGS_LIST.Length > 0)
        {
			redeemList.UserWings = new List<RedeemList.UserWing>();
			foreach (var userWing in data.REDEEM_WINGS_LIST)
			{
				var redeemWing = new RedeemList.UserWing();
				redeemWing.WingCode = userWing.WING_CODE;
				redeemWing.WingClass = userWing.WING_CLASS;
				redeemWing.ValueDiamonds = userWing.COUNT_DIA;
				redeemList.UserWings.Add(redeemWing);
			}
        }

        CMApp.playerData.OnRespRedeemNet(data.COUNT_COIN, data.COUNT_DIA, data.COUNT_KEY, data.COUNT_ENERGY, 
            data.CHAR_LIST, data.WAND_LIST, data.WINGS_LIST, data.ITEM_LIST);

        return redeemList;
    }

    //======================================================================
	// private
	//======================================================================

	private CMRequestAction FindAction(string url)
	{
		// Returns null for any URL that is not registered.
		if (CMRequestAction.Dispatcher.ContainsKey(url))
		{
			return CMRequestAction.Dispatcher[url];
		}
		return null;
	}

	private IEnumerator callInNextFrame(CMRequestAction action, RequestInfo reqInfo)
	{
		// Waiting one frame means the callback never runs inside the StartRequestLocal call.
		yield return null;
		if (action.IsAsync)
		{
			callAsyncAction(action.AsyncAction, reqInfo);
		}
		else
		{
			callSyncAction(action.Action, reqInfo);
		}
	}

	private void callSyncAction(LocalRequestAction action, RequestInfo reqInfo)
	{
		// The handler's return value is delivered only when a callback was supplied.
		JsonObject respObj = action(reqInfo);
		if (reqInfo.m_callBackResponse != null)
		{
			reqInfo.m_callBackResponse(respObj);
		}
	}

	private void callAsyncAction(LocalRequestAsyncAction action, RequestInfo reqInfo)
	{
		Action<JsonObject> respAction;
		if (reqInfo.m_callBackResponse != null)
		{
			respAction = reqInfo.m_callBackResponse;
		}
		else
		{
			// A no-op callback is used so the async handler can always call its callback.
			respAction = _ => {};
		}
		action(reqInfo, respAction);
	}
}
