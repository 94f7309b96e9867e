/*
 * Stores a wand a user owns and its current level, one row per user and wand code as looked up by
 * FindOneByUserIdAndWandCode. The two-argument constructor copies code, level and AcqType from an
 * InitWand template and gets CreateTime from the parameterless constructor.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	[Table ("user_wand")]
	public class UserWand : BelongToUser<UserWand> {
		public UserWand () {
			this.CreateTime = DateTime.Now;
		}

		public UserWand (int userId, InitWand init)
		: this () {
			this.UserId = userId;
			this.WandCode = init.WandCode;
			this.WandLevel = init.WandLevel;
			this.AcqType = init.AcqType;
		}

		public int WandCode { get; set; }
		public int WandLevel { get; set; }
		public int AcqType { get; set; }
		public DateTime CreateTime { get; set; }

		public static UserWand FindOneByUserIdAndWandCode (int userId, int wandCode) {
			return FindOneBySQL ("UserId = ? and WandCode = ?", userId, wandCode);
		}
	}
}
