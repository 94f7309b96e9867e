/*
 * Seeds init_wand with starting templates for wand codes 1 to 3, each at level 1, inserted only
 * when the table is empty. FindOneByWandCode fetches a template, and UserWand's constructor copies
 * it into a per-user row.
 */
using SQLite4Unity3d;

namespace BRIVABEX.Model {
    [Table("init_wand")]
    public class InitWand : BaseModel<InitWand> {
        public InitWand() {
            
        }
        
        public int WandCode { get; set; }
        public int WandLevel { get; set; }
        public int AcqType { get; set; }
        
        public static InitWand FindOneByWandCode(int wandCode) {
            return FindOneBySQL("WandCode = ?", wandCode);
        }
        
        public static void OnInit() {
            if (Count() == 0) {
                // Each row is WandCode, WandLevel and AcqType in that order, matching indexes 0 to
                // 2 in the loop.
                int[,] _charData = {//WandCode,WandLevel,AcqType
                    {1,1,0},
                    {2,1,0},
                    {3,1,0},
                    };
                for (int i = 0; i < _charData.GetLength(0); ++i) {
                    InitWand obj = new InitWand {
                        WandCode = _charData[i, 0],
                        WandLevel = _charData[i, 1],
                        AcqType = _charData[i, 2]
                    };
                    obj.Save();
                }
            }
        }
    }
}
