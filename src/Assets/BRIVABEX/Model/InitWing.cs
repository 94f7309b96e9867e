/*
 * Seeds init_wing with wing templates, one row per wing code, inserted only when the table is
 * empty. FindOneByWingCode fetches one template, and UserWing's constructor copies it into a
 * per-user row. The 1200 codes are seeded as type 1 and the 1300 codes as type 2, both class 1.
 * The 5100 to 5400 groups are type 1, class 4, and every row starts at level 1 with AcqType 0.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
    [Table("init_wing")]
    public class InitWing : BaseModel<InitWing> {
        public InitWing() {
            
        }
        
        public int WingCode { get; set; }
        public int WingType { get; set; }
        public int WingClass { get; set; }
        public int WingLevel { get; set; }
        public int AcqType { get; set; }
        /// <summary>
        /// OnInit never sets CreateDate, so seeded rows hold DateTime's default value.
        /// </summary>
        public DateTime CreateDate { get; set; }
        
        public static InitWing FindOneByWingCode(int wingCode) {
            return FindOneBySQL("WingCode = ?", wingCode);
        }
        
        public static void OnInit() {
            if (Count() == 0) {
                // Five columns per row in the header's order; they must line up with the indexes 0
                // to 4 read in the loop below.
                int[,] _charData = {//WingCode,WingType,WingClass,WingLevel,AcqType
                    {1200,1,1,1,0},//羽翼Lv1
                    {1201,1,1,1,0},//羽翼Lv1
                    {1202,1,1,1,0},//羽翼Lv1
                    {1203,1,1,1,0},//羽翼Lv1
                    {1300,2,1,1,0},//攻击羽翼Lv1
                    {1301,2,1,1,0},//攻击羽翼Lv1
                    {1302,2,1,1,0},//攻击羽翼Lv1
                    {1303,2,1,1,0},//攻击羽翼Lv1
                    {1304,2,1,1,0},//攻击羽翼Lv1
                    {1305,2,1,1,0},//攻击羽翼Lv1
                    {1306,2,1,1,0},//攻击羽翼Lv1
                    {5100,1,4,1,0},//Lv1
                    {5101,1,4,1,0},//Lv1
                    {5102,1,4,1,0},
                    {5103,1,4,1,0},
                    {5104,1,4,1,0},
                    {5105,1,4,1,0},
                    {5106,1,4,1,0},
                    {5200,1,4,1,0},//Lv1
                    {5201,1,4,1,0},//Lv1
                    {5202,1,4,1,0},
                    {5203,1,4,1,0},
                    {5204,1,4,1,0},
                    {5205,1,4,1,0},
                    {5206,1,4,1,0},
                    {5300,1,4,1,0},//Lv1
                    {5301,1,4,1,0},//Lv1
                    {5302,1,4,1,0},
                    {5303,1,4,1,0},
                    {5304,1,4,1,0},
                    {5305,1,4,1,0},
                    {5306,1,4,1,0},
                    {5400,1,4,1,0},//Lv1
                    {5401,1,4,1,0},//Lv1
                    {5402,1,4,1,0},
                    {5403,1,4,1,0},
                    {5404,1,4,1,0},
                    {5405,1,4,1,0},
                    {5406,1,4,1,0},
                    };
                // GetLength(0) counts rows, which is 39 here: 4 in the 1200 group, 7 in the 1300
                // group and 7 in each of the four 5x00 groups.
                for (int i = 0; i < _charData.GetLength(0); ++i) {
                    InitWing obj = new InitWing {
                        WingCode = _charData[i, 0],
                        WingType = _charData[i, 1],
                        WingClass = _charData[i, 2],
                        WingLevel = _charData[i, 3],
                        AcqType = _charData[i, 4]
                    };
                    obj.Save();
                }
            }
        }
    }
}
