/*
 * Stores a user's shop purchase records as one JSON string in BuyValues, capped at 1000 characters
 * by the column attribute. BuyValue is the in-memory form of one array element. ParseString turns
 * the stored string into a list, and ToString turns a list back into the string, using the keys
 * package_id, time, max, amount and last_time. last_time is stored as milliseconds since the epoch
 * and is converted through CMUtils and a DateTime extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite4Unity3d;
using UnityEngine;
using SimpleJson;

namespace BRIVABEX.Model {
	[Table ("user_shop_package")]
	public class UserShopPackage : BelongToUser<UserShopPackage> {
        public UserShopPackage() {

        }

        [MaxLength(1000)]
        public string BuyValues { get; set; }
	}

	public class BuyValue {
		public BuyValue() {
			Time = 0;
			Max = 0;
			Amount = 0;
			lastTime = new DateTime(0);
		}

		public BuyValue(int packageId) : this() {
			PackageId = packageId;
		}

		public int PackageId { get; set; }
		public int Time { get; set; }
		public int Max { get; set; }
		public int Amount { get; set; }
		public DateTime lastTime { get; set; }

		public static List<BuyValue> ParseString(string buyValues) {
			List<BuyValue> list = new List<BuyValue>();
			// Null, empty or whitespace-only input yields an empty list without reaching the
			// parser.
			if (buyValues == null || buyValues.Trim() == string.Empty) {
				return list;
			}
			JsonArray jsonObj = (JsonArray)SimpleJson.SimpleJson.DeserializeObject (buyValues);
			foreach (object obj in jsonObj) {
				JsonObject bv = (JsonObject)obj;
				BuyValue bvObj = new BuyValue ();
				object value;
				// An element without package_id is logged and skipped. The other keys are optional
				// and keep the constructor's zero values when absent.
				if (bv.TryGetValue("package_id", out value)) {
					// Convert.ChangeType turns whatever numeric type the parser produced into an
					// int.
					bvObj.PackageId = (int)Convert.ChangeType(value, typeof(int));
				}
				else {
					Debug.LogError("no package id in: "+buyValues);
					continue;
				}
				if (bv.TryGetValue ("time", out value)) {
					bvObj.Time = (int)Convert.ChangeType(value, typeof(int));
				}
				if (bv.TryGetValue ("max", out value)) {
					bvObj.Max = (int)Convert.ChangeType(value, typeof(int));
				}
				if (bv.TryGetValue ("amount", out value)) {
					bvObj.Amount = (int)Convert.ChangeType(value, typeof(int));
				}
				if (bv.TryGetValue ("last_time", out value)) {
					long millisecondsSinceEpoch = (long)Convert.ChangeType(value, typeof(long));
					bvObj.lastTime = CMUtils.CreateByMillisecondsSinceEpoch(millisecondsSinceEpoch);
				}
				list.Add (bvObj);
			}
			return list;
		}
		
		public static string ToString(List<BuyValue> list) {
			// A null list serializes as an empty array.
			if (list == null) {
				list = new List<BuyValue> ();
			}
			JsonArray jsonObj = new JsonArray ();
			foreach (BuyValue obj in list) {
				JsonObject jsonBv = new JsonObject ();
				jsonBv.Add ("package_id", obj.PackageId);
				jsonBv.Add ("time", obj.Time);
				jsonBv.Add ("max", obj.Max);
				jsonBv.Add ("amount", obj.Amount);
				long millisecondsSinceEpoch = obj.lastTime.TotalMillisecondsSinceEpoch();
				jsonBv.Add ("last_time", millisecondsSinceEpoch);
				jsonObj.Add (jsonBv);
			}
			return SimpleJson.SimpleJson.SerializeObject (jsonObj);
		}
	}
}
