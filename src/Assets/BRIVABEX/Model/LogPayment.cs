/*
 * Records one payment event per call in log_payment, tied to a user through BelongToUser. Log
 * builds the row with the full constructor and saves it at once. The full constructor chains to
 * the parameterless one, so every logged row gets LogDate stamped with the local time.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	[Table ("log_payment")]
	public class LogPayment : BelongToUser<LogPayment> {
		public LogPayment () {
			this.LogDate = DateTime.Now;
		}

		public LogPayment (int userId, int buyId, int buyCode, int costRmb, string costKey, int costOrg, int costMode)
		: this () {
			this.UserId = userId;
			this.BuyId = buyId;
			this.BuyCode = buyCode;
			this.CostRmb = costRmb;
			this.CostKey = costKey;
			this.CostOrg = costOrg;
			this.CostMode = costMode;
		}
		
        public int BuyId { get; set; }
		public int BuyCode { get; set; }
        public int CostRmb { get; set; }
        public string CostKey { get; set; }
        public int CostOrg { get; set; }
        public int CostMode { get; set; }
		public DateTime LogDate { get; set; }

        public static void Log(int userId, int buyId, int buyCode, int costRmb, string costKey, int costOrg, int costMode) {
			LogPayment obj = new LogPayment(userId, buyId, buyCode, costRmb, costKey, costOrg, costMode);
            obj.Save();
        }
	}
}
