/*
 * Maps the player's profile row in the user table: location, currency counts, the selected
 * character, wand and wing codes, sound settings, and timestamps. The constructor stamps
 * CreateTime, LastTime and EnergyTime with the local time.
 */
using System;
using SQLite4Unity3d;
using UnityEngine;

namespace BRIVABEX.Model {
	[Table ("user")]
	public class User : BaseModel<User> {
		/// <summary>
		/// The three DateTime.Now calls are separate, so the stamps can differ by a few ticks.
		/// </summary>
		public User () {
			this.CreateTime = DateTime.Now;
            this.LastTime = DateTime.Now;
			this.EnergyTime = DateTime.Now;
		}

		public float GpsX { get; set; }
		public float GpsY { get; set; }
		public string NickName { get; set; }
		public int AvatarId { get; set; }
		public int State { get; set; }
        public int Coins { get; set; }
        public int Diamonds { get; set; }
		public int Keys { get; set; }
		public int Energys { get; set; }
		public int CharCode { get; set; }
		public int WandCode { get; set; }
        public int AttWings1 { get; set; }
        public int AttWings2 { get; set; }
        public int AttWings3 { get; set; }
        public int BuffWings { get; set; }
        public DateTime CreateTime { get; set; }
		public DateTime LastTime { get; set; }
        public DateTime EnergyTime { get; set; }
        public int Music { get; set; }
        public int BgmSound { get; set; }
        public int AttWing2Lock { get; set; }
        public int AttWing3Lock { get; set; }
	}
}
