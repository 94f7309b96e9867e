/*
 * Stores how many of one item code a user holds, with LastTime stamped at construction.
 * FindOneByUserIdAndItemCode fetches the row for one user and item.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	[Table ("user_item")]
	public class UserItem : BelongToUser<UserItem> {
		public UserItem () {
			this.LastTime = DateTime.Now;
		}

		public UserItem (int userId)
		: this () {
			this.UserId = userId;
		}

		public int ItemCode { get; set; }
		public int ItemCount { get; set; }
		public DateTime LastTime { get; set; }

		public static UserItem FindOneByUserIdAndItemCode (int userId, int itemCode) {
			return FindOneBySQL ("UserId = ? and ItemCode = ?", userId, itemCode);
		}
	}
}
