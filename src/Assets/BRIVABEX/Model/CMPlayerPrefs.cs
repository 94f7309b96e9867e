/*
 * Defines the local SQLite-backed tables of the game, one class per table, each mapped through the
 * Table attribute and a generic BaseModel base that supplies Count, Save, FindOne, FindOneBySQL
 * and RemoveAll. Most config classes have a FindOneBy lookup that filters on a single key column.
 * Each also has a static OnInit that writes a fixed set of seed rows only when the table is empty,
 * so calling it on later launches leaves existing rows as they are. ChannelReview keeps one row
 * holding the last review version string, and CMPlayerPrefs holds per-user JSON preferences.
 * ConfigShopPackage builds its Content as JSON through ItemString and records a 2.0 marker through
 * SysUpdateInfo. OnUpdate2_0 checks that marker before emptying and reseeding the table.
 */
using System;
using SQLite4Unity3d;
using SimpleJson;

namespace BRIVABEX.Model {
    // 玩家偏好配置
    [Table("player_prefs")]
    public class CMPlayerPrefs : BaseModel<CMPlayerPrefs> {
        /// <summary>
        /// Row of player preferences in which UserId is indexed. The class defines no seed data and
        /// no finder of its own, so rows are read and written only through the BaseModel members.
        /// </summary>
        public CMPlayerPrefs() {

        }

        /// <summary>
        /// 用户id
        /// </summary>
        /// <value>The user identifier.</value>
        [IndexedAttribute]
        public int UserId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        /// <value>The BRIVABEX user identifier.</value>
        public string CMUserId { get; set; }

        /// <summary>
        /// 服务器存储的偏好内容 Json
        /// </summary>
        /// <value>The contents.</value>
        public string Contents { get; set; }
    }


    // CM数据用来判断是否送审特殊渠道
    [Table("channel_review")]
    public class ChannelReview : BaseModel<ChannelReview>{
        
        /// <summary>
        /// Single-row table. Both static helpers act on whatever FindOne returns, so no lookup key
        /// is involved and only that one row is read or changed.
        /// </summary>
        public ChannelReview () {

        }

        /// <summary>
        /// 最后的渠道送审状态
        /// </summary>
        /// <value>The last.</value>
        public string Version{ get; set; }
       
        /// <summary>
        /// Returns null both when no row exists yet and when the stored Version is itself null, so
        /// a caller cannot tell these two cases apart from the result.
        /// </summary>
        public static string GetLastVersion() {
            ChannelReview channelReview = FindOne();
            return channelReview == null ? null : channelReview.Version;
        }

        /// <summary>
        /// Reuses the row that FindOne returns and builds a new instance only when FindOne gives
        /// null. An existing row therefore gets its Version overwritten rather than a second row
        /// being created, and Save is called in both cases.
        /// </summary>
        public static void SetLastVersion(string version) {
            ChannelReview channelReview = FindOne();
            if (channelReview == null) {
                channelReview = new ChannelReview ();
            }
            channelReview.Version = version;
            channelReview.Save ();
        }
    }

    // 角色配置

    [Table("config_char_limit")]
    public class ConfigCharLimit : BaseModel<ConfigCharLimit> {
        /// <summary>
        /// Per-character caps, one row per CharCode. The codes 1100–1103 seeded here are the same
        /// codes priced in ConfigShopChar.
        /// </summary>
        public ConfigCharLimit() {
        }

        /// <summary>
        /// 角色编码
        /// </summary>
        /// <value>The code.</value>
        public int CharCode { get; set; }

        /// <summary>
        /// 攻击力上限等级
        /// </summary>
        /// <value>The attack limit.</value>
        public int AttackLimit { get; set; }

        /// <summary>
        /// 技能上限等级
        /// </summary>
        /// <value>The skill limit.</value>
        public int SkillLimit { get; set; }

        /// <summary>
        /// 角色生命加成
        /// </summary>
        /// <value>The hp limit.</value>
        public int HpLimit { get; set; }

        /// <summary>
        /// 角色能量加成
        /// </summary>
        /// <value>The mp limit.</value>
        public int MpLimit { get; set; }

        /// <summary>
        /// Filters on CharCode, with the argument bound to the ? placeholder. A code that was never
        /// seeded, such as 1104, finds no row.
        /// </summary>
        public static ConfigCharLimit FindOneByCharCode(int charCode) {
            return FindOneBySQL ("CharCode = ?", charCode);
        }

        /// <summary>
        /// Seeds only when Count() is 0. Once any row exists, even a partial set, nothing is added,
        /// so editing the array below does not change a table that already holds rows.
        /// </summary>
        public static void OnInit() {
            if (ConfigCharLimit.Count () == 0) {
                // Each row is laid out as CharCode, AttackLimit, SkillLimit, HpLimit, MpLimit. For
                // example, the second row stores CharCode 1101 with AttackLimit 8, SkillLimit 16,
                // HpLimit 8 and MpLimit 14.
                int[,] values = {
                    { 1100, 10, 8, 14, 10 },
                    { 1101, 8, 16, 8, 14 },
                    { 1102, 16, 8, 12, 8 },
                    { 1103, 13, 13, 8, 14 },
                };

                // GetLength(0) gives the number of rows in the rectangular array, 4 here. Length
                // would count all 20 cells and overrun the first dimension.
                for (int i = 0; i < values.GetLength (0); i++) {
                    // Each row becomes a fresh instance that is saved at once, so rows are written
                    // one at a time in array order.
                    new ConfigCharLimit {
                        CharCode = values [i, 0],
                        AttackLimit = values [i, 1],
                        SkillLimit = values [i, 2],
                        HpLimit = values [i, 3],
                        MpLimit = values [i, 4]
                    }.Save ();
                } 
            }
        }
    }

    // 角色复活配置

    [Table("config_char_relive")]
    public class ConfigCharRelive : BaseModel<ConfigCharRelive> {
        /// <summary>
        /// Maps a revive count (Times) to its diamond price (DiaCount).
        /// </summary>
        public ConfigCharRelive() {
        }

        /// <summary>
        /// 复活次数
        /// </summary>
        /// <value>The times.</value>
        public int Times { get; set; }

        /// <summary>
        /// 消耗钻石数量
        /// </summary>
        /// <value>The dia count.</value>
        public int DiaCount { get; set; }

        /// <summary>
        /// Matches the row whose Times equals the given count. With the seed data, counts 0 to 4
        /// match, so 2 returns DiaCount 15, and any count above 4 finds no row.
        /// </summary>
        public static ConfigCharRelive FindOneByTime(int time) {
            return FindOneBySQL ("Times = ?", time);
        }

        /// <summary>
        /// Seeds only into an empty table. The five rows raise DiaCount by 5 per step, from 5 at
        /// Times 0 to 25 at Times 4.
        /// </summary>
        public static void OnInit() {
            if (ConfigCharRelive.Count () == 0) {
                int[,] values = {
                    { 0, 5 },
                    { 1, 10 },
                    { 2, 15 },
                    { 3, 20 },
                    { 4, 25 }
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigCharRelive {
                        Times = values [i, 0],
                        DiaCount = values [i, 1]
                    }.Save ();
                }
            }
        }
    }
    // 体力上限及恢复的配置
    [Table("config_counter")]
    public class ConfigCounter : BaseModel<ConfigCounter> {
        /// <summary>
        /// Single-row table of global counters and code ranges. OnInit writes exactly one row and
        /// no finder is defined, so readers reach that row through the BaseModel members.
        /// </summary>
        public ConfigCounter() {
        }

        /// <summary>
        /// 体力上限
        /// </summary>
        /// <value>The energy max.</value>
        public int EnergyMax { get; set; }

        /// <summary>
        /// 体力恢复时间间隔
        /// </summary>
        /// <value>The energy update time.</value>
        public int EnergyUpdateTime { get; set; }

        /// <summary>
        /// 体力增加数量
        /// </summary>
        /// <value>The energy add count.</value>
        public int EnergyAddCount { get; set; }


        /// <summary>
        /// 角色翅膀强化最大等级
        /// </summary>
        /// <value>The wings level max.</value>
        public int WingLevelMax { get; set; }

        /// <summary>
        /// 翅膀攻击最大编码
        /// </summary>
        /// <value>The wing attack max.</value>
        public int WingAttackMax { get; set; }

        /// <summary>
        /// 翅膀攻击最小编码
        /// </summary>
        /// <value>The wing attack minimum.</value>
        public int WingAttackMin { get; set; }

        /// <summary>
        /// 翅膀buff最大编码
        /// </summary>
        /// <value>The wing buff max.</value>
        public int WingBuffMax { get; set; }

        /// <summary>
        /// 翅膀buff最小编码
        /// </summary>
        /// <value>The wing buff minimum.</value>
        public int WingBuffMin { get; set; }


        /// <summary>
        /// 每日任务最大id
        /// </summary>
        /// <value>The task daily max.</value>
        public int TaskDailyMax { get; set; }

        /// <summary>
        /// 每日任务最小id
        /// </summary>
        /// <value>The task daily minimum.</value>
        public int TaskDailyMin { get; set; }

        /// <summary>
        /// 关卡id的最小值
        /// </summary>
        /// <value>The episode identifier minimum.</value>
        public int EpisodeIdMin { get; set; }

        /// <summary>
        /// 关卡id的最大值
        /// </summary>
        /// <value>The episode identifier max.</value>
        public int EpisodeIdMax { get; set; }

        /// <summary>
        /// Writes the one row only when the table is empty. The Min/Max pairs line up with data
        /// seeded elsewhere in this file. WingAttackMin 1200 to WingAttackMax 1203 covers the
        /// attack codes in ConfigShopSwingsMix and ConfigShopWing. WingBuffMin 1300 to WingBuffMax
        /// 1306 covers their buff codes. TaskDailyMin 1 to TaskDailyMax 9 covers the daily task ids
        /// in ConfigRewardTask.
        /// </summary>
        public static void OnInit() {
            if (ConfigCounter.Count () == 0) {
                new ConfigCounter {
                    EnergyMax = 104,
                    EnergyUpdateTime = 900,
                    EnergyAddCount = 1,
                    WingLevelMax = 15,
                    WingAttackMin = 1200,
                    WingAttackMax = 1203,
                    WingBuffMin = 1300,
                    WingBuffMax = 1306,
                    TaskDailyMin = 1,
                    TaskDailyMax = 9,
                    EpisodeIdMin = 1,
                    EpisodeIdMax = 3
                }.Save ();
            }
        }
    }

    // 签到奖励

    [Table("config_reward_attend")]
    public class ConfigRewardAttend : BaseModel<ConfigRewardAttend> {
        /// <summary>
        /// Attendance rewards keyed by AttendId, each with up to three type/value pairs. In every
        /// seeded row, pairs 2 and 3 are zeros.
        /// </summary>
        public ConfigRewardAttend() {
        }

        /// <summary>
        /// Equals the highest AttendId seeded below, 7. It is a fixed constant and is not read from
        /// the table, so it stays 7 whatever the table holds.
        /// </summary>
        public static readonly int MaxAttendId = 7;

        /// <summary>
        /// 签到奖励的Id
        /// </summary>
        /// <value>The reward identifier.</value>
        public int AttendId { get; set; }

        /// <summary>
        /// 奖励的类型1
        /// </summary>
        /// <value>The type of the reward 1.</value>
        public int RewardType1 { get; set; }

        /// <summary>
        /// 奖励的值1
        /// </summary>
        /// <value>The reward value.</value>
        public int RewardVal1 { get; set; }

        /// <summary>
        /// 奖励的类型2
        /// </summary>
        /// <value>The type of the reward 2.</value>
        public int RewardType2 { get; set; }

        /// <summary>
        /// 奖励的值2
        /// </summary>
        /// <value>The reward value.</value>
        public int RewardVal2 { get; set; }

        /// <summary>
        /// 奖励的类型3
        /// </summary>
        /// <value>The type of the reward 3.</value>
        public int RewardType3 { get; set; }

        /// <summary>
        /// 奖励的值3
        /// </summary>
        /// <value>The reward value.</value>
        public int RewardVal3 { get; set; }

        /// <summary>
        /// Seeds seven rows only when the table is empty. The columns are AttendId followed by
        /// three RewardType/RewardVal pairs. For example, row 4 gives RewardType1 1 with RewardVal1
        /// 10000 and leaves the other two pairs at zero.
        /// </summary>
        public static void OnInit() {
            if (ConfigRewardAttend.Count () == 0) {
                int[,] values = {
                    { 1, 2, 10, 0, 0, 0, 0 },
                    { 2, 2, 10, 0, 0, 0, 0 },
                    { 3, 2, 10, 0, 0, 0, 0 },
                    { 4, 1, 10000, 0, 0, 0, 0 },
                    { 5, 2, 18, 0, 0, 0, 0 },
                    { 6, 3, 5, 0, 0, 0, 0 },
                    { 7, 2, 28, 0, 0, 0, 0 },
                };

                // Columns are mapped to properties by position. Reordering the array columns would
                // shift values into the wrong properties without any error.
                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigRewardAttend {
                        AttendId = values [i, 0],
                        RewardType1 = values [i, 1],
                        RewardVal1 = values [i, 2],
                        RewardType2 = values [i, 3],
                        RewardVal2 = values [i, 4],
                        RewardType3 = values [i, 5],
                        RewardVal3 = values [i, 6]
                    }.Save ();
                }
            }
        }
    }

	/// <summary>
	/// 每日幸运挑战
	/// </summary>
	[Table("config_reward_roulette")]
	public class ConfigRewardRoulette : BaseModel<ConfigRewardRoulette> {
		/// <summary>
		/// Roulette rewards keyed by RewardId, each holding one type/value pair and a Cost.
		/// </summary>
		public ConfigRewardRoulette() {
		}

		/// <summary>
		/// These bound the ids seeded in OnInit, 1 to 10 inclusive. They are fixed constants and
		/// are not derived from the table, so they do not follow any change to the rows.
		/// </summary>
		public static readonly int MinRewardId = 1;
		public static readonly int MaxRewardId = 10;

		/// <summary>
		/// 奖励挑战的Id
		/// </summary>
		/// <value>The reward identifier.</value>
		public int RewardId { get; set; }

		/// <summary>
		/// 奖励的类型1
		/// </summary>
		/// <value>The type of the reward 1.</value>
		public int RewardType1 { get; set; }

		/// <summary>
		/// 奖励的值1
		/// </summary>
		/// <value>The reward value.</value>
		public int RewardVal1 { get; set; }

		/// <summary>
		/// 挑战消耗的钻石数量
		/// </summary>
		public int Cost { get; set; }


		/// <summary>
		/// Returns the row for one RewardId. Ids outside MinRewardId to MaxRewardId have no seeded
		/// row.
		/// </summary>
		public static ConfigRewardRoulette FindOneByRewardId(int rewardId) {
			return FindOneBySQL ("RewardId = ?", rewardId);
		}

		/// <summary>
		/// Seeds ten rows with columns RewardId, RewardType1, RewardVal1, Cost, and every row sets
		/// Cost to 1. For example, RewardId 8 stores type 5 with value 2, and RewardId 4 stores
		/// type 1 with value 10000.
		/// </summary>
		public static void OnInit() {
			if (ConfigRewardRoulette.Count () == 0) {
				int[,] values = {
					{ 1, 1, 100, 1 },
					{ 2, 2, 5, 1 },
					{ 3, 1, 100, 1 },
					{ 4, 1, 10000, 1 },
					{ 5, 1, 200, 1 },
					{ 6, 1, 5000, 1 },
					{ 7, 1, 500, 1 },
					{ 8, 5, 2, 1 },
					{ 9, 1, 1000, 1 },
					{ 10, 5, 1, 1 }
				};

				for (int i = 0; i < values.GetLength (0); i++) {
					new ConfigRewardRoulette {
						RewardId = values [i, 0],
						RewardType1 = values [i, 1],
						RewardVal1 = values [i, 2],
						Cost = values [i, 3]
					}.Save ();
				}
			}
		}
	}



    // 任务奖励

    [Table("config_reward_task")]
    public class ConfigRewardTask : BaseModel<ConfigRewardTask> {
        /// <summary>
        /// Task reward rules keyed by TaskId. TaskCond and TaskCondType hold the condition value
        /// and its type, and up to three RewardType/RewardVal pairs describe the reward.
        /// </summary>
        public ConfigRewardTask() {
        }

        /// <summary>
        /// 任务Id
        /// </summary>
        /// <value>The quest identifier.</value>
        public int TaskId { get; set; }

        /// <summary>
        /// 奖励条件
        /// </summary>
        /// <value>The reward cond.</value>
        public int TaskCond { get; set; }

        /// <summary>
        /// 奖励条件的类型
        /// </summary>
        /// <value>The type of the reward cond.</value>
        public int TaskCondType { get; set; }

        /// <summary>
        /// 奖励的类型1
        /// </summary>
        /// <value>The type of the reward 1.</value>
        public int RewardType1 { get; set; }

        /// <summary>
        /// 奖励的值1
        /// </summary>
        /// <value>The reward value.</value>
        public int RewardVal1 { get; set; }

        /// <summary>
        /// 奖励的类型2
        /// </summary>
        /// <value>The type of the reward 2.</value>
        public int RewardType2 { get; set; }

        /// <summary>
        /// 奖励的值2
        /// </summary>
        /// <value>The reward value.</value>
        public int RewardVal2 { get; set; }

        /// <summary>
        /// 奖励的类型3
        /// </summary>
        /// <value>The type of the reward 3.</value>
        public int RewardType3 { get; set; }

        /// <summary>
        /// 奖励的值3
        /// </summary>
        /// <value>The reward value.</value>
        public int RewardVal3 { get; set; }

        /// <summary>
        /// Returns the row for one TaskId. Ids that fall between the seeded groups, such as 10 or
        /// 1004, find no row.
        /// </summary>
        public static ConfigRewardTask FindOneByTaskId(int taskId) {
            return FindOneBySQL ("TaskId = ?", taskId);
        }

        /// <summary>
        /// Seeds all task rules when the table is empty. Rows run TaskId, TaskCond, TaskCondType,
        /// then three RewardType/RewardVal pairs. Ids form groups (1–9, 1001–1003, then 3001 upward
        /// in blocks of 100), and each group's base matches a TaskClass row in ConfigTaskLimit.
        /// </summary>
        public static void OnInit() {
            if (ConfigRewardTask.Count () == 0) {
                // Example: row 3004 has TaskCond 15000 with TaskCondType 1. It grants type 1 with
                // value 5000, type 4 with value 1 and type 3 with value 3. A pair of zeros leaves
                // that reward slot empty, and all daily rows 1–9 use TaskCondType 0.
                int[,] values = {
                    // 日常任务
                    { 1, 400, 0, 1, 4000, 0, 0, 0, 0 },
                    { 2, 420, 0, 1, 5000, 0, 0, 0, 0 },
                    { 3, 340, 0, 1, 4500, 0, 0, 0, 0 },
                    { 4, 400, 0, 1, 4000, 0, 0, 0, 0 },
                    { 5, 860, 0, 1, 4000, 0, 0, 0, 0 },
                    { 6, 4000, 0, 1, 5500, 0, 0, 0, 0 },
                    { 7, 240, 0, 2, 3, 0, 0, 0, 0 },
                    { 8, 600, 0, 2, 3, 0, 0, 0, 0 },
                    { 9, 10, 0, 2, 5, 0, 0, 0, 0 },
                    // 分享奖励
                    { 1001, 20, 9, 2, 10, 0, 0, 0, 0 },
                    { 1002, 30, 9, 2, 30, 0, 0, 0, 0 },
                    { 1003, 50, 9, 2, 50, 0, 0, 0, 0 },
                    // 成年
                    { 3001, 3000, 1, 1, 1000, 0, 0, 0, 0 },
                    // 狩猎
                    { 3002, 7000, 1, 1, 2000, 4, 1, 0, 0 },
                    { 3003, 10000, 1, 1, 2500, 4, 1, 0, 0 },
                    { 3004, 15000, 1, 1, 5000, 4, 1, 3, 3 },
                    { 3005, 30000, 1, 2, 10, 0, 0, 0, 0 },
                    // 攻击等级
                    { 3101, 500, 2, 1, 2000, 2, 2, 4, 1 },
                    { 3102, 1500, 2, 1, 3000, 2, 4, 4, 1 },
                    { 3103, 4000, 2, 1, 4000, 2, 8, 4, 1 },
                    { 3104, 15000, 2, 1, 8000, 2, 15, 4, 2 },
                    { 3105, 50000, 2, 1, 10000, 2, 20, 0, 0 },
                    // 技能等级
                    { 3201, 5, 3, 1, 3000, 2, 2, 4, 1 },
                    { 3202, 20, 3, 1, 4000, 2, 5, 4, 1 },
                    { 3203, 80, 3, 1, 6000, 2, 8, 4, 2 },
                    { 3204, 200, 3, 1, 8000, 2, 12, 4, 2 },
                    { 3205, 500, 3, 1, 10000, 2, 20, 4, 3 },
                    // 击杀目标
                    { 3301, 5, 4, 1, 3000, 4, 1, 0, 0 },
                    { 3302, 15, 4, 1, 4000, 4, 1, 0, 0 },
                    { 3303, 50, 4, 1, 5000, 4, 1, 0, 0 },
                    { 3304, 100, 4, 1, 10000, 4, 2, 0, 0 },
                    { 3305, 300, 4, 2, 10, 0, 0, 0, 0 },
                    // 击杀正常BOSS
                    { 3401, 5, 5, 1, 3000, 5, 1, 0, 0 },
                    { 3402, 15, 5, 1, 4000, 5, 2, 0, 0 },
                    { 3403, 50, 5, 1, 6000, 4, 3, 0, 0 },
                    { 3404, 100, 5, 1, 8000, 3, 6, 0, 0 },
                    { 3405, 300, 5, 2, 10, 0, 0, 0, 0 },
                    // 击杀升级BOSS
                    { 3501, 5, 6, 1, 3000, 4, 1, 0, 0 },
                    { 3502, 15, 6, 1, 4000, 4, 1, 0, 0 },
                    { 3503, 50, 6, 1, 5000, 4, 1, 0, 0 },
                    { 3504, 100, 6, 1, 10000, 4, 2, 0, 0 },
                    { 3505, 300, 6, 2, 10, 0, 0, 0, 0 },
                    // 解锁
                    { 3601, 5, 7, 1, 2000, 3, 1, 0, 0 },
                    { 3602, 20, 7, 1, 3000, 3, 2, 0, 0 },
                    { 3603, 50, 7, 1,5000, 4,2, 0, 0 },
                    { 3604, 100, 7, 1, 8000, 3, 5, 0, 0 },
                    { 3605, 300, 7, 2, 10, 0, 0, 0, 0 },
                   // 通关
                   { 3701, 4000, 8, 4, 1, 3, 2, 0, 0 },
                   { 3702, 10000, 8, 4, 1, 3, 3, 0, 0 },
                   { 3703, 30000, 8, 2, 5, 0, 0, 0, 0 },
                   { 3704, 100000, 8, 2, 10, 0, 0, 0, 0 },
                   { 3705, 300000, 8, 2, 30, 0, 0, 0, 0 },
                };

                // The nine columns map by position onto the nine properties. A row with a
                // different number of values would not compile, because a rectangular array
                // initializer requires every row to have the same length.
                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigRewardTask {
                        TaskId = values [i, 0],
                        TaskCond = values [i, 1],
                        TaskCondType = values [i, 2],
                        RewardType1 = values [i, 3],
                        RewardVal1 = values [i, 4],
                        RewardType2 = values [i, 5],
                        RewardVal2 = values [i, 6],
                        RewardType3 = values [i, 7],
                        RewardVal3 = values [i, 8]
                    }.Save ();
                }
            }
        }
    }
    // 购买角色的商城配置

    [Table("config_shop_char")]
    public class ConfigShopChar : BaseModel<ConfigShopChar> {
        /// <summary>
        /// Character prices keyed by CharCode. The codes are the same four seeded in
        /// ConfigCharLimit.
        /// </summary>
        public ConfigShopChar() {
        }

        /// <summary>
        /// 角色编码
        /// </summary>
        /// <value>The code.</value>
        public int CharCode { get; set; }

        /// <summary>
        /// 购买消耗的钻石数量
        /// </summary>
        /// <value>The dia cost.</value>
        public int Cost { get; set; }

        /// <summary>
        /// Ios的版本判断
        /// </summary>
        /// <value>The last version.</value>
        public int LastVersion { get; set;}

        /// <summary>
        /// Returns the price row for a character code. A code without a seeded row finds nothing.
        /// </summary>
        public static ConfigShopChar FindOneByCharCode(int charCode) {
            return FindOneBySQL ("CharCode = ?", charCode);
        }

        /// <summary>
        /// Seeds four CharCode/Cost rows, and character 1100 has Cost 0. LastVersion is not part of
        /// the seed rows, so every seeded row keeps the int default of 0.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopChar.Count () == 0) {
                int[,] values = {
                    { 1100, 0 },
                    { 1101, 79 },
                    { 1102, 89 },
                    { 1103, 99 },
               };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigShopChar {
                        CharCode = values [i, 0],
                        Cost = values [i, 1]
                    }.Save ();
                }
            }
        }
    }

    // 购买金币的商城配置

    [Table("config_shop_coin")]
    public class ConfigShopCoin : BaseModel<ConfigShopCoin> {
        /// <summary>
        /// Coin packs keyed by CoinId. Each pack has a diamond price, a coin amount and an
        /// ExtType/ExtVal pair.
        /// </summary>
        public ConfigShopCoin() {
        }

        /// <summary>
        /// 金币Id
        /// </summary>
        /// <value>The coin identifier.</value>
        public int CoinId { get; set; }

        /// <summary>
        /// 购买消耗的钻石
        /// </summary>
        /// <value>The dia cost.</value>
        public int DiaCost { get; set; }

        /// <summary>
        /// 购买后增加的金币数量
        /// </summary>
        /// <value>The coin count.</value>
        public int CoinCount { get; set; }

        /// <summary>
        /// 附加的类型
        /// </summary>
        /// <value>The type of the ext.</value>
        public int ExtType { get; set; }

        /// <summary>
        /// 附加的值
        /// </summary>
        /// <value>The ext value.</value>
        public int ExtVal { get; set; }

        /// <summary>
        /// Ios的版本判断
        /// </summary>
        /// <value>The last version.</value>
        public int LastVersion { get; set;}

        /// <summary>
        /// Returns the pack for one CoinId. Ids outside 1–5 find no seeded row.
        /// </summary>
        public static ConfigShopCoin FindOneByCoinId(int coinId) {
            return FindOneBySQL ("CoinId = ?", coinId);
        }

        /// <summary>
        /// Columns are CoinId, DiaCost, CoinCount, ExtType, ExtVal. Coins per diamond rise with
        /// pack size: id 1 gives 10000/10 = 1000, id 2 gives 1100, id 3 gives 1200, id 4 gives 1300
        /// and id 5 gives 720000/480 = 1500.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopCoin.Count () == 0) {
                int[,] values = {
                    { 1, 10, 10000, 0, 0 },
                    { 2, 50, 55000, 0, 0 },
                    { 3, 110, 132000, 0, 0 },
                    { 4, 240, 312000, 0, 0 },
                    { 5, 480, 720000, 0, 0 },
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigShopCoin {
                        CoinId = values [i, 0],
                        DiaCost = values [i, 1],
                        CoinCount = values [i, 2],
                        ExtType = values[i, 3],
                        ExtVal = values[i, 4]
                    }.Save ();
                }
            }
        }
    }

    // 购买钻石的商城配置

    [Table("config_shop_dia")]
    public class ConfigShopDia : BaseModel<ConfigShopDia> {
        // 版本2.0
        private const string version2_0 = "2_0";

        /// <summary>
        /// Diamond packs keyed by DiaId. OnInit sets Cost, DiaCount, ExtType and ExtVal, so
        /// Presenter and LastVersion keep the int default of 0 in seeded rows.
        /// </summary>
        public ConfigShopDia() {
        }

        /// <summary>
        /// 钻石Id
        /// </summary>
        /// <value>The dia identifier.</value>
        public int DiaId { get; set; }
        /// <summary>
        /// 花费
        /// </summary>
        /// <value>The cost.</value>
        public int Cost { get; set; }
        /// <summary>
        /// 钻石数量
        /// </summary>
        /// <value>The dia count.</value>
        public int DiaCount { get; set; }
        /// <summary>
        /// 赠送数量
        /// </summary>
        /// <value>The presenter.</value>
        public int Presenter { get; set; }
        /// <summary>
        /// 附加的类型
        /// </summary>
        /// <value>The type of the ext.</value>
        public int ExtType { get; set; }

        /// <summary>
        /// 附加的值
        /// </summary>
        /// <value>The ext value.</value>
        public int ExtVal { get; set; }

        /// <summary>
        /// Ios的版本判断
        /// </summary>
        /// <value>The last version.</value>
        public int LastVersion { get; set;}

        /// <summary>
        /// Returns the pack for one DiaId. Only ids 1–6 are seeded.
        /// </summary>
        public static ConfigShopDia FindOneByDiaId(int diaId) {
            return FindOneBySQL ("DiaId = ?", diaId);
        }

        /// <summary>
        /// Seeds six rows: ids 1–5, plus id 6 marked for 2.0, which gives 120 diamonds for Cost 10
        /// against id 2's 110 for the same Cost. Because of the Count() guard, a table that already
        /// holds ids 1–5 never receives id 6 from this method.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopDia.Count () == 0) {
                int[,] values = {
                    { 1, 5, 50, 0, 0 },
                    { 2, 10, 110, 0, 0 },
                    { 3, 15, 180, 0, 0 },
                    { 4, 20, 260, 0, 0 },
                    { 5, 30, 450, 0, 0 },
                    // v2.0
                    { 6, 10, 120, 0, 0 },
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigShopDia {
                        DiaId = values [i, 0],
                        Cost = values [i, 1],
                        DiaCount = values [i, 2],
                        ExtType = values[i, 3],
                        ExtVal = values[i, 4]
                    }.Save ();
                }
            }
        }
    }


    // 购买体力的商城配置

    [Table("config_shop_energy")]
    public class ConfigShopEnergy : BaseModel<ConfigShopEnergy> {
        /// <summary>
        /// Energy refills keyed by EnergyId, each with a diamond price, an energy amount and an
        /// ExtType/ExtVal pair.
        /// </summary>
        public ConfigShopEnergy() {
        }

        /// <summary>
        /// 补充体力Id
        /// </summary>
        /// <value>The energy identifier.</value>
        public int EnergyId { get; set; }

        /// <summary>
        /// 购买消耗的钻石
        /// </summary>
        /// <value>The dia cost.</value>
        public int DiaCost { get; set; }

        /// <summary>
        /// 增加体力
        /// </summary>
        /// <value>The energy count.</value>
        public int EnergyCount { get; set; }

        /// <summary>
        /// 附加的类型
        /// </summary>
        /// <value>The type of the ext.</value>
        public int ExtType { get; set; }

        /// <summary>
        /// 附加的值
        /// </summary>
        /// <value>The ext value.</value>
        public int ExtVal { get; set; }

        /// <summary>
        /// Ios的版本判断
        /// </summary>
        /// <value>The last version.</value>
        public int LastVersion { get; set;}

        /// <summary>
        /// Returns the refill for one EnergyId. Only ids 1–5 are seeded.
        /// </summary>
        public static ConfigShopEnergy FindOneByEnergyId(int energyId) {
            return FindOneBySQL ("EnergyId = ?", energyId);
        }

        /// <summary>
        /// Columns are EnergyId, DiaCost, EnergyCount, ExtType, ExtVal. Diamonds per unit of energy
        /// fall as packs grow: id 1 is 30/5 = 6, id 3 is 100/20 = 5 and id 5 is 300/75 = 4.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopEnergy.Count () == 0) {
                int[,] values = {
                    { 1, 30, 5, 0, 0 },
                    { 2, 50, 9, 0, 0 },
                    { 3, 100, 20, 0, 0 },
                    { 4, 200, 45, 0, 0 },
                    { 5, 300, 75, 0, 0 },
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigShopEnergy {
                        EnergyId = values [i, 0],
                        DiaCost = values [i, 1],
                        EnergyCount = values [i, 2],
                        ExtType = values[i, 3],
                        ExtVal = values[i, 4]
                    }.Save ();
                }
            }
        }
    }

    // 购买能量道具的商城

    [Table("config_shop_item")]
    public class ConfigShopItem : BaseModel<ConfigShopItem> {
        /// <summary>
        /// Item prices keyed by ItemCode, holding the cost and a LastVersion field.
        /// </summary>
        public ConfigShopItem() {
        }

        /// <summary>
        /// 道具编码
        /// </summary>
        /// <value>The code.</value>
        public int ItemCode { get; set; }

        /// <summary>
        /// 购买消耗的金币数量
        /// </summary>
        /// <value>The dia cost.</value>
        public int Cost { get; set; }

        /// <summary>
        /// Ios的版本判断
        /// </summary>
        /// <value>The last version.</value>
        public int LastVersion { get; set;}

        /// <summary>
        /// Returns the price row for one item code. Only codes 1–5 are seeded.
        /// </summary>
        public static ConfigShopItem FindOneByItemCode(int itemCode) {
            return FindOneBySQL ("ItemCode = ?", itemCode);
        }

        /// <summary>
        /// Seeds five ItemCode/Cost rows. Codes 1, 2 and 3 are the same item codes used in the ITEM
        /// arrays of the ConfigShopPackage contents.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopItem.Count () == 0) {
                int[,] values = {
                    { 1, 1000 },
                    { 2, 2000 },
                    { 3, 3000 },
                    { 4, 1000 },
                    { 5, 1000 },
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigShopItem {
                        ItemCode = values [i, 0],
                        Cost = values [i, 1],
                    }.Save ();
                }
            }
        }
    }


    // 礼包配置

    [Table("config_shop_package")]
    public class ConfigShopPackage : BaseModel<ConfigShopPackage> {
        // 版本2.0
        private const string version2_0 = "2_0";

        /// <summary>
        /// Bundle offers keyed by PackageId. Max and Time are plain int settings, and Content holds
        /// the JSON built by ItemString, declared with MaxLength(300). OnInit never sets
        /// CreateTime, StartTime or EndTime, so seeded rows keep the default DateTime value.
        /// </summary>
        public ConfigShopPackage() {

        }

        /// <summary>
        /// 礼包编码
        /// </summary>
        /// <value>The package identifier.</value>
        public int PackageId { get; set; }

        /// <summary>
        /// 礼包名称
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// 最大购买限制
        /// </summary>
        /// <value>The max.</value>
        public int Max { get; set; }

        /// <summary>
        /// 限时购买的有效时间
        /// </summary>
        /// <value>The time.</value>
        public int Time { get; set; }

        /// <summary>
        /// 礼包内容
        /// </summary>
        /// <value>The content.</value>
        [MaxLength(300)]
        public string Content { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        /// <value>The create time.</value>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Returns the package with the given PackageId. Only ids 1–7 are seeded.
        /// </summary>
        public static ConfigShopPackage FindByPackageId(int packageId) {
            return FindOneBySQL ("PackageId = ?", packageId);
        }

        /// <summary>
        /// Seeds the seven packages and then records the 2.0 marker for this table. The marker call
        /// sits inside the Count() == 0 branch, so it runs only when this method actually seeds.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopPackage.Count () == 0) {
                // Package 1 traced through ItemString: coin 500000 adds COIN and dia 0 is skipped.
                // The three item pairs become an ITEM array of three {CODE, COUNT} objects. The
                // three empty arrays add nothing, energys 20 adds ENERGY, and keys 0 is skipped.
                new ConfigShopPackage {
                    PackageId = 1,
                    Name = "万能礼包",
                    Max = 0,
                    Time = 0,
                    Content = ItemString(500000, 0, 
                        new int[,] {{1, 20}, {2, 30}, {3, 30}},
                        new int[] {},
                        new int[] {},
                        new int[] {},
                        20,
                        0)
                }.Save ();
                // Package 2 yields DIAMOND 120, a WAND array with code 2, a WING array with code
                // 1202 and KEY 10. The empty two-dimensional array has Length 0, so no ITEM key is
                // written, and coin 0 leaves out COIN.
                new ConfigShopPackage {
                    PackageId = 2,
                    Name = "新手礼包",
                    Max = 1,
                    Time = 0,
                    Content = ItemString(0, 120, 
                        new int[,] {},
                        new int[] {},
                        new int[] { 2 },
                        new int[] { 1202 },
                        0,
                        10)
                }.Save ();
                // Packages 3 and 4 differ only in name, character code and wing code. Each pairs a
                // character (1103 or 1102) with a wing code in the buff range (1306 or 1305), and
                // both add 200000 COIN and 300 DIAMOND.
                new ConfigShopPackage {
                    PackageId = 3,
                    Name = "白富美礼包",
                    Max = 1,
                    Time = 0,
                    Content = ItemString(200000, 300, 
                        new int[,] {},
                        new int[] { 1103 },
                        new int[] {},
                        new int[] { 1306 },
                        0,
                        0)
                }.Save ();
                new ConfigShopPackage {
                    PackageId = 4,
                    Name = "高富帅礼包",
                    Max = 1,
                    Time = 0,
                    Content = ItemString(200000, 300, 
                        new int[,] {},
                        new int[] { 1102 },
                        new int[] {},
                        new int[] { 1305 },
                        0,
                        0)
                }.Save ();
                // Packages 5 and 6 are the only ones with Time 1. Package 6 passes zero coins and
                // diamonds, so its JSON holds only an ITEM array with code 2 and count 1.
                new ConfigShopPackage {
                    PackageId = 5,
                    Name = "限时购买",
                    Max = 1,
                    Time = 1,
                    Content = ItemString(10000, 20, 
                        new int[,] {},
                        new int[] {},
                        new int[] {},
                        new int[] {},
                        0,
                        0)
                }.Save ();
                new ConfigShopPackage {
                    PackageId = 6,
                    Name = "限时购买跳关道具",
                    Max = 1,
                    Time = 1,
                    Content = ItemString(0, 0, 
                        new int[,] { {2, 1} },
                        new int[] {},
                        new int[] {},
                        new int[] {},
                        0,
                        0)
                }.Save ();
                // Package 7 has Max 0, like package 1. It combines 50000 coins, 60 diamonds, ten
                // of item 2 and ENERGY 5.
                new ConfigShopPackage {
                    PackageId = 7,
                    Name = "特惠心动包",
                    Max = 0,
                    Time = 0,
                    Content = ItemString(50000, 60, 
                        new int[,] { {2, 10} },
                        new int[] {},
                        new int[] {},
                        new int[] {},
                        5,
                        0)
                }.Save ();

                // 创建2.0 更新
                SysUpdateInfo.CreateOne(ConfigShopPackage.Mapping.TableName, version2_0);
            }
        }

        /// <summary>
        /// Performs the 2.0 reseed at most once per marker. If SysUpdateInfo already holds the
        /// marker for this table name and version, the method returns. Otherwise it empties the
        /// table and calls OnInit. RemoveAll has to come first because OnInit writes only when
        /// Count() is 0. OnInit is also what calls CreateOne, so the marker is recorded after the
        /// new rows are saved.
        /// </summary>
        public static void OnUpdate2_0() {
            if (SysUpdateInfo.ExistOne(ConfigShopPackage.Mapping.TableName, version2_0)) {
                return;
            }
            RemoveAll();
            OnInit();
        }

        // 礼包内容Json生成

        private static string ItemString(int coin, int dia, 
            int[,] items, int[] charCodes, int[] wands, int[] wings, 
            int energys, int keys) {
            // Each amount is added only when it is above zero, and each array only when it is
            // non-empty. Zero or negative amounts and empty arrays therefore leave their key out
            // entirely instead of writing 0 or an empty list.
            JsonObject jsonObject = new JsonObject ();
            if (coin > 0) {
                jsonObject.Add ("COIN", coin);
            }
            if (dia > 0) {
                jsonObject.Add ("DIAMOND", dia);
            }
            // For a rectangular array, Length counts every cell, so it is 0 for an array with no
            // rows. Each row is read with column 0 as CODE and column 1 as COUNT, so every row
            // needs at least two columns.
            if (items.Length > 0) {
                JsonArray array = new JsonArray ();
                // Example: new int[,] {{2, 10}} has one row and yields a single record with CODE 2
                // and COUNT 10.
                for (int i = 0; i < items.GetLength (0); i++) {
                    JsonObject record = new JsonObject ();
                    record.Add("CODE", items[i, 0]);
                    record.Add("COUNT", items[i, 1]);
                    array.Add(record);
                }
                jsonObject.Add ("ITEM", array);
            }
            // The CHAR, WAND and WING blocks share one shape: each code becomes its own object
            // with a single CODE field. For example, new int[] {1103} becomes a one-element CHAR
            // array.
            if (charCodes.Length > 0) {
                JsonArray array = new JsonArray ();
                foreach (var code in charCodes) {
                    JsonObject record = new JsonObject ();
                    record.Add("CODE", code);
                    array.Add(record);
                }
                jsonObject.Add ("CHAR", array);
            }
            if (wands.Length > 0) {
                JsonArray array = new JsonArray ();
                foreach (var code in wands) {
                    JsonObject record = new JsonObject ();
                    record.Add("CODE", code);
                    array.Add(record);
                }
                jsonObject.Add ("WAND", array);
            }
            if (wings.Length > 0) {
                JsonArray array = new JsonArray ();
                foreach (var code in wings) {
                    JsonObject record = new JsonObject ();
                    record.Add("CODE", code);
                    array.Add(record);
                }
                jsonObject.Add ("WING", array);
            }
            // ENERGY and KEY are written as plain numbers, like COIN and DIAMOND, not as arrays.
            if (energys > 0) {
                jsonObject.Add ("ENERGY", energys);
            }
            if (keys > 0) {
                jsonObject.Add ("KEY", keys);
            }
            // With every amount zero and every array empty, no key is added, and the serialized
            // result is an object with no members.
            return SimpleJson.SimpleJson.SerializeObject(jsonObject);
        }

    }


    // 购买八音盒皮肤的商城

    [Table("config_shop_swings_mix")]
    public class ConfigShopSwingsMix : BaseModel<ConfigShopSwingsMix> {
        /// <summary>
        /// Maps each pair of attack and buff codes to a mix code and a coin cost. The pair, not a
        /// single id, is the lookup key.
        /// </summary>
        public ConfigShopSwingsMix() {
        }

        /// <summary>
        /// 攻击
        /// </summary>
        /// <value>The code.</value>
        public int AttackCode { get; set; }

        /// <summary>
        /// Buff
        /// </summary>
        /// <value>The code.</value>
        public int BuffCode { get; set; }

        /// <summary>
        /// 混合八音盒编码
        /// </summary>
        /// <value>The code.</value>
        public int MixCode { get; set; }

        /// <summary>
        /// 购买消耗的金币数量
        /// </summary>
        /// <value>The dia cost.</value>
        public int Cost { get; set; }

        /// <summary>
        /// Both columns must match. The two arguments bind to the two placeholders in order, so
        /// swapping them would look for an attack code in the BuffCode column and find nothing.
        /// </summary>
        public static ConfigShopSwingsMix FindByAttackCodeAndBuffCode(int attackCode, int buffCode) {
            return FindOneBySQL ("AttackCode = ? and BuffCode = ?", attackCode, buffCode);
        }

        /// <summary>
        /// Seeds the full 4 × 7 grid of 28 rows, attack codes 1200–1203 against buff codes
        /// 1300–1306, every row at Cost 100. MixCode is 5000, plus (attack offset from 1200 + 1) ×
        /// 100, plus the buff offset from 1300. So 1202 with 1304 maps to 5000 + 300 + 4 = 5304.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopSwingsMix.Count () == 0) {
                int[,] values = {
                    { 1200, 1300, 5100, 100 },
                    { 1200, 1301, 5101, 100 },
                    { 1200, 1302, 5102, 100 },
                    { 1200, 1303, 5103, 100 },
                    { 1200, 1304, 5104, 100 },
                    { 1200, 1305, 5105, 100 },
                    { 1200, 1306, 5106, 100 },
                    { 1201, 1300, 5200, 100 },
                    { 1201, 1301, 5201, 100 },
                    { 1201, 1302, 5202, 100 },
                    { 1201, 1303, 5203, 100 },
                    { 1201, 1304, 5204, 100 },
                    { 1201, 1305, 5205, 100 },
                    { 1201, 1306, 5206, 100 },
                    { 1202, 1300, 5300, 100 },
                    { 1202, 1301, 5301, 100 },
                    { 1202, 1302, 5302, 100 },
                    { 1202, 1303, 5303, 100 },
                    { 1202, 1304, 5304, 100 },
                    { 1202, 1305, 5305, 100 },
                    { 1202, 1306, 5306, 100 },
                    { 1203, 1300, 5400, 100 },
                    { 1203, 1301, 5401, 100 },
                    { 1203, 1302, 5402, 100 },
                    { 1203, 1303, 5403, 100 },
                    { 1203, 1304, 5404, 100 },
                    { 1203, 1305, 5405, 100 },
                    { 1203, 1306, 5406, 100 },
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigShopSwingsMix {
                        AttackCode = values [i, 0],
                        BuffCode = values [i, 1],
                        MixCode = values [i, 2],
                        Cost = values [i, 3],
                    }.Save ();
                }
            }
        }
    }


    // 购买玩具的商城

    [Table("config_shop_wand")]
    public class ConfigShopWand : BaseModel<ConfigShopWand> {
        /// <summary>
        /// Wand prices keyed by WandCode, holding the cost and a LastVersion field.
        /// </summary>
        public ConfigShopWand() {
        }

        /// <summary>
        /// 玩具编码
        /// </summary>
        /// <value>The code.</value>
        public int WandCode { get; set; }

        /// <summary>
        /// 购买消耗的金币数量
        /// </summary>
        /// <value>The dia cost.</value>
        public int Cost { get; set; }

        /// <summary>
        /// Ios的版本判断
        /// </summary>
        /// <value>The last version.</value>
        public int LastVersion { get; set;}

        /// <summary>
        /// Returns the price row for one wand code. Only codes 1–3 are seeded.
        /// </summary>
        public static ConfigShopWand FindOneByWandCode(int wandCode) {
            return FindOneBySQL ("WandCode = ?", wandCode);
        }

        /// <summary>
        /// Seeds three rows. Code 1 costs 0, and code 2 is the wand that package 2 in
        /// ConfigShopPackage grants.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopWand.Count () == 0) {
                int[,] values = {
                    { 1, 0 },
                    { 2, 150 },
                    { 3, 450 },
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigShopWand {
                        WandCode = values [i, 0],
                        Cost = values [i, 1],
                    }.Save ();
                }
            }
        }
    }


    // 购买皮肤的商城

    [Table("config_shop_wing")]
    public class ConfigShopWing : BaseModel<ConfigShopWing> {
        /// <summary>
        /// Prices per wing code in three tiers, C_Cost, B_Cost and A_Cost.
        /// </summary>
        public ConfigShopWing() {
        }

        /// <summary>
        /// 翅膀字典编码
        /// </summary>
        /// <value>The code.</value>
        public int WingCode { get; set; }

        /// <summary>
        /// 购买初级消耗的金币数量
        /// </summary>
        /// <value>The dia cost.</value>
        public int C_Cost { get; set; }

        /// <summary>
        /// 购买中级消耗的金币数量
        /// </summary>
        /// <value>The dia cost.</value>
        public int B_Cost { get; set; }

        /// <summary>
        /// 购买高级消耗的金币数量
        /// </summary>
        /// <value>The dia cost.</value>
        public int A_Cost { get; set; }

        /// <summary>
        /// Returns the price row for one wing code. Codes outside 1200–1203 and 1300–1306 find no
        /// seeded row.
        /// </summary>
        public static ConfigShopWing FindOneByWingCode(int wingCode) {
            return FindOneBySQL ("WingCode = ?", wingCode);
        }

        /// <summary>
        /// Seeds eleven rows covering attack codes 1200–1203 and buff codes 1300–1306. In each row
        /// the tiers never decrease from C to B to A; for example, 1303 is 10, 30, 60 and 1300 is
        /// 10, 20, 40.
        /// </summary>
        public static void OnInit() {
            if (ConfigShopWing.Count () == 0) {
                int[,] values = {
                    { 1200, 10, 40, 80 },
                    { 1201, 10, 40, 80 },
                    { 1202, 10, 40, 80 },
                    { 1203, 10, 40, 80 },
                    { 1300, 10, 20, 40 },
                    { 1301, 10, 40, 80 },
                    { 1302, 10, 20, 40 },
                    { 1303, 10, 30, 60 },
                    { 1304, 10, 30, 60 },
                    { 1305, 10, 30, 60 },
                    { 1306, 10, 30, 60 },
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigShopWing {
                        WingCode = values [i, 0],
                        C_Cost = values [i, 1],
                        B_Cost = values [i, 2],
                        A_Cost = values [i, 3],
                    }.Save ();
                }
            }
        }
    }


    /// <summary>
    /// 任务限制的配置
    /// </summary>
    [Table("config_task_limit")]
    public class ConfigTaskLimit : BaseModel<ConfigTaskLimit> {
        /// <summary>
        /// One row per task class. TaskCount is how many tasks of that class are listed at once,
        /// and TaskType is the class's refresh mode.
        /// </summary>
        public ConfigTaskLimit() {
        }

        /// <summary>
        /// 任务类型
        /// </summary>
        /// <value>The type.</value>
        public int TaskClass { get; set; }

        /// <summary>
        /// 同时任务列表的任务数量
        /// </summary>
        /// <value>The count.</value>
        public int TaskCount { get; set; }

        /// <summary>
        /// 任务的刷新制式
        /// </summary>
        /// <value>The task reset.</value>

        public int TaskType { get; set; }

        /// <summary>
        /// Exact match on TaskClass. A task id such as 3104 has no row here, because the only
        /// classes seeded are 0, 1000, and 3000 to 3700 in steps of 100.
        /// </summary>
        public static ConfigTaskLimit FindOneByTaskClass(int taskClass) {
            return FindOneBySQL ("TaskClass = ?", taskClass);
        }

        /// <summary>
        /// Class 0 has TaskCount 9 and TaskType 1, matching the nine daily tasks 1–9. Class 1000
        /// has 3 and type 2, matching tasks 1001–1003. Classes 3000 through 3700 each have 5 and
        /// type 3, and each matches a block of five ids in ConfigRewardTask.
        /// </summary>
        public static void OnInit() {
            if (ConfigTaskLimit.Count () == 0) {
                int[,] values = {
                    { 0, 9, 1},
                    { 1000, 3, 2},
                    { 3000, 5, 3},
                    { 3100, 5, 3},
                    { 3200, 5, 3},
                    { 3300, 5, 3},
                    { 3400, 5, 3},
                    { 3500, 5, 3},
                    { 3600, 5, 3},
                    { 3700, 5, 3}
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigTaskLimit {
                        TaskClass = values [i, 0],
                        TaskCount = values [i, 1],
                        TaskType = values [i, 2],
                    }.Save ();
                }
            }
        }
    }


    // 解锁翅膀卡槽的配置

    [Table("config_unlock_wing_slot")]
    public class ConfigUnlockWingSlot : BaseModel<ConfigUnlockWingSlot> {
        /// <summary>
        /// Diamond price of each wing slot unlock, keyed by how many unlocks came before.
        /// </summary>
        public ConfigUnlockWingSlot() {
        }

        /// <summary>
        /// 解锁时候的次数
        /// </summary>
        /// <value>The times.</value>
        public int Times { get; set; }

        /// <summary>
        /// 消耗钻石数量
        /// </summary>
        /// <value>The dia count.</value>
        public int Cost { get; set; }

        /// <summary>
        /// Matches on Times. With the seed rows, 0 returns Cost 10 and 1 returns Cost 50, and any
        /// higher count finds no row.
        /// </summary>
        public static ConfigUnlockWingSlot FindOneByTimes(int time) {
            return FindOneBySQL ("Times = ?", time);
        }

        public static void OnInit() {
            if (ConfigUnlockWingSlot.Count () == 0) {
                int[,] values = {
                    {0, 10},
                    {1, 50},
                };

                for (int i = 0; i < values.GetLength (0); i++) {
                    new ConfigUnlockWingSlot {
                        Times = values[i, 0],
                        Cost = values[i, 1],
                    }.Save ();
                }
            }
        }
    }

    // 配置更新数据

    [Table("config_update")]
    public class ConfigUpdate : BaseModel<ConfigUpdate> {

        /// <summary>
        /// Single-row version record holding AppVersion, AppUpdateType and ConfigVersion.
        /// </summary>
        public ConfigUpdate() {

        }

        /// <summary>
        /// Gets or sets the app version.
        /// 测试阶段使用，写在 BRIVABEX 的配置文件之内
        /// </summary>
        /// <value>The app version.</value>
        public int AppVersion { get; set;}

        /// <summary>
        /// Gets or sets the app update.
        /// 测试阶段使用，写在 BRIVABEX 的配置文件之内
        /// </summary>
        /// <value>The app update.</value>
        public int AppUpdateType { get; set;}

        /// <summary>
        /// App 内部更新
        /// </summary>
        /// <value>The config version.</value>
        public int ConfigVersion { get; set; }

        /// <summary>
        /// Writes one row with all three values set to 1 when the table is empty. Later edits to
        /// these defaults do not reach a table that already holds a row.
        /// </summary>
        public static void OnInit() {
            if (ConfigUpdate.Count () == 0) {
                new ConfigUpdate {
                    AppVersion = 1,
                    AppUpdateType = 1,
                    ConfigVersion = 1,
                }.Save ();
            }
        }
    }
}
