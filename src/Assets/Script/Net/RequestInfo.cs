using UnityEngine;
using System;
using SimpleJson;

/// <summary>
/// 请求对象的基类
/// </summary>
public class RequestInfo
{
	/// <summary>
	/// 请求的URL
	/// </summary>
	public string m_RequestUrl;
	/// <summary>
	/// 请求的参数数据
	/// </summary>
	public SimpleJson.JsonObject m_requsetMsg=new SimpleJson.JsonObject();
	/// <summary>
	/// 请求返回的消息
	/// </summary>
	public SimpleJson.JsonObject m_responseMsg;
	/// <summary>
	/// 请求返回的回调函数
	/// </summary>
	public Action<JsonObject> m_callBackResponse;
}
