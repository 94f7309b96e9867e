/*
 * Stores a user's progress on one task mission as a sum, a condition and a MissionClose value. The
 * constructors chain from the four-argument one down to the parameterless one, so every row gets
 * LastTime and UserId set, while MissionClose stays 0. Lookup matches on TaskMissionId.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	[Table ("user_mission")]
	public class UserMission : BelongToUser<UserMission> {
        public UserMission() {
			this.LastTime = DateTime.Now;
        }

        public UserMission(int userId)
            : this() {
            this.UserId = userId;
        }

        public UserMission(int userId, int mId, int sum, int cond)
            : this(userId) {
            this.TaskMissionId = mId;
            this.MissionSum = sum;
            this.MissionCond = cond;
        }

		public int TaskMissionId { get; set; }
		public int MissionSum { get; set; }
		public int MissionCond { get; set; }
        public int MissionClose { get; set; }
        public DateTime LastTime { get; set; }

		public static UserMission FindByUserIdAndMissionId (int userId, int missionId) {
			return FindOneBySQL ("UserId = ? and TaskMissionId = ?", userId, missionId);
		}

	}
}
