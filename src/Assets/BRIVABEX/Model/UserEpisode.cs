/*
 * Stores a user's progress on one episode: score, milestone, run length, a long key, relive count
 * and last time. The parameterless constructor stamps LastTime and zeroes ReliveCount.
 * FindByUserAndEpisodeId fetches the row for one user and episode id.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	[Table ("user_episode")]
	public class UserEpisode : BelongToUser<UserEpisode> {
		public UserEpisode () {
			this.LastTime = DateTime.Now;
			this.ReliveCount = 0;
		}

		public UserEpisode (int userId)
		: this () {
			this.UserId = userId;
		}

		public int EpisodeId { get; set; }
		public int EpisodeScore { get; set; }
		public int EpisodeMilestone { get; set; }
		public int EpisodeRunLen { get; set; }
		public long EpisodeRkey { get; set; }
		public int ReliveCount { get; set; }
		public DateTime LastTime { get; set; }

		public static UserEpisode FindByUserAndEpisodeId (int userId, int episode_id) {
			return FindOneBySQL ("UserId = ? and EpisodeId = ?", userId, episode_id); 
		}
	}
}
