/*
 * Stores a character a user owns, with its upgrade levels, one row per user and character code as
 * looked up by FindOneByUserIdAndCharCode. The two-argument constructor copies a starting template
 * from InitCharacter and chains to the parameterless constructor, which sets CreateTime.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	[Table ("user_character")]
	public class UserCharacter : BelongToUser<UserCharacter> {
		public UserCharacter () {
			this.CreateTime = DateTime.Now;
		}

		public UserCharacter (int userId, InitCharacter init)
		: this () {
			this.UserId = userId;
			this.CharCode = init.CharCode;
			this.LevelAttack = init.LevelAttack;
			this.LevelSkill = init.LevelSkill;
			this.LevelHp = init.LevelHp;
			this.LevelMp = init.LevelMp;
			this.AcqType = init.AcqType;
		}

		public int CharCode { get; set; }
		public int LevelAttack { get; set; }
		public int LevelSkill { get; set; }
		public int LevelHp { get; set; }
		public int LevelMp { get; set; }
		public int AcqType { get; set; }
		public DateTime CreateTime { get; set; }

		public static UserCharacter FindOneByUserIdAndCharCode (int userId, int charCode) {
			return FindOneBySQL ("UserId = ? and CharCode = ?", userId, charCode);
		}
	}
}
