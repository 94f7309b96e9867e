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
		
        public int BuyId { get; private set; }
		public int BuyCode { get; private set; }
        public int CostRmb { get; private set; }
        public string CostKey { get; private set; }
        public int CostOrg { get; private set; }
        public int CostMode { get; private set; }
		public DateTime LogDate { get; private set; }

        public static void Log(int userId, int buyId, int buyCode, int costRmb, string costKey, int costOrg, int costMode) {
			LogPayment obj = new LogPayment(userId, buyId, buyCode, costRmb, costKey, costOrg, costMode);
            obj.Save();
        }
	}
}
