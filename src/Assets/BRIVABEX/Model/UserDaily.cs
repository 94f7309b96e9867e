/*
 * Holds a user's daily counters: a login counter and login times, energy taken and sent, and four
 * daily task values. Neither constructor sets the DateTime fields, so they start at DateTime's
 * default.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	[Table ("user_daily")]
	public class UserDaily : BelongToUser<UserDaily> {
        public UserDaily() {
			
        }
		
		public UserDaily (int userId) {
			this.UserId = userId;
		}

		public int LoginCounter { get; set; }
		public DateTime LoginLastTime { get; set; }
		public DateTime LoginTakeTime { get; set; }
		public int EnergyTakeCount { get; set; }
		public int EnergySendCount { get; set; }
		public int TaskDaily1 { get; set; }
		public int TaskDaily2 { get; set; }
		public int TaskDaily3 { get; set; }
		public int TaskDaily4 { get; set; }
	}
}
