/*
 * Holds the status part shared by every server reply and turns it into checks and display text.
 * ParseCode reads the top-level "code" and "codemsg" keys, IsOK, IsLast and IsSuccess test the
 * code, and GetCodeDis and GetFullDis map it to text. Subclasses call ParseCode from their own
 * Deserialize before reading their payload, and the base Deserialize does only that step.
 */
using UnityEngine;
using System;
using SimpleJson;

/// <summary>
/// 请求基类数据
/// </summary>
public class RespBase
{
	/// <summary>
	/// 请求返回的状态信息200获取成功，201最后一条数据，404 默认代码表示没有返回
	/// </summary>
	public int code=404;
	/// <summary>
	/// Optional server text. It stays null when the reply has no "codemsg" key, and GetFullDis
	/// treats null the same as an empty string.
	/// </summary>
	public string codemsg;

	/// <summary>
	/// 解析请求基本数据信息。
	/// </summary>
	/// <param name="json">请求返回的数据</param>
	public void ParseCode (JsonObject json)
	{
		object v = null;
		if (json.TryGetValue ("code", out v)) {
			// The field is only overwritten when the key exists, so a reply without "code" keeps
			// 404 and IsOK returns false.
			code = Convert.ToInt32 (v);
		}
		if (json.TryGetValue ("codemsg", out v)) {
			codemsg = Convert.ToString (v);
		}
	}
	/// <summary>
	/// 请求是否正常
	/// </summary>
	public bool IsOK ()
	{
		// Codes 200 and 201 both count as success, and 201 also marks the last page, which IsLast
		// checks.
		return code == 200 || 201 == code;
	}
	/// <summary>
	/// 判断是否是最后的一页数据
	/// </summary>
	public bool IsLast ()
	{
		return 201 == code;
	}
	/// <summary>
	/// 判断是否请求成功正常数据
	/// </summary>
	public bool IsSuccess ()
	{
		return 200 == code;
	}
	/// <summary>
	/// 获取完整状态描述
	/// </summary>
	public string GetFullDis ()
	{
		// For code 350 with codemsg "x" this gives " 钻石不足!" followed by a newline and "x"; with a
		// null or empty codemsg it gives only the code text.
		return GetCodeDis () + (codemsg != null && codemsg.Length > 0 ? "\n" + codemsg : string.Empty);
	}
	/// <summary>
	/// 获取code代码的描述
	/// </summary>
	public string GetCodeDis ()
	{

		// Every message starts with a space. Codes not listed here, including 200 and 201, fall to
		// the default text, and a reply parsed without a code shows the 404 text.
		switch (code) {
		case 300:
			return " bind-type is undefine";
		case 301:
			return " bind-value is error";
		case 310:
			return " 该用户不存在! ";
		case 312:
			return " 好友不存在! ";
		case 313:
			return " 奖励已领取!";
		case 315:
			return " 该名称已被占用,请重新修改!";
		case 316:
			return " 你没有收到这个好友的邀请!";
		case 317:
			return " 你不是这个人的好友!";
		case 320:
			return " 任务还没完成!";
		case 321:
			return " 道具不合法!";
		case 322:
			return " 魔杖不合法!";
		case 323:
			return " 人物不合法!";
		case 324:
			return " 宠物不合法!";
		case 325:
			return " 关卡尚未解锁!";
		case 327:
			return " 鸟的class已满！";
		case 328:
			return " 合并宠物失败！";
		case 336:
			return " 好友已存在！";
		case 337:
			return " 已邀请过了!";
		case 340:
			return " 购买失败!";
		case 341:
			return " 角色已存在，无需购买!";
		case 342:
			return " 魔杖已存在，无需购买!";
		case 343:
			return " 宠物已存在，无需购买!";
		case 350:
			return " 钻石不足!";
		case 351:
			return " 钥匙不足!";
		case 352:
			return " 银币不足!";
		case 353:
			return " 体力不足!";
		case 360:
			return " 商品编码错误！";
		case 361:
			return " 购买<钻石>失败！";
		case 362:
			return " 购买<银币>失败！";
		case 363:
			return " 购买<角色>失败！";
		case 364:
			return " 购买<宠物>失败！";
		case 365:
			return " 购买<魔杖>失败！";
		case 366:
			return " 购买<体力>失败！";
		case 367:
			return " 购买<道具>失败！";
		case 370:
			return " EPISODE error";
		case 371:
			return " EPISODE Relive is over";
		case 372:
			return " EPISODE KEY error";
		case 380:
			return " 已满！ ";
		case 381:
			return " wing level is full";
		case 382:
			return " char attack level is full";
		case 383:
			return " char tech level is full";
		case 384:
			return " char hp level is full";
		case 385:
			return " char mp level is full";
		case 386:
			return " 体力已满！ ";
		case 387:
			return " none energy to send";
		case 388:
			return " none energy can take";
		case 390:
			return " 奖励物品编码错误！ ";
		case 391:
			return " 签到奖励编码错误! ";
		case 392:
			return " 成就编码错误! ";
		case 393:
			return " 每日任务编码错误! ";
		case 394:
			return " 活动任务编码错误! ";
		case 401:
			return " 无效的兑换码";
		case 402:
			return " 兑换码已过期";
		case 403:
			return " 兑换码已被使用";
		case 404:
			return " return data is error";
		case 405:
			return " 兑换码使用超过限制";
		case 411:
			return " 您已经购买过这件商品";
		case 412:
			return " 礼包错误";
		case 500:
			return " have no url";
		case 510:
			return " param error";
		case 511:
			return " param is null";
		case 512:
			return " param format is error ";
		case 513:
			return " param amount is error ";
		case 600:
			return " option";
		default:
			return " error no defined ";
		}
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static RespBase Deserialize (JsonObject json)
	{
		RespBase b = new RespBase ();
		// Gives a result with only code and codemsg set, for replies whose payload the caller does
		// not need.
		b.ParseCode (json);

		return b;
	}

}
