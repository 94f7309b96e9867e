/*
 * Holds shared game constants and lookup helpers: id-to-name mappings for characters, wands, wing
 * grades, wings and items, plus price tables and analytics event ids. The PayPoint factories pick
 * a charge for a payment channel. Each takes a CostOrg value and returns a PayPoint whose point
 * id, Money and Diamonds are chosen for that channel, tagged with an UmengPayItem name. The
 * package arrays at the top are parallel by slot index. The Gift factories also read
 * PACKAGE_PRICEs, so changing that array changes what those gifts charge.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Reflection;

public static class CMGameConstant
{
	/// <summary>
	/// Whole currency units per package slot; Gift0 to Gift4 multiply by 100 to get Money, so slot
	/// 0 becomes 8 * 100 = 800.
	/// </summary>
	public static readonly int[] PACKAGE_PRICEs = new int[]{8, 18, 18, 30, 30};
	/// <summary>
	/// Read by the same slot index as BuyIDPackage, so both arrays must keep equal length and
	/// matching order.
	/// </summary>
	public static int[] IOS_PACKAGE_PRICE_DIA =  new int[]{90, 250,  250,  450,  450};
	public static int IOS_FLASH_SALE_DIA = 10;
	public static int IOS_UNLOCK_DIA = 50;

	/// <summary>
	/// Package id per slot: id 7 sits in slot 0 and therefore maps to 90 diamonds in
	/// IOS_PACKAGE_PRICE_DIA.
	/// </summary>
	public static int[] BuyIDPackage = new int[]{7, 1, 2, 3, 4};
	public static int BuyIDFlashSale = 5;

	/// <summary>
	/// The flash-sale id is checked first, then the package ids are searched linearly. Examples:
	/// pid 5 gives 10; pid 3 is found at slot 3 and gives 450; pid 6 matches nothing, so the method
	/// logs an error and returns 0. Callers can treat a result of 0 as not found.
	/// </summary>
	public static int IOSPackagePriceDiaByPackageId(int pid) {
		if (pid == BuyIDFlashSale)
			return IOS_FLASH_SALE_DIA;
		for (int i = 0; i < BuyIDPackage.Length; ++i) {
			if (BuyIDPackage[i] == pid)
				return IOS_PACKAGE_PRICE_DIA[i];
		}
		Debug.LogError("no pid found: " + pid);
		return 0;
	}

	public static class CharacterCode
	{
		/// <summary>
		/// Character codes sit in the 1100 range; CharNameByCode below maps each one to its display
		/// name.
		/// </summary>
		public const int CharBlue = 1100;
		public const int CharYellow = 1101;
		public const int CharBrown = 1102;
		public const int CharWhite = 1103;
		
		public static string CharNameByCode(int code) {
			switch (code) {
			case CharBlue:
				return "天天";
			case CharYellow:
				return "萌萌";
			case CharBrown:
				return "鲁斯";
			case CharWhite:
				return "瑞可";
			default:
				// An unknown code is logged and a placeholder string is returned instead of
				// throwing, so callers always get a non-null name.
				Debug.LogError("unknow char code:" + code);
				return "unknown";
			}
		}
	}

	public static class WandCode
	{
		public const int AirStick = 1;
		public const int NimbleStick = 2;
		public const int LimberStick = 3;
		
		public static string WandNameByCode(int code) {
			if (code == AirStick)
				return "经典魔杖";
			else if (code == NimbleStick)
				return "生命魔杖";
			else if (code == LimberStick)
				return "飞天魔杖";
			else {
				Debug.LogError("unknow wand code:" + code);
				// This fallback is spelled "unknow", not "unknown" as in the other lookups, so any
				// code that compares against the fallback text must match this exact string.
				return "unknow";
			}
		}
	}

	public static class WingsClass
	{
		public const int C = 1;
		public const int B = 2;
		public const int A = 3;
		public const int S = 4;
		
		/// <summary>
		/// Each grade label ends with a space, so the caller can prepend it directly to a wing name
		/// without adding a separator.
		/// </summary>
		public static string WingClassNameByClass(int cls) {
			if (cls == C)
				return "C级 ";
			else if (cls == B)
				return "B级 ";
			else if (cls == A)
				return "A级 ";
			else if (cls == S)
				return "S级 ";
			else {
				Debug.LogError("unknow Wing class num: " + cls);
				return "unknown";
			}
		}
	}
	
	public static class WingsCode
	{
		/// <summary>
		/// Wing codes fall in two ranges, the SKW_ group in the 1200s and the SKH_ group in the
		/// 1300s. WingNameByCode covers all eleven codes.
		/// </summary>
		public const int SKW_Yellow = 1200;
		public const int SKW_Gold = 1201;
		public const int SKW_Red = 1202;
		public const int SKW_Dark = 1203;
		
		public const int SKH_Starts = 1300;
		public const int SKH_Magnets = 1301;
		public const int SKH_Coins = 1302;
		public const int SKH_Powers = 1303;
		public const int SKH_Shields = 1304;
		public const int SKH_Healths = 1305;
		public const int SKH_Manas = 1306;
		
		public static string WingNameByCode(int code) {
			if (code == SKW_Yellow) {
				return "黄翼";
			}
			else if (code == SKW_Gold) {
				return "金翼";
			}
			else if (code == SKW_Red) {
				return "红翼";
			}
			else if (code == SKW_Dark) {
				return "暗翼";
			}
			else if (code == SKH_Starts) {
				return "星翼";
			}
			else if (code == SKH_Magnets) {
				return "磁翼";
			}
			else if (code == SKH_Coins) {
				return "币翼";
			}
			else if (code == SKH_Powers) {
				return "力翼";
			}
			else if (code == SKH_Shields) {
				return "盾翼";
			}
			else if (code == SKH_Healths) {
				return "命翼";
			}
			else if (code == SKH_Manas) {
				return "法翼";
			}
			else {
				Debug.LogError("unknow wing code:" + code);
				return "unknown";
			}
		}
	}

	public static class WingsType
	{
		public const int Attack = 1;
		public const int Buff = 2;
	}
	
	public static class ItemCode
	{
		public const int Warp = 1;
		public const int Teleport = 2;
		public const int TouchFlying = 3;
		public const int Hpup = 4;
		public const int Mpup = 5;
		
		/// <summary>
		/// Item codes run from 1 to 5; any other value is logged and returns the "unknown"
		/// placeholder.
		/// </summary>
		public static string ItemNameByCode(int code) {
			if (code == Warp)
				return "加速道具";
			else if (code == Teleport)
				return "传送道具";
			else if (code == TouchFlying)
				return "接力道具";
			else if (code == Hpup)
				return "生命道具";
			else if (code == Mpup)
				return "魔法道具";
			else {
				Debug.LogError("unknow item code:" + code);
				return "unknown";
			}
		}
	}

	/// <summary>
	/// An immutable price record. The constructor is private, so instances come only from the
	/// static factory methods below.
	/// </summary>
	public class PayPoint
	{
		public readonly string PointId;
		/// <summary>
		/// Money is in hundredths of the currency unit: 500 means 5 and 1800 means 18.
		/// </summary>
		public readonly int Money;
		public readonly int Diamonds;
		public readonly string ItemName;
		
		private PayPoint(string PointId, int Money, int Diamonds, string item_name) {
			this.PointId = PointId;
			this.Money = Money;
			this.Diamonds = Diamonds;
			this.ItemName = item_name;
		}
		
		/// <summary>
		/// The format is chosen by how many trailing zeros Money has. For example, 500 divides by
		/// 100 and gives "5"; 150 divides only by 10 and gives "1.5"; 125 gives "1.25". Values with
		/// decimals use the current culture's decimal separator.
		/// </summary>
		public string ToMoneyString() {
			if (this.Money % 100 == 0)
				return String.Format("{0:D}", Money / 100);
			if (this.Money % 10 == 0) {
				return String.Format("{0:F1}", Money / 100.0);
			}
			return String.Format("{0:F2}", Money / 100.0);
			
		}
		
		/// <summary>
		/// This pattern repeats in the other Dia and Gift factories. The local money applies to the
		/// carrier branches. The AppStore branch sets its own price and diamonds (here 100 and 10).
		/// CostOrg.None, CostOrg.Other and any unlisted value go to default, which has an empty
		/// PointId and the standard price.
		/// </summary>
		public static PayPoint Dia50(int payorg) {
			int money = 500;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("001", money, 50, UmengPayItem.Diamond50);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_01>", money, 50, UmengPayItem.Diamond50);
			case CostOrg.ChinaUnicom:
				return new PayPoint("001", money, 50, UmengPayItem.Diamond50);
			case CostOrg.ChinaTelecom:
				return new PayPoint("5174209", money, 50, UmengPayItem.Diamond50);
			case CostOrg.AppStore:
				return new PayPoint("com.pelvevio.fbmfs.1rmb", 100, 10, UmengPayItem.Diamond50);
			default:
				return new PayPoint(string.Empty, 500, 50, UmengPayItem.Diamond50);;
			}
		}
		
		public static PayPoint Dia110(int payorg) {
			int money = 1000;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("002", money, 110, UmengPayItem.Diamond110);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_02>", money, 110, UmengPayItem.Diamond110);
			case CostOrg.ChinaUnicom:
				return new PayPoint("002", money, 110, UmengPayItem.Diamond110);
			case CostOrg.ChinaTelecom:
				return new PayPoint("5174210", money, 110, UmengPayItem.Diamond110);
			case CostOrg.AppStore:
				return new PayPoint("com.pelvevio.fbmfs.8rmb", 800, 90, UmengPayItem.Diamond50);
			default:
				return new PayPoint(string.Empty, 1000, 110, UmengPayItem.Diamond110);;
			}
		}
		
		public static PayPoint Dia180(int payorg) {
			int money = 1500;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("003", money, 180, UmengPayItem.Diamond180);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_03>", money, 180, UmengPayItem.Diamond180);
			case CostOrg.ChinaUnicom:
				return new PayPoint("003", money, 180, UmengPayItem.Diamond180);
			case CostOrg.ChinaTelecom:
				return new PayPoint("5174211", money, 180, UmengPayItem.Diamond180);
			case CostOrg.AppStore:
				return new PayPoint("com.pelvevio.fbmfs.12rmb", 1200, 150, UmengPayItem.Diamond50);
			default:
				return new PayPoint(string.Empty, 1500, 180, UmengPayItem.Diamond180);;
			}
		}
		
		public static PayPoint Dia260(int payorg) {
			int money = 2000;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("004", money, 260, UmengPayItem.Diamond260);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_04>", money, 260, UmengPayItem.Diamond260);
			case CostOrg.ChinaUnicom:
				return new PayPoint("004", money, 260, UmengPayItem.Diamond260);
			case CostOrg.ChinaTelecom:
				return new PayPoint("5174212", money, 260, UmengPayItem.Diamond260);
			case CostOrg.AppStore:
				return new PayPoint("com.pelvevio.fbmfs.18rmb", 1800, 250, UmengPayItem.Diamond50);
			default:
				return new PayPoint(string.Empty, 2000, 260, UmengPayItem.Diamond260);;
			}
		}
		
		/// <summary>
		/// The switch has no ChinaTelecom case, so that channel falls to default and gets an empty
		/// PointId with 3000 and 450.
		/// </summary>
		public static PayPoint Dia450(int payorg) {
			int money = 3000;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("005", money, 450, UmengPayItem.Diamond450);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_05>", money, 450, UmengPayItem.Diamond450);
			case CostOrg.ChinaUnicom:
				return new PayPoint("005", money, 450, UmengPayItem.Diamond450);
			case CostOrg.AppStore:
				return new PayPoint("com.pelvevio.fbmfs.30rmb", 3000, 450, UmengPayItem.Diamond50);
			default:
				return new PayPoint(string.Empty, 3000, 450, UmengPayItem.Diamond450);;
			}
		}

		/// <summary>
		/// Unlocking grants no diamonds, so every branch passes 0. The switch has no AppStore case,
		/// so AppStore takes the default branch.
		/// </summary>
		public static PayPoint UnLockEpisode(int payorg) {
			int money = 500;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("006", money, 0, UmengPayItem.UnlockEpisode);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_06>", money, 0, UmengPayItem.UnlockEpisode);
			case CostOrg.ChinaUnicom:
				return new PayPoint("006", money, 0, UmengPayItem.UnlockEpisode);
			case CostOrg.ChinaTelecom:
				return new PayPoint("5174213", money, 0, UmengPayItem.UnlockEpisode);
			default:
				return new PayPoint(string.Empty, money, 0, UmengPayItem.UnlockEpisode);;
			}
		}

		/// <summary>
		/// Every branch uses the same money, 1000, and passes 0 as Diamonds.
		/// </summary>
		public static PayPoint Dia120(int payorg) {
			int money = 1000;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("016", money, 0, UmengPayItem.Diamond120);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_07>", money, 0, UmengPayItem.Diamond120);
			case CostOrg.ChinaUnicom:
				return new PayPoint("016", money, 0, UmengPayItem.Diamond120);
			case CostOrg.ChinaTelecom:
				return new PayPoint("TOOL13", money, 0, UmengPayItem.Diamond120);
			case CostOrg.AppStore:
				return new PayPoint("com.pelvevio.fbmfs.8rmb", money, 0, UmengPayItem.Diamond120);
			default:
				return new PayPoint(string.Empty, money, 0, UmengPayItem.Diamond120);
			}
		}

		/// <summary>
		/// The price comes from PACKAGE_PRICEs[0] rather than a literal, so editing that table
		/// changes this charge. This factory is tagged UmengPayItem.Gift5, while Gift1 to Gift4
		/// carry the matching tags.
		/// </summary>
		public static PayPoint Gift0(int payorg) {
			int money = PACKAGE_PRICEs[0] * 100;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("017", money, 0, UmengPayItem.Gift5);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_08>", money, 0, UmengPayItem.Gift5);
			case CostOrg.ChinaUnicom:
				return new PayPoint("017", money, 0, UmengPayItem.Gift5);
			case CostOrg.ChinaTelecom:
				return new PayPoint("TOOL14", money, 0, UmengPayItem.Gift5);
			default:
				return new PayPoint(string.Empty, money, 0, UmengPayItem.Gift5);
			}
		}
		public static PayPoint Gift1(int payorg) {
			int money = PACKAGE_PRICEs[1] * 100;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("018", money, 0, UmengPayItem.Gift1);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_09>", money, 0, UmengPayItem.Gift1);
			case CostOrg.ChinaUnicom:
				return new PayPoint("018", money, 0, UmengPayItem.Gift1);
			case CostOrg.ChinaTelecom:
				return new PayPoint("TOOL15", money, 0, UmengPayItem.Gift1);
			default:
				return new PayPoint(string.Empty, money, 0, UmengPayItem.Gift1);
			}
		}
		public static PayPoint Gift2(int payorg) {
			int money = PACKAGE_PRICEs[2] * 100;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("019", money, 0, UmengPayItem.Gift2);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_10>", money, 0, UmengPayItem.Gift2);
			case CostOrg.ChinaUnicom:
				return new PayPoint("019", money, 0, UmengPayItem.Gift2);
			case CostOrg.ChinaTelecom:
				return new PayPoint("TOOL16", money, 0, UmengPayItem.Gift2);
			default:
				return new PayPoint(string.Empty, money, 0, UmengPayItem.Gift2);
			}
		}
		public static PayPoint Gift3(int payorg) {
			int money = PACKAGE_PRICEs[3] * 100;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("020", money, 0, UmengPayItem.Gift3);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_11>", money, 0, UmengPayItem.Gift3);
			case CostOrg.ChinaUnicom:
				return new PayPoint("020", money, 0, UmengPayItem.Gift3);
			case CostOrg.ChinaTelecom:
				return new PayPoint("TOOL17", money, 0, UmengPayItem.Gift3);
			default:
				return new PayPoint(string.Empty, money, 0, UmengPayItem.Gift3);
			}
		}
		public static PayPoint Gift4(int payorg) {
			int money = PACKAGE_PRICEs[4] * 100;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("021", money, 0, UmengPayItem.Gift4);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_12>", money, 0, UmengPayItem.Gift4);
			case CostOrg.ChinaUnicom:
				return new PayPoint("021", money, 0, UmengPayItem.Gift4);
			case CostOrg.ChinaTelecom:
				return new PayPoint("TOOL18", money, 0, UmengPayItem.Gift4);
			default:
				return new PayPoint(string.Empty, money, 0, UmengPayItem.Gift4);
			}
		}
		/// <summary>
		/// Money 100 is one whole unit. Unlike the other factories, the ChinaMobile and ChinaUnicom
		/// branches use different point ids here ("023" and "022").
		/// </summary>
		public static PayPoint SpecialDia10(int payorg) {
			int money = 100;
			switch (payorg) {
			case CostOrg.ChinaMobile:
				return new PayPoint("023", money, 0, UmengPayItem.SpecialDiamond10);
			case CostOrg.ChinaMM:
				return new PayPoint("<MM_PAYCODE_13>", money, 0, UmengPayItem.SpecialDiamond10);
			case CostOrg.ChinaUnicom:
				return new PayPoint("022", money, 0, UmengPayItem.SpecialDiamond10);
			case CostOrg.ChinaTelecom:
				return new PayPoint("TOOL19", money, 0, UmengPayItem.SpecialDiamond10);
			default:
				return new PayPoint(string.Empty, money, 0, UmengPayItem.SpecialDiamond10);
			}
		}

		/// <summary>
		/// Uses reflection over PayPoint's public fields, keeps only the static ones, casts each
		/// value to PayPoint and returns the first whose ItemName equals itemName. It returns null
		/// when nothing matches.
		/// </summary>
		public static PayPoint ObjectByItemName(string itemName) {
			FieldInfo[] fields = typeof(PayPoint).GetFields().Where((f) => {return f.IsStatic;}).ToArray();
			foreach (var f in fields) {
				PayPoint p = (PayPoint)f.GetValue(null);
				if (p.ItemName == itemName)
					return p;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Analytics event id strings. Each public constant here is also picked up automatically by
	/// GetEventIds.
	/// </summary>
	public static class UMSEvent
	{
		public const string Guide01Load ="guide_01_load";
		public const string Guide02Success ="guide_02_success";
		
		public const string Guide03Npc1 ="guide_03_npc1";
		
		public const string Guide04Move = "guide_04_move";
		
		public const string Guide05Item = "guide_05_item";
		
		public const string Guide06SkillSpec ="guide_06_skill_spec";
		public const string Guide07Skill ="guide_07_skill";
		
		public const string Guide08CloseResult = "guide_08_close_result";
		
		public const string Guide09Dead ="guide_09_dead";
		
		public const string Guide10Npc2 ="guide_10_npc2";
		
		public const string Guide11Map ="guide_11_map";
		
		public const string Guide12EnterEpisode ="guide_12_enter_episode";
		
		public const string Guide13CloseWing ="guide_13_close_wing";
		public const string Guide14Wing ="guide_14_wing";
		public const string Guide15SelectWing ="guide_15_select_wing";
		
		public const string Guide16Powerup ="guide_16_powerup";
		
		public const string Guide17BuyTrans ="guide_17_buy_trans";
		
		public const string Guide18EnterBat2 ="guide_18_enter_bat2";
		
		public const string Guide19EnterBat2Dead ="guide_19_enter_bat2_dead";
		public const string Guide20EnterBat2Success ="guide_20_enter_bat2_success";
		public const string Guide21Attendance ="guide_21_attendance";
		
		public const string NewFirstRevive = "new_first_revive";
		public const string NewFirstTouchFlying = "new_first_touchflying";
		public const string New3rdEnterBat = "new_3rd_enter_bat";
		
		public const string NewFirstQuit = "new_first_quit";
		public const string NewFirstQuitEpisode = "new_first_quit_episode";
		
		/// <summary>
		/// Lazily filled cache. It stays null until the first GetEventIds call and is reused after
		/// that.
		/// </summary>
		private static string[] _eventIds = null;
		public static string[] GetEventIds() {
			if (_eventIds == null) {
				// Constants count as public static fields, so all event ids are returned, while
				// the private cache field is excluded by the Public flag. Reflection does not
				// promise any field order, so callers should not depend on the index of an id.
				FieldInfo[] fs = typeof(UMSEvent).GetFields(BindingFlags.Public | BindingFlags.Static);
				_eventIds = new string[fs.Length];
				for (int i = 0; i < fs.Length; ++i) {
					// The cast requires every public static field of this class to be a string;
					// adding a public static field of another type would make this throw.
					_eventIds[i] = (string)fs[i].GetValue(null);
				}
			}
			// The same array instance is returned on every call, so a caller that changes an
			// element changes it for all later callers.
			return _eventIds;
		}
	}
	
	public static class AcqType
	{
		/// <summary>
		/// Acquisition type codes 20 and 50, kept as plain int constants.
		/// </summary>
		public const int AcqTypeBuy = 20;
		public const int AcqTypeRedeem = 50;
	}
	
	public static class BuyCode
	{
		/// <summary>
		/// Purchase category codes numbered 1 to 4.
		/// </summary>
		public const int DIAMOND = 1;
		public const int REVIVE = 2;
		public const int UNLOCK = 3;
		public const int GIFT_PACKAGE = 4;
	}
	
	public static class CharUpgradeCostDia
	{
		public const int REVERSED1 = 20;
		public const int REVERSED2 = 8;
	}

	public static class CostMode
	{
		/// <summary>
		/// Payment mode codes.
		/// </summary>
		public const int SMS = 1;
		public const int AppStore = 2;
	}

	/// <summary>
	/// Channel keys that the PayPoint factories switch on. No factory has a case for None or Other,
	/// so both take each factory's default branch.
	/// </summary>
	public static class CostOrg
	{
		public const int None = 0;
		public const int ChinaMobile = 1000;
		public const int ChinaMM = 1001;
		public const int ChinaUnicom = 2000;
		public const int ChinaTelecom = 3000;
		public const int AppStore = 5000;
		public const int Other = 4000;
	}
	
	public static class UmengPayItem
	{
		/// <summary>
		/// These are the ItemName values given to PayPoint instances and the keys that
		/// ObjectByItemName compares against.
		/// </summary>
		public const string UnlockEpisode = "unlock_episode";
		public const string Diamond50 = "diamond50";
		public const string Diamond110 = "diamond110";
		public const string Diamond180 = "diamond180";
		public const string Diamond260 = "diamond260";
		public const string Diamond450 = "diamond450";
		public const string Diamond120 = "diamond120";
		public const string Gift1 = "gift1";
		public const string Gift2 = "gift2";
		public const string Gift3 = "gift3";
		public const string Gift4 = "gift4";
		public const string Gift5 = "gift5";
		public const string SpecialDiamond10 = "special_diamond10";
	}
}
