/*
 * Starts Android payments by passing a point id and a numeric request id to the current activity,
 * then matches the later callback to the waiting request by that id.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidPayManager {

    static Dictionary<uint, CMPayRequest> dict = new Dictionary<uint, CMPayRequest>();
    static uint reqId = 0;
    public static void DoPay(string pointId, System.Action<CMPayResponse> response)
    {
        // Ids start at 1 and each call takes a new one, so several payments can wait at once.
        reqId += 1;
        var id = reqId;
        var request = new CMPayRequest(pointId, response);
        dict.Add(id, request);

        AndroidJavaObject jo = CMPlatformHelper.GetCurrentActivity();
        Debug.Log("unity DoPay pointid = " + request.PointId + ", reqid = " + id);
        jo.Call("doPay", new string[] { request.PointId, id.ToString() });    
    }

    public static void PayCallBack(uint reqId, int resultCode, string orderId)
    {
        Debug.Log("pay call back reqid = " + reqId + ", resultcode = " + resultCode + ", errorcode = " + orderId);
        CMPayRequest request;
        if (!dict.TryGetValue(reqId, out request) || request == null)
            return;
        // The entry is removed before invoking, so a repeated callback for the same id is ignored.
        dict.Remove(reqId);


        if (request.Response != null)
        {
            CMPayResponse response = new CMPayResponse(resultCode, orderId);
            request.Response(response);
        }
    }
}
