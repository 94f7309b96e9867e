/*
 * Seeds the init_char table with the starting levels for each character code. OnInit inserts the
 * four array rows only when the table is empty, and FindOneByCharCode fetches one template by
 * code. UserCharacter's constructor copies such a template into a per-user row.
 */
using SQLite4Unity3d;

namespace BRIVABEX.Model {
    [Table("init_char")]
    public class InitCharacter : BaseModel<InitCharacter> {
        public InitCharacter() {
            
        }
        
        public int CharCode { get; set; }
        public int LevelAttack { get; set; }
        public int LevelSkill { get; set; }
        public int LevelHp { get; set; }
        public int LevelMp { get; set; }
        public int AcqType { get; set; }
        
        public static InitCharacter FindOneByCharCode(int charCode) {
            return FindOneBySQL("CharCode = ?", charCode);
        }
        
        public static void OnInit() {
            // No version record is written here, so changes to this array never reach a table that
            // already has rows.
            if (Count() == 0) {
                // The columns follow the header comment. Code 1100 starts at attack level 2 and
                // the other codes start at 1; all four start at level 5 for Hp and Mp.
                int[,] _charData = {//CharCode,LevelAttack,LevelSkill,LevelHp,LevelMp,AcqType
                    {1100,2,1,5,5,0},
                    {1101,1,1,5,5,0},
                    {1102,1,1,5,5,0},
                    {1103,1,1,5,5,0},
                    };
                for (int i = 0; i < _charData.GetLength(0); ++i) {
                    InitCharacter obj = new InitCharacter {
                        CharCode = _charData[i, 0],
                        LevelAttack = _charData[i, 1],
                        LevelSkill = _charData[i, 2],
                        LevelHp = _charData[i, 3],
                        LevelMp = _charData[i, 4],
                        AcqType = _charData[i, 5]
                    };
                    obj.Save();
                }
            }
        }
    }
}
