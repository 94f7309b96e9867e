/*
 * Stores a wing a user owns, one row per user and wing code as looked up by
 * FindOneByUserIdAndWingCode. The constructors chain from the template constructor through the
 * user-id constructor to the parameterless one, so each row gets CreateTime and UserId. The
 * template constructor copies code, type, level, class and AcqType from an InitWing row.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	[Table ("user_wing")]
	public class UserWing : BelongToUser<UserWing> {
        public UserWing() {
            this.CreateTime = DateTime.Now;
        }

		public UserWing (int userId)
		: this () {
			this.UserId = userId;
		}

		public UserWing (int userId, InitWing init)
		: this (userId) {
			this.WingCode = init.WingCode;
			this.WingType = init.WingType;
			this.WingLevel = init.WingLevel;
			this.WingClass = init.WingClass;
			this.AcqType = init.AcqType;
		}

		public int WingCode { get; set; }
		public int WingType { get; set; }
		public int WingClass { get; set; }
		public int WingLevel { get; set; }
		public int AcqType { get; set; }
		public DateTime CreateTime { get; set; }

		public static UserWing FindOneByUserIdAndWingCode (int userId, int wingCode) {
			return FindOneBySQL ("UserId = ? and WingCode = ?", userId, wingCode);
		}
	}
}
