using UnityEngine;

// the bridge to the device: its activity, its carrier, its toasts and the store's answers to the pay requests
public class CMPlatformHelper : MonoBehaviour
{
	// the name the native side sends its answers to (UnitySendMessage)
	public const string RECEIVER_NAME = "CMPlatformHelper";

	protected static AndroidJavaObject m_CurrentActivity;

	// the receiver of the native answers lives as long as the app
	public static void CreateReceiver()
	{
		// One receiver only: it is found by the name the native side sends to.
		if (GameObject.Find(RECEIVER_NAME) != null) return;
		GameObject receiver = new GameObject(RECEIVER_NAME);
		receiver.AddComponent<CMPlatformHelper>();
		// Kept across scene loads so answers still arrive after one.
		DontDestroyOnLoad(receiver);
	}

	public static AndroidJavaObject GetCurrentActivity()
	{
		CreateReceiver();
		// Looked up once, then reused.
		if (m_CurrentActivity == null) m_CurrentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		return m_CurrentActivity;
	}

	// the carrier that charges the payments (CMGameConstant.CostOrg)
	public static int GetCostOrg()
	{
		return GetCurrentActivity().Call<int>("getCostOrg");
	}

	// the app store charges as a store, the carriers by SMS
	public static int CostModeByOrg(int costOrg)
	{
		return costOrg == CMGameConstant.CostOrg.AppStore ? CMGameConstant.CostMode.AppStore : CMGameConstant.CostMode.SMS;
	}

	public static void ToastMessage(string msg)
	{
		GetCurrentActivity().Call("toastMessage", msg);
	}

	// this is the Android build: there is no iOS store to ask, its answer is a failure
	public static void ios_Pay(string pointId)
	{
		IOSPayManager.PayCallBack(CMPayResponse.PAY_RESULT_FAILED, string.Empty);
	}

	// the activity's answer to doPay: "reqId,resultCode,orderId"
	void PayCallBack(string message)
	{
		// A limit of 3 keeps commas in the order id: "7,0,A,B" gives 7, 0 and "A,B".
		string[] args = message.Split(new char[] { ',' }, 3);
		AndroidPayManager.PayCallBack(uint.Parse(args[0]), int.Parse(args[1]), args.Length > 2 ? args[2] : string.Empty);
	}

	// the store's answer on iOS: "resultCode,transactionIdentifier"
	void IOSPayCallBack(string message)
	{
		string[] args = message.Split(new char[] { ',' }, 2);
		// A limit of 2 keeps the transaction identifier whole even with commas.
		IOSPayManager.PayCallBack(int.Parse(args[0]), args.Length > 1 ? args[1] : string.Empty);
	}
}
