/*
 * Holds a per-level table of upgrade costs in config_upgrade, seeded from an in-code array. OnInit
 * fills the table only when it is empty, then records the pair ConfigUpgrade and 1_1 in
 * SysUpdateInfo. OnUpdate1_1 checks for that record and, if it is absent, clears the table and
 * reruns OnInit, so the seed is rewritten once per version value. Callers read one level's row
 * through FindOneByLevel.
 */
using SQLite4Unity3d;

namespace BRIVABEX.Model {
    [Table("config_upgrade")]
    public class ConfigUpgrade : BaseModel<ConfigUpgrade> {
        private const string m_name = "ConfigUpgrade";
        private const string m_version = "1_1";
        public ConfigUpgrade() {
            
        }
        
        public int Level { get; set; }
        public int AttackCost { get; set; }
        public int SkillCost { get; set; }
        public int HpCost { get; set; }
        public int MpCost { get; set; }
        public int WingsCost { get; set; }
        public int WingsCostDia { get; set; }
		
		/// <summary>
		/// Returns the row whose Level equals the argument, using a parameterized query; levels
		/// outside 1 to 20 have no seeded row.
		/// </summary>
		public static ConfigUpgrade FindOneByLevel(int level) {
            return FindOneBySQL("Level = ?", level);
        }
		
        public static void OnInit() {
            if (Count() == 0) {
                // Each row is Level followed by six costs, in the header's order. Level 1 costs
                // nothing, and from level 16 on both wing costs are 0.
                int[,] _charData = {//Level,AttackCost,SkillCost,HpCost,MpCost,WingsCost,WingsCostDia
                    {1,0,0,0,0,0,0},//Lv1
                    {2,200,300,100,100,200,59},//Lv2
                    {3,500,750,250,250,500,59},//Lv3
                    {4,900,1350,450,450,900,59},//Lv4
                    {5,1400,2100,700,700,1400,59},//Lv5
                    {6,2000,3000,1000,1000,2000,46},//Lv6
                    {7,2700,4050,1350,1350,2700,46},//Lv7
                    {8,3500,5250,1750,1750,3500,46},//Lv8
                    {9,4400,6600,2200,2200,4400,46},//Lv9
                    {10,5400,8100,2700,2700,5400,18},//Lv10
                    {11,6500,9750,3250,3250,6500,18},//Lv11
                    {12,7700,11550,3850,3850,7700,18},//Lv12
                    {13,9000,13500,4500,4500,9000,18},//Lv13
                    {14,10400,15600,5200,5200,10400,18},//Lv14
                    {15,11900,17850,5950,5950,11900,18},//Lv15
                    {16,13500,20250,6750,6750,0,0},//Lv16
                    {17,15200,22800,7600,7600,0,0},//Lv17
                    {18,17000,25500,8500,8500,0,0},//Lv18
                    {19,18900,28350,9450,9450,0,0},//Lv19
                    {20,20900,31350,10450,10450,0,0},//Lv20
                };
                for (int i = 0; i < _charData.GetLength(0); ++i) {
                    ConfigUpgrade obj = new ConfigUpgrade {
                        Level = _charData[i, 0],
                        AttackCost = _charData[i, 1],
                        SkillCost = _charData[i, 2],
                        HpCost = _charData[i, 3],
                        MpCost = _charData[i, 4],
                        WingsCost = _charData[i, 5],
                        WingsCostDia = _charData[i, 6]
                    };
                    obj.Save();
                }
                SysUpdateInfo.CreateOne(m_name, m_version);
            }
        }
        
		public static void OnUpdate1_1() {
			if (SysUpdateInfo.ExistOne(m_name, m_version)) {
				return;
			}
			// The table is emptied first because OnInit inserts nothing unless Count() is 0.
			RemoveAll();
			OnInit();
		}
    }
}
