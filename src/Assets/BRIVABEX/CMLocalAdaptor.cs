/*
 * Answers game requests from the local database. Each public req_ or send_ handler reads named
 * fields from a RequestInfo through GetValueFromReqInfo, loads and changes the player's rows
 * (User, UserDaily, UserCharacter, UserWing, UserMission and others) through the model classes and
 * ModelService, and returns a JsonObject built as code, codemsg and an optional data object. Most
 * handlers first resolve the player with GetUserByReqInfo and answer 310 when that fails. They
 * then check config tables, change counters, call Save on each changed row and stamp
 * User.LastTime. req_my_daily and req_pay_com answer through a callback because they may wait for
 * a server timestamp from NetworkManager. The only shared state is the lazily created random
 * generator used for episode keys and the turntable draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRIVABEX.Model;
using SimpleJson;
using UnityEngine;

namespace BRIVABEX
{
    /// <summary>
    /// Every member is static, so handlers are called directly on the class and keep no per-request
    /// fields; the only field is the random generator behind Rand.
    /// </summary>
    public class CMLocalAdaptor
    {

        /// <summary>
        /// Backs Rand and stays null until the first draw.
        /// </summary>
        private static System.Random _rand;

        /// <summary>
        /// Looked up on every access rather than cached, so handlers always use whatever
        /// ModelService the current CMDatabaseManager instance holds.
        /// </summary>
        private static CMModelService ModelService
        {
            get { return CMDatabaseManager.Instance.ModelService; }
        }

        /// <summary>
        /// Creates the generator on first use with the parameterless constructor; req_play_start
        /// and RandomFromRateTable both draw from this one instance.
        /// </summary>
        private static System.Random Rand
        {
            get
            {
                if(_rand is null)
                {
                    _rand = new System.Random();
                }
                return _rand;
            }
        }


        /// <summary>
        /// Returns the local player's id, creating the player on first use. When the User table is
        /// empty, ModelService.CreateUser builds one and IS_NEW is 1; otherwise the row returned by
        /// FindOne is used and IS_NEW is 0. The id is sent as a string because GetUserByReqInfo
        /// later reads USER_ID back as a string and converts it.
        /// </summary>
        public static JsonObject req_my_id(RequestInfo reqInfo)
        {
            User user;
            int isNew;
            // The decision rests on the row count, so only a call made while the table is empty
            // creates a user.
            if (BaseModel<User>.Count() == 0)
            {
                // create user
                user = ModelService.CreateUser();
                isNew = 1;
            }
            else
            {
                user = BaseModel<User>.FindOne();
                isNew = 0;
            }
            JsonObject response = MakeSuccessResponse();
            AddData(response, "USER_ID", user.Id.ToString());
            AddData(response, "IS_NEW", isNew);
            return response;
        }

        /// <summary>
        /// Builds the full profile snapshot: currency counters, equipped codes, the two wing slot
        /// locks, and one array each for characters, wands, wings, items, episodes, missions and
        /// bought shop packages. An unknown user gets 310 before anything else is read.
        /// </summary>
        public static JsonObject req_my_info(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }

            int user_id = user.Id.Value;

            int energyRunTime;
            // Called with a change of 0 so energy is brought up to date before Energys is
            // reported, and the time until the next recovery comes back in energyRunTime for
            // ENERGY_RUN_TIME.
            ModelService.HandleEnergy(user, 0, out energyRunTime);

            JsonObject response = MakeSuccessResponse();
            AddData(response, "USER_ID", user.Id.ToString());
            AddData(response, "USER_NICKER", user.NickName);
            AddData(response, "USER_HEAD_ID", user.AvatarId);
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "COUNT_KEY", user.Keys);
            AddData(response, "COUNT_ENERGY", user.Energys);
            AddData(response, "ENERGY_RUN_TIME", (long) energyRunTime);
            AddData(response, "CUR_CHAR_CODE", user.CharCode);
            AddData(response, "CUR_WAND_CODE", user.WandCode);
            AddData(response, "CUR_ATT_WINGS_CODE_1", user.AttWings1);
            AddData(response, "CUR_ATT_WINGS_CODE_2", user.AttWings2);
            AddData(response, "CUR_ATT_WINGS_CODE_3", user.AttWings3);
            AddData(response, "CUR_BUFF_WINGS_CODE", user.BuffWings);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            AddData(response, "ATTACK_WING2_LOCK", user.AttWing2Lock);
            AddData(response, "ATTACK_WING3_LOCK", user.AttWing3Lock);

            JsonArray MY_CHAR_LIST = new JsonArray();
            // Each list is read fresh for this user id. An empty table gives an empty array rather
            // than a missing key, so all seven lists are present in every successful reply.
            List<UserCharacter> userChars = BelongToUser<UserCharacter>.FindAllByUserId(user_id);
            foreach (UserCharacter userChar in userChars)
            {
                JsonObject charObj = new JsonObject();
                charObj.Add("CHAR_CODE", userChar.CharCode);
                charObj.Add("LEVEL_ATTACK", userChar.LevelAttack);
                charObj.Add("LEVEL_SKILL", userChar.LevelSkill);
                charObj.Add("LEVEL_HP", userChar.LevelHp);
                charObj.Add("LEVEL_MP", userChar.LevelMp);
                MY_CHAR_LIST.Add(charObj);
            }
            AddData(response, "MY_CHAR_LIST", MY_CHAR_LIST);

            JsonArray MY_WAND_LIST = new JsonArray();
            List<UserWand> wands = BelongToUser<UserWand>.FindAllByUserId(user_id);
            foreach (UserWand wand in wands)
            {
                JsonObject wandObj = new JsonObject();
                wandObj.Add("WAND_CODE", wand.WandCode);
                wandObj.Add("WAND_LEVEL", wand.WandLevel);
                MY_WAND_LIST.Add(wandObj);
            }
            AddData(response, "MY_WAND_LIST", MY_WAND_LIST);

            JsonArray MY_WINGS_LIST = new JsonArray();
            List<UserWing> wings = BelongToUser<UserWing>.FindAllByUserId(user_id);
            foreach (UserWing wing in wings)
            {
                JsonObject wingObj = new JsonObject();
                wingObj.Add("WING_CODE", wing.WingCode);
                wingObj.Add("WING_TYPE", wing.WingType);
                wingObj.Add("WING_CLASS", wing.WingClass);
                wingObj.Add("WING_LEVEL", wing.WingLevel);
                MY_WINGS_LIST.Add(wingObj);
            }
            AddData(response, "MY_WINGS_LIST", MY_WINGS_LIST);

            JsonArray MY_ITEM_LIST = new JsonArray();
            List<UserItem> items = BelongToUser<UserItem>.FindAllByUserId(user_id);
            foreach (UserItem item in items)
            {
                JsonObject itemObj = new JsonObject();
                itemObj.Add("ITEM_CODE", item.ItemCode);
                itemObj.Add("ITEM_COUNT", item.ItemCount);
                MY_ITEM_LIST.Add(itemObj);
            }
            AddData(response, "MY_ITEM_LIST", MY_ITEM_LIST);

            JsonArray MY_EPISODE_LIST = new JsonArray();
            List<UserEpisode> episodes = BelongToUser<UserEpisode>.FindAllByUserId(user_id);
            foreach (UserEpisode episode in episodes)
            {
                JsonObject episodeObj = new JsonObject();
                episodeObj.Add("EPISODE_ID", episode.EpisodeId);
                episodeObj.Add("EPISODE_SCORE", episode.EpisodeScore);
                episodeObj.Add("EPISODE_MILESTONE", episode.EpisodeMilestone);
                episodeObj.Add("EPISODE_RUN_LEN", episode.EpisodeRunLen);
                MY_EPISODE_LIST.Add(episodeObj);
            }
            AddData(response, "MY_EPISODE_LIST", MY_EPISODE_LIST);

            JsonArray MY_MISSION_LIST = new JsonArray();
            List<UserMission> missions = BelongToUser<UserMission>.FindAllByUserId(user_id);
            foreach (UserMission mission in missions)
            {
                JsonObject missionObj = new JsonObject();
                missionObj.Add("TASK_MISSION_ID", mission.TaskMissionId);
                missionObj.Add("MISSION_SUM", mission.MissionSum);
                missionObj.Add("MISSION_COND", mission.MissionCond);
                missionObj.Add("MISSION_CLOSE", mission.MissionClose);
                MY_MISSION_LIST.Add(missionObj);
            }
            AddData(response, "MY_MISSION_LIST", MY_MISSION_LIST);

            JsonArray MY_SHOP_PACKAGE_LIST = new JsonArray();

            // Package purchase history is read as a single UserShopPackage row whose BuyValues
            // string BuyValue.ParseString turns into records. With no row, buyValues stays null
            // and MY_SHOP_PACKAGE_LIST goes out empty.
            List<BuyValue> buyValues = null;
            UserShopPackage userPackage = BelongToUser<UserShopPackage>.FindOneByUserId(user_id);
            if(userPackage != null)
            {
                buyValues = BuyValue.ParseString(userPackage.BuyValues);
            }

            if(buyValues != null)
            {
                foreach(BuyValue buyValue in buyValues)
                {
                    JsonObject packageObj = new JsonObject();
                    packageObj.Add("PACKAGE_ID", buyValue.PackageId);
                    packageObj.Add("TIME", buyValue.Time);
                    packageObj.Add("MAX", buyValue.Max);
                    packageObj.Add("AMOUNT", buyValue.Amount);
                    // lastTime is set on each purchase in req_pay_com, which compares it with the
                    // start of the server's day to reset daily caps.
                    packageObj.Add("LAST_TIME", buyValue.lastTime.TotalMillisecondsSinceEpoch());
                    MY_SHOP_PACKAGE_LIST.Add(packageObj);
                }
            }
            AddData(response, "MY_SHOP_PACKAGE_LIST", MY_SHOP_PACKAGE_LIST);

            return response;
        }

        /// <summary>
        /// Returns whatever ModelService.FriendsCreate builds as FRIEND_LIST. The user is only
        /// checked for existence and is not passed along.
        /// </summary>
        public static JsonObject req_friend_list(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            JsonObject response = MakeSuccessResponse();
            AddData(response, "FRIEND_LIST", ModelService.FriendsCreate());
            return response;
        }

        /// <summary>
        /// Renames the player and sets the avatar. After trimming, the nickname must be non-empty,
        /// at most 10 characters long, and must not contain any entry of CMUtils.DIRTY_WORDS as a
        /// substring of its lower-cased form. Every failure returns 315 and nothing is saved. For
        /// example, "  Mage  " is stored as "Mage", while an 11-letter name is refused.
        /// </summary>
        public static JsonObject send_my_reset(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            string nickname = GetValueFromReqInfo<string>(reqinfo, "USER_NICKER");
            if (nickname is null || nickname.Trim().Length == 0)
            {
                return MakeResponse(315);
            }
            // The length limit applies to the trimmed name, so padding spaces never count toward
            // the 10 characters.
            nickname = nickname.Trim();
            if (nickname.Length > 10) {
                return MakeResponse(315);
            }
            // Only the name is lower-cased, so the match ignores case as long as the DIRTY_WORDS
            // entries are themselves lower case.
            string lowerCaseName = nickname.ToLower();
            foreach (string dirtyWord in CMUtils.DIRTY_WORDS)
            {
                if (lowerCaseName.Contains(dirtyWord))
                {
                    return MakeResponse(315);
                }
            }
            // A missing USER_HEAD_ID reads as 0 through GetValueFromReqInfo, and the avatar is
            // then set to 0.
            int avartarId = GetValueFromReqInfo<int>(reqinfo, "USER_HEAD_ID");
            user.AvatarId = avartarId;
            user.NickName = nickname;
            user.Save();
            return MakeSuccessResponse();
        }

        /// <summary>
        /// Once the user exists, always answers with an empty NOTIFY array.
        /// </summary>
        public static JsonObject req_my_notify(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            JsonObject response = MakeSuccessResponse();
            AddData(response, "NOTIFY", new JsonArray());
            return response;
        }

        /// <summary>
        /// Once the user exists, always answers with an empty NEAR_PERSON array.
        /// </summary>
        public static JsonObject req_friend_near(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            JsonObject response = MakeSuccessResponse();
            AddData(response, "NEAR_PERSON", new JsonArray());
            return response;
        }

        /// <summary>
        /// Grants today's attendance reward. The client sends the attendance slot it expects, and
        /// the server recomputes that slot from LoginCounter; a mismatch gives 391. The reward
        /// counts as taken when LoginTakeTime equals LoginLastTime, which gives 313.
        /// req_my_daily_with_now resets LoginTakeTime when a new day starts, so the two differ
        /// again.
        /// </summary>
        public static JsonObject req_reward_login(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }

            UserDaily userDaily = BelongToUser<UserDaily>.FindOneByUserId(user.Id.Value);
            // Wraps the streak into 1..MaxAttendId. If MaxAttendId were 7, counters 1 to 7 map to
            // themselves, 8 gives (7 % 7) + 1 = 1, and 15 gives 1 again. A counter of 0 would give
            // (-1 % 7) + 1 = 0, because C# keeps the sign of the dividend.
            int attendId = (userDaily.LoginCounter - 1) % ConfigRewardAttend.MaxAttendId + 1;
            if (attendId != GetValueFromReqInfo<int>(reqinfo, "LOGIN_COUNTER"))
            {
                return MakeResponse(391);
            }
            if(userDaily.LoginTakeTime == userDaily.LoginLastTime)
            {
                return MakeResponse(313);
            }

            // Marks the reward as taken before granting it, so a repeated call for the same login
            // stops at the 313 check above.
            userDaily.LoginTakeTime = userDaily.LoginLastTime;
            userDaily.Save();

            // The row for the wrapped slot supplies three type and value pairs, which are applied
            // in order below.
            ConfigRewardAttend configReward = ConfigRewardAttend.FindOneBySQL("AttendId = ?", attendId);

            // RewardAttend sets these only for item rewards (type 5); otherwise ITEM_CODE and
            // ITEM_COUNT go out as 0. When several pairs grant items, the last one wins.
            int itemCode = 0, itemCount = 0;

            RewardAttend(user, configReward.RewardType1, configReward.RewardVal1, ref itemCode, ref itemCount);
            RewardAttend(user, configReward.RewardType2, configReward.RewardVal2, ref itemCode, ref itemCount);
            RewardAttend(user, configReward.RewardType3, configReward.RewardVal3, ref itemCode, ref itemCount);

            // RewardAttend changes Coins, Diamonds and Keys on the in-memory user without saving,
            // so this Save stores them together with the new LastTime.
            user.LastTime = DateTime.Now;
            user.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "COUNT_KEY", user.Keys);
            AddData(response, "COUNT_ENERGY", user.Energys);
            AddData(response, "ITEM_CODE", itemCode);
            AddData(response, "ITEM_COUNT", itemCount);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            return response;
        }

        /// <summary>
        /// Applies one reward pair to the user. Type 1 adds coins, 2 diamonds, 3 keys, 4 energy
        /// through HandleEnergy, and 5 item rewardVal through AddItem with a count of 1. Any other
        /// type changes nothing. Coins, diamonds and keys change in memory only, so the caller must
        /// Save the user afterwards. Used by both attendance and task rewards.
        /// </summary>
        private static void RewardAttend(User user, int rewardType, int rewardVal, ref int itemCode, ref int itemCount)
        {
            if (rewardType == 1)
            {
                user.Coins += rewardVal;
            }
            else if (rewardType == 2)
            {
                user.Diamonds += rewardVal;
            }
            else if (rewardType == 3)
            {
                user.Keys += rewardVal;
            }
            else if (rewardType == 4)
            {
                int energyRevocerRemainTime;
                // Only the energy change matters here; the remaining recovery time is discarded.
                ModelService.HandleEnergy(user, rewardVal, out energyRevocerRemainTime);
            }
            else if (rewardType == 5)
            {
                itemCode = rewardVal;
                // Records the item code and whatever AddItem returns, so the caller can report
                // both.
                itemCount = ModelService.AddItem(user, rewardVal, 1);
            }
        }

        /// <summary>
        /// Claims the reward for a task code. The code is split into a class and an index, and the
        /// class's ConfigTaskLimit decides the path. TaskType 1 is a daily task that must sit in
        /// one of the user's three daily slots. Types 2 and 3 are chained missions stored in
        /// UserMission. Any other type is logged and answered with 600. Every successful path saves
        /// the user last and reports counters and mission fields.
        /// </summary>
        public static JsonObject req_reward_task(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }

            int taskCode = GetValueFromReqInfo<int>(reqinfo, "TASK_CODE");
            // Integer division drops the last two digits, for example 1203 / 100 * 100 = 1200.
            int taskClass = taskCode / 100 * 100;

            ConfigTaskLimit taskLimit = ConfigTaskLimit.FindOneByTaskClass(taskClass);
            // taskCode % 100 is the position inside the class. With TaskCount 5, index 5 passes
            // and index 6 is refused with 390; a class with no limit row is refused the same way.
            if (taskLimit == null || taskLimit.TaskCount < taskCode % 100)
            {
                return MakeResponse(390);
            }

            // The reward row is looked up by the full task code, not by the class.
            ConfigRewardTask rewardTask = ConfigRewardTask.FindOneByTaskId(taskCode);
            if (rewardTask == null)
            {
                return MakeResponse(390);
            }

            int itemCode = 0, itemCount = 0;

            int taskMissionId = 0, missionCond = 0, missionSum = 0, missionClose = 0;

            if (taskLimit.TaskType == 1)
            {
                UserDaily userDaily = BelongToUser<UserDaily>.FindOneByUserId(user.Id.Value);
                if (userDaily == null)
                {
                    Debug.LogError("no user daily for user");
                    return MakeResponse(390);
                }
                bool suc = false;
                // A daily task can be claimed only while it still sits in one of the three slots.
                // Zeroing the matched slot sends a second claim to 313.
                if (taskCode == userDaily.TaskDaily1)
                {
                    userDaily.TaskDaily1 = 0;
                    suc = true;
                }
                else if (taskCode == userDaily.TaskDaily2)
                {
                    userDaily.TaskDaily2 = 0;
                    suc = true;
                }
                else if (taskCode == userDaily.TaskDaily3)
                {
                    userDaily.TaskDaily3 = 0;
                    suc = true;
                }

                if (suc)
                {
                    RewardAttend(user, rewardTask.RewardType1, rewardTask.RewardVal1, ref itemCode, ref itemCount);
                    RewardAttend(user, rewardTask.RewardType2, rewardTask.RewardVal2, ref itemCode, ref itemCount);
                    RewardAttend(user, rewardTask.RewardType3, rewardTask.RewardVal3, ref itemCode, ref itemCount);
                    // Saved only after the rewards are applied; the user itself is saved once at
                    // the end of the method.
                    userDaily.Save();
                }
                else
                {
                    return MakeResponse(313);
                }
            }
            else if (taskLimit.TaskType == 2 || taskLimit.TaskType == 3)
            {
                // The mission row is found by the full task code, so the client must send the code
                // of the step currently held by this mission.
                UserMission userMission = UserMission.FindByUserIdAndMissionId(user.Id.Value, taskCode);
                if (userMission == null)
                {
                    return MakeResponse(390);
                }
                // A closed chain has no further rewards, so any later claim returns 313.
                if (userMission.MissionClose > 0)
                {
                    return MakeResponse(313);
                }
                // This is the progress compared with MissionCond. For TaskType 3 it is the stored
                // MissionSum; for TaskType 2 it stays 0, so a type 2 mission passes only when its
                // MissionCond is 0 or less.
                int missionSum2 = 0;
                if (taskLimit.TaskType == 3)
                {
                    missionSum2 = userMission.MissionSum;
                }

                // Example: with MissionCond 100 and MissionSum 80 the reply is 320 and nothing is
                // granted; at 100 or more the three rewards are applied.
                if (missionSum2 >= userMission.MissionCond)
                {
                    RewardAttend(user, rewardTask.RewardType1, rewardTask.RewardVal1, ref itemCode, ref itemCount);
                    RewardAttend(user, rewardTask.RewardType2, rewardTask.RewardVal2, ref itemCode, ref itemCount);
                    RewardAttend(user, rewardTask.RewardType3, rewardTask.RewardVal3, ref itemCode, ref itemCount);

                    // Closes the chain after its last step. With TaskCount 5, claiming 1205 gives
                    // 1206 % 100 = 6 > 5, so MissionClose becomes 1. Claiming 1204 gives 5, which
                    // is not above 5, so the mission goes to ModelService.NextMission instead.
                    if ((taskCode + 1) % 100 > taskLimit.TaskCount)
                    {
                        userMission.MissionClose = 1;
                        userMission.Save();
                    }
                    else
                    {
                        ModelService.NextMission(userMission);
                    }


                    // Read after the close or hand-off, so the reply shows the mission as it
                    // stands after that step.
                    taskMissionId = userMission.TaskMissionId;
                    missionCond = userMission.MissionCond;
                    missionSum = userMission.MissionSum;
                    missionClose = userMission.MissionClose;
                }
                else
                {
                    return MakeResponse(320);
                }
            }
            else
            {
                Debug.LogError("unknow task type: " + taskLimit.TaskType);
                return MakeResponse(600, "unknow task type: " + taskLimit.TaskType);
            }

            // Reached only after a successful claim, because every failure above returns early.
            user.LastTime = DateTime.Now;
            user.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "COUNT_KEY", user.Keys);
            AddData(response, "COUNT_ENERGY", user.Energys);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            AddData(response, "ITEM_CODE", itemCode);
            AddData(response, "ITEM_COUNT", itemCount);
            AddData(response, "TASK_MISSION_ID", taskMissionId);
            AddData(response, "MISSION_COND", missionCond);
            AddData(response, "MISSION_SUM", missionSum);
            AddData(response, "MISSION_CLOSE", missionClose);
            return response;
        }

        /// <summary>
        /// Converts diamonds into coins using the ConfigShopCoin row chosen by ID. No row gives
        /// 362, and too few diamonds gives 350. Example: with DiaCost 10 and CoinCount 1000, a user
        /// holding 25 diamonds ends with 15 diamonds and 1000 more coins.
        /// </summary>
        public static JsonObject req_buy_coin(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int coin_id = GetValueFromReqInfo<int>(reqinfo, "ID");

            ConfigShopCoin configShopCoin = ConfigShopCoin.FindOneByCoinId(coin_id);
            if (configShopCoin == null)
            {
                return MakeResponse(362);
            }
            if (user.Diamonds < configShopCoin.DiaCost)
            {
                return MakeResponse(350);
            }
            // Both changes happen in memory and are stored by the single Save below.
            user.Diamonds -= configShopCoin.DiaCost;
            user.Coins += configShopCoin.CoinCount;

            user.LastTime = DateTime.Now;
            user.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            return response;
        }

        /// <summary>
        /// Adds the DiaCount of the ConfigShopDia row chosen by ID; 361 when there is no such row.
        /// No currency is deducted in this handler.
        /// </summary>
        public static JsonObject req_buy_dia(RequestInfo reqinfo)
        {

            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int dia_id = GetValueFromReqInfo<int>(reqinfo, "ID");
            ConfigShopDia configShopDia = ConfigShopDia.FindOneByDiaId(dia_id);
            if (configShopDia == null)
            {
                return MakeResponse(361);
            }
            user.Diamonds += configShopDia.DiaCount;

            user.LastTime = DateTime.Now;
            user.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            return response;
        }

        /// <summary>
        /// Raises one stat of an owned character by one level. CHAR_UPGRADE_CODE picks the stat: 1
        /// attack, 2 skill, 3 hp, 4 mp; any other value gives 363. Each stat stops at its
        /// ConfigCharLimit value, with refusal codes 382 to 385. All four branches share one price
        /// rule: the last two levels before the limit cost a fixed number of diamonds, and every
        /// earlier level costs coins from ConfigUpgrade for the level being reached. Coins spent
        /// may count toward the mission named by MISSION_ID.
        /// </summary>
        public static JsonObject req_upgrade_char(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int char_code = GetValueFromReqInfo<int>(reqinfo, "CHAR_CODE");

            // 323 covers both a character the user does not own and one that has no limit row.
            UserCharacter userChar = UserCharacter.FindOneByUserIdAndCharCode(user.Id.Value, char_code);
            if (userChar == null)
            {
                return MakeResponse(323);
            }
            ConfigCharLimit charLimit = ConfigCharLimit.FindOneByCharCode(userChar.CharCode);
            if (charLimit == null)
            {
                return MakeResponse(323);
            }

            // The mission is found before any check but is changed only after a successful
            // upgrade. A MISSION_ID of 0 or absent means no mission.
            UserMission mission = null;
            int missionId = GetValueFromReqInfo<int>(reqinfo, "MISSION_ID");
            if (missionId != 0)
            {
                mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionId);
            }

            int upType = GetValueFromReqInfo<int>(reqinfo, "CHAR_UPGRADE_CODE");

            // Diamond prices for the final two levels: reaching the limit costs 20, and reaching
            // the level just below it costs 8. With AttackLimit 10, going from 8 to 9 costs 8
            // diamonds, from 9 to 10 costs 20, and level 10 is refused with 382.
            int costDia = 20;
            int costDiaEx = 8;
            int curLevel, max;
            // costEx stays 0 for every earlier level, which selects the coin price. costCoin stays
            // 0 on the diamond path, which keeps the mission update below from counting it.
            int costEx = 0;
            int costCoin = 0;
            if (upType == 1)
            {
                curLevel = userChar.LevelAttack;
                max = charLimit.AttackLimit;
                if (curLevel >= max)
                {
                    return MakeResponse(382);
                }
                if (curLevel == max - 1)
                {
                    costEx = costDia;
                }
                else if (curLevel == max - 2)
                {
                    costEx = costDiaEx;
                }
                if (costEx == 0)
                {
                    // Prices are looked up by the level being reached: going from 5 to 6 uses the
                    // AttackCost in the ConfigUpgrade row for level 6. A missing row is logged and
                    // refused with the stat's own code.
                    ConfigUpgrade configUpgrade = ConfigUpgrade.FindOneByLevel(userChar.LevelAttack + 1);
                    if (configUpgrade == null)
                    {
                        Debug.LogError("no configUpgrade for attack level: " + (userChar.LevelAttack + 1));
                        return MakeResponse(382);
                    }
                    costCoin = configUpgrade.AttackCost;
                    if (user.Coins < costCoin)
                    {
                        return MakeResponse(352);
                    }
                    user.Coins -= costCoin;
                }
                else
                {
                    if (user.Diamonds < costEx)
                    {
                        return MakeResponse(350);
                    }
                    user.Diamonds -= costEx;
                }

                // The level rises in memory only; userChar is saved after the user at the end of
                // the method.
                userChar.LevelAttack++;

            }
            else if (upType == 2)
            {

                curLevel = userChar.LevelSkill;
                max = charLimit.SkillLimit;
                if (curLevel >= max)
                {
                    return MakeResponse(383);
                }
                if (curLevel == max - 1)
                {
                    costEx = costDia;
                }
                else if (curLevel == max - 2)
                {
                    costEx = costDiaEx;
                }
                if (costEx == 0)
                {
                    ConfigUpgrade configUpgrade = ConfigUpgrade.FindOneByLevel(userChar.LevelSkill + 1);
                    if (configUpgrade == null)
                    {
                        Debug.LogError("no configUpgrade for skill level: " + (userChar.LevelSkill + 1));
                        return MakeResponse(383);
                    }
                    costCoin = configUpgrade.SkillCost;
                    if (user.Coins < costCoin)
                    {
                        return MakeResponse(352);
                    }
                    user.Coins -= costCoin;
                }
                else
                {
                    if (user.Diamonds < costEx)
                    {
                        return MakeResponse(350);
                    }
                    user.Diamonds -= costEx;
                }

                userChar.LevelSkill++;
            }
            else if (upType == 3)
            {
                curLevel = userChar.LevelHp;
                max = charLimit.HpLimit;
                if (curLevel >= max)
                {
                    return MakeResponse(384);
                }
                if (curLevel == max - 1)
                {
                    costEx = costDia;
                }
                else if (curLevel == max - 2)
                {
                    costEx = costDiaEx;
                }
                if (costEx == 0)
                {
                    ConfigUpgrade configUpgrade = ConfigUpgrade.FindOneByLevel(userChar.LevelHp + 1);
                    if (configUpgrade == null)
                    {
                        Debug.LogError("no configUpgrade for hp level: " + (userChar.LevelHp + 1));
                        return MakeResponse(384);
                    }
                    costCoin = configUpgrade.HpCost;
                    if (user.Coins < costCoin)
                    {
                        return MakeResponse(352);
                    }
                    user.Coins -= costCoin;
                }
                else
                {
                    if (user.Diamonds < costEx)
                    {
                        return MakeResponse(350);
                    }
                    user.Diamonds -= costEx;
                }

                userChar.LevelHp++;
            }
            else if (upType == 4)
            {
                curLevel = userChar.LevelMp;
                max = charLimit.MpLimit;
                if (curLevel >= max)
                {
                    return MakeResponse(385);
                }
                if (curLevel == max - 1)
                {
                    costEx = costDia;
                }
                else if (curLevel == max - 2)
                {
                    costEx = costDiaEx;
                }
                if (costEx == 0)
                {
                    ConfigUpgrade configUpgrade = ConfigUpgrade.FindOneByLevel(userChar.LevelMp + 1);
                    if (configUpgrade == null)
                    {
                        Debug.LogError("no configUpgrade for Mp level: " + (userChar.LevelMp + 1));
                        return MakeResponse(385);
                    }
                    costCoin = configUpgrade.MpCost;
                    if (user.Coins < costCoin)
                    {
                        return MakeResponse(352);
                    }
                    user.Coins -= costCoin;
                }
                else
                {
                    if (user.Diamonds < costEx)
                    {
                        return MakeResponse(350);
                    }
                    user.Diamonds -= costEx;
                }

                userChar.LevelMp++;
            }
            else
            {
                return MakeResponse(363);
            }

            // Only coin-priced upgrades advance the mission, by the coins spent: a 300-coin
            // upgrade adds 300 to MissionSum.
            if (costCoin > 0 && mission != null)
            {
                mission.MissionSum += costCoin;
                mission.Save();
            }

            // Nothing is saved until every check has passed, so a refusal leaves the user, the
            // character and the mission as they were.
            user.LastTime = DateTime.Now;
            user.Save();
            userChar.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "LEVEL_ATTACK", userChar.LevelAttack);
            AddData(response, "LEVEL_SKILL", userChar.LevelSkill);
            AddData(response, "LEVEL_HP", userChar.LevelHp);
            AddData(response, "LEVEL_MP", userChar.LevelMp);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            // MISSION_SUM is 0 when no mission was named or found, while several other handlers
            // send -1 in that case.
            if (mission != null)
            {
                AddData(response, "MISSION_SUM", mission.MissionSum);
            }
            else
            {
                AddData(response, "MISSION_SUM", 0);
            }
            return response;
        }

        /// <summary>
        /// Buys another life during a run. EPISODE_RKEY must equal the key req_play_start issued
        /// for this episode, or the reply is 370. At most 5 relives are allowed per run (371). The
        /// diamond price comes from the ConfigCharRelive row for the number of relives already
        /// used, so the first relive uses row 0.
        /// </summary>
        public static JsonObject req_episode_relive(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int ep_id = GetValueFromReqInfo<int>(reqinfo, "EPISODE_ID");

            UserEpisode userEp = UserEpisode.FindByUserAndEpisodeId(user.Id.Value, ep_id);
            if (userEp == null)
            {
                return MakeResponse(325);
            }
            long ep_rkey = GetValueFromReqInfo<long>(reqinfo, "EPISODE_RKEY");
            if (ep_rkey != userEp.EpisodeRkey)
            {
                return MakeResponse(370);
            }

            if (userEp.ReliveCount >= 5)
            {
                return MakeResponse(371);
            }
            ConfigCharRelive configRelive = ConfigCharRelive.FindOneByTime(userEp.ReliveCount);
            if (configRelive == null)
            {
                Debug.LogError("no ConfigCharRelive for times: " + userEp.ReliveCount);
                return MakeResponse(371);
            }
            if (user.Diamonds < configRelive.DiaCount)
            {
                return MakeResponse(350);
            }

            // BONUS_COIN is taken from the request as sent and added together with the diamond
            // charge.
            user.Coins += GetValueFromReqInfo<int>(reqinfo, "BONUS_COIN");
            user.Diamonds -= configRelive.DiaCount;
            user.LastTime = DateTime.Now;
            user.Save();

            // req_play_start sets this back to 0, so the limit of 5 applies per run.
            userEp.ReliveCount++;
            userEp.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "RELIVE_COUNT", userEp.ReliveCount);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            return response;
        }

        /// <summary>
        /// Raises an owned wing's level. ConfigCounter.WingLevelMax caps the level (381), and the
        /// ConfigUpgrade row for the next level supplies both prices. SUPER_UP 0 buys one level for
        /// WingsCost coins and may add those coins to a mission. Any other value jumps straight to
        /// WingLevelMax for WingsCostDia diamonds, priced by the next level's row however large the
        /// gap.
        /// </summary>
        public static JsonObject req_upgrade_wings(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int wings_code = GetValueFromReqInfo<int>(reqinfo, "WINGS_CODE");

            UserWing userWing = UserWing.FindOneByUserIdAndWingCode(user.Id.Value, wings_code);
            if (userWing == null)
            {
                return MakeResponse(324);
            }
            ConfigCounter config = BaseModel<ConfigCounter>.FindOne();
            if (userWing.WingLevel >= config.WingLevelMax)
            {
                return MakeResponse(381);
            }
            ConfigUpgrade configUpgrade = ConfigUpgrade.FindOneByLevel(userWing.WingLevel + 1);
            if (configUpgrade == null)
            {
                Debug.LogError("no ConfigUpgrade for level: " + (userWing.WingLevel + 1));
                return MakeResponse(381);
            }
            int superUp = GetValueFromReqInfo<int>(reqinfo, "SUPER_UP");

            // -1 tells the client that no mission was updated; the diamond path always leaves it
            // at -1.
            int missionSum = -1;
            if (superUp == 0)
            {
                if (user.Coins < configUpgrade.WingsCost)
                {
                    return MakeResponse(352);
                }
                userWing.WingLevel++;
                userWing.Save();

                user.Coins -= configUpgrade.WingsCost;
                user.LastTime = DateTime.Now;
                user.Save();

                int missionId = GetValueFromReqInfo<int>(reqinfo, "MISSION_ID");
                if (missionId != 0)
                {
                    UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionId);
                    if (mission != null)
                    {
                        // The mission advances by the coins spent, the same way coin upgrades
                        // count in req_upgrade_char.
                        mission.MissionSum += configUpgrade.WingsCost;
                        mission.Save();
                        missionSum = mission.MissionSum;
                    }
                }
            }
            else
            {
                if (user.Diamonds < configUpgrade.WingsCostDia)
                {
                    return MakeResponse(350);
                }
                // Sets the level to the cap from any starting point: a wing at level 2 with a cap
                // of 10 goes straight to 10.
                userWing.WingLevel = config.WingLevelMax;
                userWing.Save();

                user.Diamonds -= configUpgrade.WingsCostDia;
                user.LastTime = DateTime.Now;
                user.Save();
            }

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            AddData(response, "WING_CODE", userWing.WingCode);
            AddData(response, "WING_LEVEL", userWing.WingLevel);
            AddData(response, "MISSION_SUM", missionSum);
            return response;
        }

        /// <summary>
        /// Sells energy for diamonds by ENERGY_ID. No shop row gives 366, and too few diamonds
        /// gives 350. HandleEnergy adds EnergyCount before the diamond cost is taken and the user
        /// is saved.
        /// </summary>
        public static JsonObject req_buy_energy(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int energy_id = GetValueFromReqInfo<int>(reqinfo, "ENERGY_ID");

            ConfigShopEnergy configShopEnergy = ConfigShopEnergy.FindOneByEnergyId(energy_id);
            if (configShopEnergy == null)
            {
                Debug.LogError("no ConfigShopEnergy for energy_id: " + energy_id);
                return MakeResponse(366);
            }
            if (user.Diamonds < configShopEnergy.DiaCost)
            {
                return MakeResponse(350);
            }
            ModelService.HandleEnergy(user, configShopEnergy.EnergyCount, out int energyRevocerRemainTime);
            user.Diamonds -= configShopEnergy.DiaCost;
            user.LastTime = DateTime.Now;
            user.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_ENERGY", user.Energys);
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            return response;
        }

        /// <summary>
        /// Buys item ITEM_CODE for its ConfigShopItem cost in coins (360 when there is no row, 352
        /// when coins are short) and reports the count AddItem returns. The coin cost can be added
        /// to the mission named by MISSION_ID.
        /// </summary>
        public static JsonObject req_buy_item(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int item_code = GetValueFromReqInfo<int>(reqinfo, "ITEM_CODE");

            ConfigShopItem configShopItem = ConfigShopItem.FindOneByItemCode(item_code);
            if (configShopItem == null)
            {
                Debug.LogError("no ConfigShopItem for item code: " + item_code);
                return MakeResponse(360);
            }
            if (user.Coins < configShopItem.Cost)
            {
                return MakeResponse(352);
            }

            int item_count = ModelService.AddItem(user, item_code);

            user.Coins -= configShopItem.Cost;
            user.LastTime = DateTime.Now;
            user.Save();

            int missionId = GetValueFromReqInfo<int>(reqinfo, "MISSION_ID");
            int missionSum = -1;
            if (missionId != 0)
            {
                UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionId);
                if (mission != null)
                {
                    mission.MissionSum += configShopItem.Cost;
                    mission.Save();
                    missionSum = mission.MissionSum;
                }
            }

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            AddData(response, "ITEM_CODE", item_code);
            AddData(response, "ITEM_COUNT", item_count);
            AddData(response, "MISSION_SUM", missionSum);
            return response;
        }

        /// <summary>
        /// Buys a character the user does not own yet: 341 if already owned, 360 when there is no
        /// shop row, 350 when diamonds are below the price. Creating the character and any charge
        /// are left to ModelService.AddUserCharacter. This method only reads back the diamonds,
        /// LastTime and the full character list.
        /// </summary>
        public static JsonObject req_buy_char(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int char_code = GetValueFromReqInfo<int>(reqinfo, "CHAR_CODE");

            UserCharacter userChar = UserCharacter.FindOneByUserIdAndCharCode(user.Id.Value, char_code);
            if (userChar != null)
            {
                return MakeResponse(341);
            }

            ConfigShopChar configShopChar = ConfigShopChar.FindOneByCharCode(char_code);
            if (configShopChar == null)
            {
                Debug.LogError("no ConfigShopChar for char code: " + char_code);
                return MakeResponse(360);
            }
            if (user.Diamonds < configShopChar.Cost)
            {
                return MakeResponse(350);
            }

            ModelService.AddUserCharacter(user, configShopChar);

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());

            JsonArray MY_CHAR_LIST = new JsonArray();
            List<UserCharacter> userChars = BelongToUser<UserCharacter>.FindAllByUserId(user.Id.Value);
            foreach (UserCharacter userChar2 in userChars)
            {
                JsonObject charObj = new JsonObject();
                charObj.Add("CHAR_CODE", userChar2.CharCode);
                charObj.Add("LEVEL_ATTACK", userChar2.LevelAttack);
                charObj.Add("LEVEL_SKILL", userChar2.LevelSkill);
                charObj.Add("LEVEL_HP", userChar2.LevelHp);
                charObj.Add("LEVEL_MP", userChar2.LevelMp);
                MY_CHAR_LIST.Add(charObj);
            }
            AddData(response, "MY_CHAR_LIST", MY_CHAR_LIST);


            return response;
        }

        /// <summary>
        /// Handles two purchases, chosen by WING_CODE_ADDED. When it is 0, WING_CODE is bought at
        /// C_Cost if not owned; if owned, its class rises by one: 1 to 2 at B_Cost, 2 to 3 at
        /// A_Cost, and class 3 or above is refused with 327. Otherwise WING_CODE and
        /// WING_CODE_ADDED name an attack wing and a buff wing to fuse into the mix wing from
        /// ConfigShopSwingsMix. Both paths end with the full wing list.
        /// </summary>
        public static JsonObject req_buy_wings(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }

            int wings_code = GetValueFromReqInfo<int>(reqinfo, "WING_CODE");
            int wings_code2 = GetValueFromReqInfo<int>(reqinfo, "WING_CODE_ADDED");

            if (wings_code2 == 0)
            {
                ConfigShopWing configShopWing = ConfigShopWing.FindOneByWingCode(wings_code);
                if (configShopWing == null)
                {
                    Debug.LogError("no ConfigShopWing for wing code: " + wings_code);
                    return MakeResponse(364);
                }

                UserWing userWing = UserWing.FindOneByUserIdAndWingCode(user.Id.Value, wings_code);
                if (userWing == null)
                {
                    if (user.Diamonds < configShopWing.C_Cost)
                    {
                        return MakeResponse(350);
                    }

                    // Creating the wing, and any charge for it, are left to
                    // ModelService.AddUserWing.
                    ModelService.AddUserWing(user, configShopWing);
                }
                else
                {
                    if (userWing.WingClass >= 3)
                    {
                        return MakeResponse(327);
                    }
                    int costDia = 0;
                    if (userWing.WingClass == 1)
                    {
                        costDia = configShopWing.B_Cost;
                    }
                    else if (userWing.WingClass == 2)
                    {
                        costDia = configShopWing.A_Cost;
                    }

                    // Example: a class 1 wing with B_Cost 50 needs 50 diamonds and becomes class
                    // 2; a class 2 wing then needs A_Cost to reach class 3.
                    if (user.Diamonds < costDia)
                    {
                        return MakeResponse(350);
                    }

                    userWing.WingClass++;
                    userWing.Save();

                    user.Diamonds -= costDia;
                    user.LastTime = DateTime.Now;
                    user.Save();
                }
            }
            else
            {
                ConfigCounter config = BaseModel<ConfigCounter>.FindOne();
                if (config == null)
                {
                    Debug.LogError("no ConfigCounter found");
                    return MakeResponse(600, "no ConfigCounter found");
                }

                // Both codes must fall inside the configured ranges, inclusive: the attack code
                // between WingAttackMin and WingAttackMax, the buff code between WingBuffMin and
                // WingBuffMax. Otherwise the reply is 364.
                if (wings_code > config.WingAttackMax || wings_code < config.WingAttackMin)
                {
                    return MakeResponse(364);
                }
                if (wings_code2 > config.WingBuffMax || wings_code2 < config.WingBuffMin)
                {
                    return MakeResponse(364);
                }

                UserWing userWing = UserWing.FindOneByUserIdAndWingCode(user.Id.Value, wings_code);
                if (userWing == null)
                {
                    return MakeResponse(324);
                }
                // Only wings at exactly class 3 can be fused. Both source wings are checked the
                // same way, and a wrong class gives 328.
                if (userWing.WingClass != 3)
                {
                    return MakeResponse(328);
                }
                UserWing userWing2 = UserWing.FindOneByUserIdAndWingCode(user.Id.Value, wings_code2);
                if (userWing2 == null)
                {
                    return MakeResponse(324);
                }
                if (userWing2.WingClass != 3)
                {
                    return MakeResponse(328);
                }

                ConfigShopSwingsMix configMix = ConfigShopSwingsMix.FindByAttackCodeAndBuffCode(wings_code, wings_code2);
                if (configMix == null)
                {
                    Debug.LogError(string.Format("no ConfigShopSwingsMix for attack code: {0}, buff code: {1}", wings_code, wings_code2));
                    return MakeResponse(364);
                }
                UserWing userWing3 = UserWing.FindOneByUserIdAndWingCode(user.Id.Value, configMix.MixCode);
                // An already owned mix is refused with 343 before diamonds are checked.
                if (userWing3 != null)
                {
                    Debug.LogError("you have this wing: " + configMix.MixCode);
                    return MakeResponse(343);
                }

                if (user.Diamonds < configMix.Cost)
                {
                    return MakeResponse(350);
                }
                // Receives both source wing rows along with the mix config; what happens to the
                // source wings is decided inside AddUserMixWing.
                ModelService.AddUserMixWing(user, configMix, userWing, userWing2);
            }

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            // The list is read after the purchase, so it includes a newly added or fused wing.
            JsonArray MY_WINGS_LIST = new JsonArray();
            List<UserWing> wings = BelongToUser<UserWing>.FindAllByUserId(user.Id.Value);
            foreach (UserWing userWing4 in wings)
            {
                JsonObject wingObj = new JsonObject();
                wingObj.Add("WING_CODE", userWing4.WingCode);
                wingObj.Add("WING_TYPE", userWing4.WingType);
                wingObj.Add("WING_CLASS", userWing4.WingClass);
                wingObj.Add("WING_LEVEL", userWing4.WingLevel);
                MY_WINGS_LIST.Add(wingObj);
            }
            AddData(response, "MY_WINGS_LIST", MY_WINGS_LIST);

            return response;
        }

        /// <summary>
        /// Buys a wand the user does not own yet: 342 if already owned, 365 when there is no shop
        /// row, 350 when diamonds are short. AddUserWand makes the change, and the full wand list
        /// is returned.
        /// </summary>
        public static JsonObject req_buy_wand(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int wand_code = GetValueFromReqInfo<int>(reqinfo, "WAND_CODE");

            UserWand userWand = UserWand.FindOneByUserIdAndWandCode(user.Id.Value, wand_code);
            if (userWand != null)
            {
                return MakeResponse(342, "had this wand");
            }
            ConfigShopWand configShopWand = ConfigShopWand.FindOneByWandCode(wand_code);
            if (configShopWand == null)
            {
                Debug.LogError("no ConfigShopWand for wand code: " + wand_code);
                return MakeResponse(365);
            }
            if (user.Diamonds < configShopWand.Cost)
            {
                return MakeResponse(350);
            }

            ModelService.AddUserWand(user, configShopWand);

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());

            JsonArray MY_WAND_LIST = new JsonArray();
            List<UserWand> wands = BelongToUser<UserWand>.FindAllByUserId(user.Id.Value);
            foreach (UserWand wand in wands)
            {
                JsonObject wandObj = new JsonObject();
                wandObj.Add("WAND_CODE", wand.WandCode);
                wandObj.Add("WAND_LEVEL", wand.WandLevel);
                MY_WAND_LIST.Add(wandObj);
            }
            AddData(response, "MY_WAND_LIST", MY_WAND_LIST);

            return response;
        }

        /// <summary>
        /// Reports the daily state, first rolling over to a new day when needed. The rollover is
        /// judged against the server's time from NetworkManager.req_timestamp. When the device is
        /// offline, or when the answer is null or unsuccessful, tick 0 is passed instead. Each
        /// branch here calls callback once; the networked branches do so from inside the timestamp
        /// handler.
        /// </summary>
        public static void req_my_daily(RequestInfo reqinfo, Action<JsonObject> callback)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                callback(MakeUserNoExistResponse());
                return;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // With now at tick 0, today becomes the first day of year 1. No stored
                // LoginLastTime is earlier than that, so req_my_daily_with_now never starts a new
                // day here and only reports the stored state.
                req_my_daily_with_now(user, new DateTime(0), reqinfo, callback);
                return;
            }


            NetworkManager.inst.req_timestamp(json =>
            {
                if (json != null)
                {
                    RespTimestamp resp = RespTimestamp.Deserialize(json);
                    if (resp.IsSuccess() && resp.data != null)
                    {
                        long milliSeconds = resp.data.TIMESTAMP;
                        Debug.Log("milliSeconds: " + milliSeconds);
                        // Turns the millisecond TIMESTAMP into the DateTime that is compared with
                        // LoginLastTime.
                        DateTime now = CMUtils.CreateByMillisecondsSinceEpoch(milliSeconds);
                        Debug.Log("now: " + now);
                        req_my_daily_with_now(user, now, reqinfo, callback);
                    } else {
                        req_my_daily_with_now(user, new DateTime(0), reqinfo, callback);
                        return;
                    }
                }
                else
                {
                    req_my_daily_with_now(user, new DateTime(0), reqinfo, callback);
                    return;
                }
            });
            
        }

        /// <summary>
        /// Compares the last login with midnight of now. If the user already logged in today, it
        /// only reports whether today's attendance reward was taken. Otherwise a new day starts.
        /// The streak grows when the last login was yesterday and restarts at 1 when it was older.
        /// LoginLastTime becomes now, LoginTakeTime is cleared to tick 0 so req_reward_login pays
        /// again, both energy counters return to 10, and three daily tasks are drawn.
        /// </summary>
        private static void req_my_daily_with_now(User user, DateTime now, RequestInfo reqinfo, Action<JsonObject> callback)
        {
            // Midnight at the start of now's day: with now at 14:30, today is 00:00 of the same
            // day.
            DateTime today = new DateTime(now.Year, now.Month, now.Day);

            int isAttend = 0;
            UserDaily userDaily = BelongToUser<UserDaily>.FindOneByUserId(user.Id.Value);
            if (userDaily.LoginLastTime >= today)
            {
                // IS_ATTEND is 1 only when today's reward has already been taken, because
                // req_reward_login copies LoginLastTime into LoginTakeTime.
                if (userDaily.LoginLastTime == userDaily.LoginTakeTime)
                {
                    isAttend = 1;
                }
            }
            else
            {
                // Yesterday means at or after midnight of the previous day and before midnight
                // today. A last login at 23:59 yesterday raises a streak of 4 to 5; a login two
                // days ago resets it to 1.
                if (userDaily.LoginLastTime < today && userDaily.LoginLastTime >= today.AddDays(-1))
                {
                    userDaily.LoginCounter += 1;
                }
                else
                {
                    userDaily.LoginCounter = 1;
                }
                userDaily.LoginLastTime = now;
                userDaily.LoginTakeTime = new DateTime(0);
                // Both energy counters restart at 10 on every new day, whatever was left over.
                userDaily.EnergyTakeCount = 10;
                userDaily.EnergySendCount = 10;

                ConfigCounter config = BaseModel<ConfigCounter>.FindOne();
                // Draws three task codes from ConfigCounter's TaskDailyMin to TaskDailyMax range
                // through CMUtils.RandomTake. The result is read at indexes 0 to 2, so it must
                // hold at least three values.
                List<int> randomRet = CMUtils.RandomTake(config.TaskDailyMin, config.TaskDailyMax, 3, false);
                userDaily.TaskDaily1 = randomRet[0];
                userDaily.TaskDaily2 = randomRet[1];
                userDaily.TaskDaily3 = randomRet[2];

                userDaily.Save();
            }

            JsonObject response = MakeSuccessResponse();
            AddData(response, "IS_ATTEND", isAttend);
            // Uses the same wrapping as req_reward_login, so the LOGIN_COUNTER sent here is the
            // value that handler expects back.
            int attendId = (userDaily.LoginCounter - 1) % ConfigRewardAttend.MaxAttendId + 1;
            AddData(response, "LOGIN_COUNTER", attendId);
            AddData(response, "ENERGY_TAKE_COUNT", userDaily.EnergyTakeCount);
            AddData(response, "ENERGY_SEND_COUNT", userDaily.EnergySendCount);
            AddData(response, "TASK_DAILY_1", userDaily.TaskDaily1);
            AddData(response, "TASK_DAILY_2", userDaily.TaskDaily2);
            AddData(response, "TASK_DAILY_3", userDaily.TaskDaily3);
            callback(response);
        }

        /// <summary>
        /// Starts a run of EPISODE_ID. Energy goes through HandleEnergy with -1, or with 0 while
        /// IN_GUIDE is 1, and a false result gives 353. Items listed in USE_ITEM_LIST are consumed.
        /// A new random EPISODE_RKEY is issued and the relive count is cleared; req_episode_relive
        /// and req_play_end need that key back for this run.
        /// </summary>
        public static JsonObject req_play_start(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }

            bool inGuide = GetValueFromReqInfo<int>(reqinfo, "IN_GUIDE") == 1;
            int energyRunTime;
            if (!ModelService.HandleEnergy(user, inGuide ? 0 : -1, out energyRunTime))
            {
                return MakeResponse(353);
            }

            int ep_id = GetValueFromReqInfo<int>(reqinfo, "EPISODE_ID");
            UserEpisode userEp = UserEpisode.FindByUserAndEpisodeId(user.Id.Value, ep_id);
            if (userEp == null)
            {
                return MakeResponse(325);
            }
            int[] useItemList = GetValueFromReqInfo<int[]>(reqinfo, "USE_ITEM_LIST");

            int missionWarpId = GetValueFromReqInfo<int>(reqinfo, "MISSION_WARP_ID");
            int missionTeleportId = GetValueFromReqInfo<int>(reqinfo, "MISSION_TELEPORT_ID");
            int missionWarpSum = -1, missionTeleportSum = -1;

            // Loaded once and changed in place, so the MY_ITEM_LIST built at the end shows the
            // counts after this run's items were used.
            List<UserItem> userItems = BelongToUser<UserItem>.FindAllByUserId(user.Id.Value);
            if (useItemList.Length > 0)
            {
                foreach (int itemId in useItemList)
                {
                    // Only the first row with the code is decremented, never below 0. A code
                    // listed twice is decremented twice, and a code the user does not own is
                    // skipped without an error.
                    var userItemList = userItems.Where(it => it.ItemCode == itemId).ToList();
                    if (userItemList.Count > 0)
                    {
                        UserItem userItem = userItemList[0];
                        userItem.ItemCount = userItem.ItemCount > 0 ? userItem.ItemCount - 1 : 0;
                        userItem.Save();
                    }
                    // Item codes 1 and 2 also advance the warp and teleport missions by 1 each
                    // time they appear in the list; other codes advance no mission.
                    if (itemId == 1)
                    {
                        if (missionWarpId != 0)
                        {
                            UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionWarpId);
                            if (mission != null)
                            {
                                mission.MissionSum += 1;
                                mission.Save();
                                missionWarpSum = mission.MissionSum;
                            }
                        }
                    }
                    else if (itemId == 2)
                    {
                        if (missionTeleportId != 0)
                        {
                            UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionTeleportId);
                            if (mission != null)
                            {
                                mission.MissionSum += 1;
                                mission.Save();
                                missionTeleportSum = mission.MissionSum;
                            }
                        }
                    }
                }
            }

            // Rand.Next returns a non-negative int, stored as the key this run must present later.
            // Starting another run replaces it, so an older run's key stops matching.
            userEp.EpisodeRkey = Rand.Next();
            userEp.ReliveCount = 0;
            userEp.Save();

            user.LastTime = DateTime.Now;
            user.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "EPISODE_RKEY", userEp.EpisodeRkey);
            AddData(response, "RELIVE_COUNT", userEp.ReliveCount);
            AddData(response, "COUNT_ENERGY", user.Energys);
            AddData(response, "ENERGY_RUN_TIME", (long)energyRunTime);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            AddData(response, "MISSION_WARP_SUM", missionWarpSum);
            AddData(response, "MISSION_TELEPORT_SUM", missionTeleportSum);
            JsonArray MY_ITEM_LIST = new JsonArray();
            foreach (UserItem item in userItems)
            {
                JsonObject itemObj = new JsonObject();
                itemObj.Add("ITEM_CODE", item.ItemCode);
                itemObj.Add("ITEM_COUNT", item.ItemCount);
                MY_ITEM_LIST.Add(itemObj);
            }
            AddData(response, "MY_ITEM_LIST", MY_ITEM_LIST);

            return response;
        }

        /// <summary>
        /// Records the result of a run. EPISODE_RKEY must match the key from req_play_start, or the
        /// reply is 372. Score, milestone and run length are kept as best values, and PASS 1
        /// unlocks the next episode. Coins and keys earned in the run are added as sent, and up to
        /// three missions advance by counts taken from the request.
        /// </summary>
        public static JsonObject req_play_end(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int ep_id = GetValueFromReqInfo<int>(reqinfo, "EPISODE_ID");

            UserEpisode userEp = UserEpisode.FindByUserAndEpisodeId(user.Id.Value, ep_id);
            if (userEp == null)
            {
                return MakeResponse(325);
            }
            long ep_rkey = GetValueFromReqInfo<long>(reqinfo, "EPISODE_RKEY");
            if (ep_rkey != userEp.EpisodeRkey)
            {
                return MakeResponse(372);
            }

            int ep_score = GetValueFromReqInfo<int>(reqinfo, "EPISODE_SCORE");
            int ep_milestone = GetValueFromReqInfo<int>(reqinfo, "EPISODE_MILESTONE");
            int ep_rlen = GetValueFromReqInfo<int>(reqinfo, "EPISODE_RUN_LEN");
            // Each field keeps its maximum: a stored score of 500 stays when 300 is sent and
            // becomes 800 when 800 is sent.
            if (userEp.EpisodeScore < ep_score)
            {
                userEp.EpisodeScore = ep_score;
            }
            if (userEp.EpisodeMilestone < ep_milestone)
            {
                userEp.EpisodeMilestone = ep_milestone;
            }
            if (userEp.EpisodeRunLen < ep_rlen)
            {
                userEp.EpisodeRunLen = ep_rlen;
            }
            userEp.Save();


            int passed = GetValueFromReqInfo<int>(reqinfo, "PASS");
            if (passed == 1)
            {
                ConfigCounter config = BaseModel<ConfigCounter>.FindOne();
                int maxEpisodeId = config.EpisodeIdMax;

                // The next episode is added only below EpisodeIdMax and only if the user does not
                // have it yet, so passing the last episode or replaying a passed one adds nothing.
                if (ep_id < maxEpisodeId)
                {
                    if (UserEpisode.FindByUserAndEpisodeId(user.Id.Value, ep_id + 1) == null)
                    {
                        ModelService.AddEpisode(user, ep_id + 1);
                    }
                }
            }


            int coinCount = GetValueFromReqInfo<int>(reqinfo, "COIN_COUNT");
            int keyCount = GetValueFromReqInfo<int>(reqinfo, "COUNT_KEY");
            // Added to the stored totals as sent; the reply reports the new totals.
            user.Coins += coinCount;
            user.Keys += keyCount;
            user.LastTime = DateTime.Now;
            user.Save();

            int missionMonsterSum = -1, missionBossSum = -1, missionDistanceSum = -1;
            int missionMonsterId = GetValueFromReqInfo<int>(reqinfo, "MISSION_MONSTER_ID");
            int missionBossId = GetValueFromReqInfo<int>(reqinfo, "MISSION_BOSS_ID");
            int missionDistanceId = GetValueFromReqInfo<int>(reqinfo, "MISSION_DISTANCE_ID");
            // Each mission id of 0 or absent is skipped, and its sum stays -1 in the reply.
            if (missionMonsterId != 0)
            {
                UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionMonsterId);
                if (mission != null)
                {
                    mission.MissionSum += GetValueFromReqInfo<int>(reqinfo, "EPISODE_MONSTER_COUNT");
                    mission.Save();
                    missionMonsterSum = mission.MissionSum;
                }
            }
            if (missionBossId != 0)
            {
                UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionBossId);
                if (mission != null)
                {
                    mission.MissionSum += GetValueFromReqInfo<int>(reqinfo, "EPISODE_BOSS_COUNT");
                    mission.Save();
                    missionBossSum = mission.MissionSum;
                }
            }
            if (missionDistanceId != 0)
            {
                UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionDistanceId);
                if (mission != null)
                {
                    // The distance mission advances by the same EPISODE_RUN_LEN value used for the
                    // best-run check above.
                    mission.MissionSum += GetValueFromReqInfo<int>(reqinfo, "EPISODE_RUN_LEN");
                    mission.Save();
                    missionDistanceSum = mission.MissionSum;
                }
            }
            JsonObject response = MakeSuccessResponse();
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            // COIN_COUNT here carries the user's coin total after the run, not the amount earned.
            AddData(response, "COIN_COUNT", user.Coins);
            AddData(response, "COUNT_KEY", user.Keys);
            AddData(response, "MISSION_MONSTER_SUM", missionMonsterSum);
            AddData(response, "MISSION_BOSS_SUM", missionBossSum);
            AddData(response, "MISSION_DISTANCE_SUM", missionDistanceSum);
            JsonArray MY_EPISODE_LIST = new JsonArray();
            List<UserEpisode> episodes = BelongToUser<UserEpisode>.FindAllByUserId(user.Id.Value);
            foreach (UserEpisode episode in episodes)
            {
                JsonObject episodeObj = new JsonObject();
                episodeObj.Add("EPISODE_ID", episode.EpisodeId);
                episodeObj.Add("EPISODE_SCORE", episode.EpisodeScore);
                episodeObj.Add("EPISODE_MILESTONE", episode.EpisodeMilestone);
                episodeObj.Add("EPISODE_RUN_LEN", episode.EpisodeRunLen);
                MY_EPISODE_LIST.Add(episodeObj);
            }
            AddData(response, "MY_EPISODE_LIST", MY_EPISODE_LIST);
            return response;
        }


        /// <summary>
        /// Spins the key-priced wheel. It draws one of ten slots by weight, loads that slot's
        /// ConfigRewardRoulette row, and refuses with 351 when keys are below its Cost. It then
        /// applies RewardType1 with RewardVal1 and takes Cost in keys. When MISSION_ID names a
        /// mission that is found, the mission advances by 1 per spin.
        /// </summary>
        public static JsonObject req_turntable(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }

            // Weights for slots 1 to 10. They sum to 100, so slot 1 is drawn 18% of the time and
            // slot 4 2% of the time.
            int[] rate = new int[] { 18, 3, 17, 2, 14, 6, 12, 8, 10, 10 };
            int result = RandomFromRateTable(rate) + 1;
            ConfigRewardRoulette config = ConfigRewardRoulette.FindOneByRewardId(result);
            // The price is that of the drawn slot, so the key check can only happen after the
            // draw.
            if (user.Keys < config.Cost)
            {
                return MakeResponse(351);
            }

            int itemCode = 0, itemCount = 0;

            if (config.RewardType1 == 1)
            {
                user.Coins += config.RewardVal1;
            }
            else if (config.RewardType1 == 2)
            {
                user.Diamonds += config.RewardVal1;
            }
            else if (config.RewardType1 == 3)
            {
                user.Keys += config.RewardVal1;
            }
            else if (config.RewardType1 == 4)
            {
                ModelService.HandleEnergy(user, config.RewardVal1, out int energyRevocerRemainTime);
            }
            else if (config.RewardType1 == 5)
            {
                itemCode = config.RewardVal1;
                itemCount = ModelService.AddItem(user, config.RewardVal1);
            }
            else
            {
                // An unknown reward type returns 600 before keys are taken and without saving the
                // user.
                Debug.LogError("error RewardType1: " + config.RewardType1);
                return MakeResponse(600, "no RewardType1: " + config.RewardType1);
            }

            // Keys are taken after the reward is applied, so a slot that pays 3 keys at a Cost of
            // 1 leaves the user 2 keys ahead.
            user.Keys -= config.Cost;
            user.LastTime = DateTime.Now;
            user.Save();

            int missionId = GetValueFromReqInfo<int>(reqinfo, "MISSION_ID");
            int missionSum = -1;
            if (missionId != 0)
            {
                UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionId);
                if (mission != null)
                {
                    mission.MissionSum += 1;
                    mission.Save();
                    missionSum = mission.MissionSum;
                }
            }

            JsonObject response = MakeSuccessResponse();
            AddData(response, "RESULT", result);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            AddData(response, "MISSION_SUM", missionSum);
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "COUNT_KEY", user.Keys);
            AddData(response, "COUNT_ENERGY", user.Energys);
            AddData(response, "ITEM_CODE", itemCode);
            AddData(response, "ITEM_COUNT", itemCount);
            return response;
        }

        /// <summary>
        /// Returns a zero-based index drawn with probability proportional to its weight. It builds
        /// a cumulative table of fractions, then returns the first entry above a uniform value in
        /// [0, 1).
        /// </summary>
        private static int RandomFromRateTable(int[] rate)
        {
            int total = rate.Sum();
            double[] tmp = new double[rate.Length];
            for (int i = 0; i < rate.Length; i++)
            {
                double a = rate[i] * 1.0 / total;
                // The first entry is its own share, and each middle entry adds its share to the
                // running total. The last entry is set to exactly 1 so rounding in the sums cannot
                // leave a gap below 1. For a one-element table the first branch applies, and the
                // share is 1 anyway.
                if (i == 0)
                {
                    tmp[i] = a;
                }
                else if (i == rate.Length - 1)
                {
                    tmp[i] = 1;
                }
                else
                {
                    tmp[i] = tmp[i - 1] + a;
                }
            }

            // With the turntable weights the table reads 0.18, 0.21, 0.38, 0.40, 0.54, 0.60, 0.72,
            // 0.80, 0.90, 1. A draw of 0.20 stops at index 1, and a draw of 0.95 at index 9. A
            // zero weight before the last slot repeats the previous entry, so that index can never
            // be returned.
            double t = Rand.NextDouble();
            int ret = 0;
            for (; ret < tmp.Length; ret++)
            {
                if (t < tmp[ret])
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Equips a character, a wand, three attack wing slots and a buff wing slot in one request.
        /// The character (323) and the wand (322) must be owned. A wing code of 0 or below leaves
        /// that slot empty and skips its check; a positive code must be an owned wing (324).
        /// Nothing is saved unless every check passes.
        /// </summary>
        public static JsonObject req_select_update(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int CUR_CHAR_CODE = GetValueFromReqInfo<int>(reqinfo, "CUR_CHAR_CODE");
            int CUR_WAND_CODE = GetValueFromReqInfo<int>(reqinfo, "CUR_WAND_CODE");
            int CUR_ATT_WINGS_CODE_1 = GetValueFromReqInfo<int>(reqinfo, "CUR_ATT_WINGS_CODE_1");
            int CUR_ATT_WINGS_CODE_2 = GetValueFromReqInfo<int>(reqinfo, "CUR_ATT_WINGS_CODE_2");
            int CUR_ATT_WINGS_CODE_3 = GetValueFromReqInfo<int>(reqinfo, "CUR_ATT_WINGS_CODE_3");
            int CUR_BUFF_WINGS_CODE = GetValueFromReqInfo<int>(reqinfo, "CUR_BUFF_WINGS_CODE");

            if (UserCharacter.FindOneByUserIdAndCharCode(user.Id.Value, CUR_CHAR_CODE) == null)
            {
                return MakeResponse(323);
            }
            if (UserWand.FindOneByUserIdAndWandCode(user.Id.Value, CUR_WAND_CODE) == null)
            {
                return MakeResponse(322);
            }
            if (CUR_ATT_WINGS_CODE_1 > 0)
            {
                if (UserWing.FindOneByUserIdAndWingCode(user.Id.Value, CUR_ATT_WINGS_CODE_1) == null)
                {
                    return MakeResponse(324);
                }
            }
            if (CUR_ATT_WINGS_CODE_2 > 0)
            {
                if (UserWing.FindOneByUserIdAndWingCode(user.Id.Value, CUR_ATT_WINGS_CODE_2) == null)
                {
                    return MakeResponse(324);
                }
            }
            if (CUR_ATT_WINGS_CODE_3 > 0)
            {
                if (UserWing.FindOneByUserIdAndWingCode(user.Id.Value, CUR_ATT_WINGS_CODE_3) == null)
                {
                    return MakeResponse(324);
                }
            }
            if (CUR_BUFF_WINGS_CODE > 0)
            {
                if (UserWing.FindOneByUserIdAndWingCode(user.Id.Value, CUR_BUFF_WINGS_CODE) == null)
                {
                    return MakeResponse(324);
                }
            }

            user.CharCode = CUR_CHAR_CODE;
            user.WandCode = CUR_WAND_CODE;
            user.AttWings1 = CUR_ATT_WINGS_CODE_1;
            user.AttWings2 = CUR_ATT_WINGS_CODE_2;
            user.AttWings3 = CUR_ATT_WINGS_CODE_3;
            user.BuffWings = CUR_BUFF_WINGS_CODE;
            user.LastTime = DateTime.Now;
            user.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            return response;
        }

        /// <summary>
        /// Consumes one unit of an owned item; 321 when the user has no row or a count of 0 or
        /// less. Items 1 and 2 also advance the mission named by MISSION_ID by 1. Other codes
        /// always report MISSION_SUM -1.
        /// </summary>
        public static JsonObject req_use_item(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int item_code = GetValueFromReqInfo<int>(reqinfo, "ITEM_CODE");
            UserItem userItem = UserItem.FindOneByUserIdAndItemCode(user.Id.Value, item_code);
            if (userItem == null || userItem.ItemCount <= 0)
            {
                return MakeResponse(321);
            }
            userItem.ItemCount -= 1;
            userItem.Save();

            user.LastTime = DateTime.Now;
            user.Save();

            int missionId = GetValueFromReqInfo<int>(reqinfo, "MISSION_ID");
            int missionSum = -1;
            if (item_code == 1 || item_code == 2)
            {
                if (missionId != 0)
                {
                    UserMission mission = UserMission.FindByUserIdAndMissionId(user.Id.Value, missionId);
                    if (mission != null)
                    {
                        mission.MissionSum += 1;
                        mission.Save();
                        missionSum = mission.MissionSum;
                    }
                }
            }

            JsonObject response = MakeSuccessResponse();
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            AddData(response, "MISSION_SUM", missionSum);
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "ITEM_CODE", item_code);
            AddData(response, "ITEM_COUNT", userItem.ItemCount);
            return response;
        }

        /// <summary>
        /// Always answers 310 without reading the request.
        /// </summary>
        public static JsonObject req_user_simple(RequestInfo reqinfo)
        {
            return MakeUserNoExistResponse();
        }

        /// <summary>
        /// Sends the task reward, attendance reward and diamond shop tables when the client's
        /// VERSION is older than ConfigUpdate.ConfigVersion. An equal or newer version returns 201
        /// with no data. A missing VERSION reads as 0, so it always gets the tables.
        /// </summary>
        public static JsonObject req_config_info(RequestInfo reqinfo)
        {
            int version = GetValueFromReqInfo<int>(reqinfo, "VERSION");
            ConfigUpdate config = BaseModel<ConfigUpdate>.FindOne();
            if (version >= config.ConfigVersion)
            {
                return MakeResponse(201);
            }

            JsonObject response = MakeSuccessResponse();
            AddData(response, "VERSION", config.ConfigVersion);

            JsonArray CONFIG_REWARD_TASK = new JsonArray();
            List<ConfigRewardTask> configRewardTasks = BaseModel<ConfigRewardTask>.FindAll();
            foreach (ConfigRewardTask rewardTask in configRewardTasks)
            {
                JsonObject taskObj = new JsonObject();
                taskObj.Add("ID", rewardTask.TaskId);
                taskObj.Add("TASK_COND", rewardTask.TaskCond);
                taskObj.Add("TASK_COND_TYPE", rewardTask.TaskCondType);
                taskObj.Add("REWARD_TYPE_1", rewardTask.RewardType1);
                taskObj.Add("REWARD_VAL_1", rewardTask.RewardVal1);
                taskObj.Add("REWARD_TYPE_2", rewardTask.RewardType2);
                taskObj.Add("REWARD_VAL_2", rewardTask.RewardVal2);
                taskObj.Add("REWARD_TYPE_3", rewardTask.RewardType3);
                taskObj.Add("REWARD_VAL_3", rewardTask.RewardVal3);
                CONFIG_REWARD_TASK.Add(taskObj);
            }
            AddData(response, "CONFIG_REWARD_TASK", CONFIG_REWARD_TASK);

            JsonArray CONFIG_REWARD_ATTEND = new JsonArray();
            List<ConfigRewardAttend> configRewardAttends = BaseModel<ConfigRewardAttend>.FindAll();
            foreach (ConfigRewardAttend rewardAttend in configRewardAttends)
            {
                JsonObject attendObj = new JsonObject();
                attendObj.Add("ID", rewardAttend.AttendId);
                attendObj.Add("REWARD_TYPE_1", rewardAttend.RewardType1);
                attendObj.Add("REWARD_VAL_1", rewardAttend.RewardVal1);
                attendObj.Add("REWARD_TYPE_2", rewardAttend.RewardType2);
                attendObj.Add("REWARD_VAL_2", rewardAttend.RewardVal2);
                attendObj.Add("REWARD_TYPE_3", rewardAttend.RewardType3);
                attendObj.Add("REWARD_VAL_3", rewardAttend.RewardVal3);
                CONFIG_REWARD_ATTEND.Add(attendObj);
            }
            AddData(response, "CONFIG_REWARD_ATTEND", CONFIG_REWARD_ATTEND);

            JsonArray CONFIG_SHOP_DIA = new JsonArray();
            List<ConfigShopDia> configShopDias = BaseModel<ConfigShopDia>.FindAll();
            foreach (ConfigShopDia shopDia in configShopDias)
            {
                JsonObject diaObj = new JsonObject();
                diaObj.Add("ID", shopDia.DiaId);
                diaObj.Add("COST", shopDia.Cost);
                diaObj.Add("COUNT", shopDia.DiaCount);
                diaObj.Add("PRESENTER", shopDia.Presenter);
                diaObj.Add("EXT_TYPE", shopDia.ExtType);
                diaObj.Add("EXT_VAL", shopDia.ExtVal);
                CONFIG_SHOP_DIA.Add(diaObj);
            }
            AddData(response, "CONFIG_SHOP_DIA", CONFIG_SHOP_DIA);

            return response;
        }

        /// <summary>
        /// Brings energy up to date with HandleEnergy(0). When Energys is already at or above
        /// EnergyMax, the reply is 386 and LastTime is not saved. Otherwise LastTime becomes now
        /// and the count is returned.
        /// </summary>
        public static JsonObject req_energy_update(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }

            ConfigCounter counter = BaseModel<ConfigCounter>.FindOne();

            ModelService.HandleEnergy(user, 0, out int energyRunTime);

            if (user.Energys >= counter.EnergyMax)
            {
                return MakeResponse(386);
            }

            DateTime now = DateTime.Now;
            user.LastTime = now;
            user.Save();

            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_ENERGY", user.Energys);
            // Uses the same now that was saved into LastTime, so the client and the stored value
            // agree.
            AddData(response, "LAST_TIME", now.TotalMillisecondsSinceEpoch());
            return response;
        }

        /// <summary>
        /// Grants a purchase chosen by BUY_CODE and answers through callback. Codes 1 and 2 add the
        /// diamonds of a ConfigShopDia row and differ only in the code for a missing row (361 or
        /// 600). Code 3 unlocks an episode, code 4 opens a gift package, and any other code gives
        /// 600. The shared response object collects INFO, then the counters, then, for packages,
        /// the inventory lists.
        /// </summary>
        public static void req_pay_com(RequestInfo reqinfo, Action<JsonObject> callback)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                callback(MakeUserNoExistResponse());
                return;
            }
            JsonObject response = MakeSuccessResponse();

            int buy_code = GetValueFromReqInfo<int>(reqinfo, "BUY_CODE");
            int buy_Id = GetValueFromReqInfo<int>(reqinfo, "BUY_ID");

            if (buy_code == 1)
            {
                ConfigShopDia configShopDia = ConfigShopDia.FindOneByDiaId(buy_Id);
                if (configShopDia == null)
                {
                    callback(MakeResponse(361));
                    return;
                }
                user.Diamonds += configShopDia.DiaCount;
                // makeP36Normalresponse saves the user, which stores the diamond change made just
                // above.
                callback(makeP36Normalresponse(user, response));
            }
            else if (buy_code == 2)
            {
                ConfigShopDia configShopDia = ConfigShopDia.FindOneByDiaId(buy_Id);
                if (configShopDia == null)
                {
                    callback(MakeResponse(600));
                    return;
                }
                user.Diamonds += configShopDia.DiaCount;
                callback(makeP36Normalresponse(user, response));
            }
            else if (buy_code == 3)
            {
                int diaCost = 0;

                ConfigCounter config = BaseModel<ConfigCounter>.FindOne();
                int maxEpisodeId = config.EpisodeIdMax;
                // Clamps the requested episode to EpisodeIdMax: if the maximum were 30, BUY_ID 45
                // would unlock episode 30.
                int epid = buy_Id >= maxEpisodeId ? maxEpisodeId : buy_Id;


                // An episode the user already has is left as is, and the reply still carries the
                // full episode list.
                if (UserEpisode.FindByUserAndEpisodeId(user.Id.Value, epid) == null)
                {
                    user.Diamonds -= diaCost;
                    ModelService.AddEpisode(user, epid);
                }

                JsonArray MY_EPISODE_LIST = new JsonArray();
                List<UserEpisode> episodes = BelongToUser<UserEpisode>.FindAllByUserId(user.Id.Value);
                foreach (UserEpisode episode in episodes)
                {
                    JsonObject episodeObj = new JsonObject();
                    episodeObj.Add("EPISODE_ID", episode.EpisodeId);
                    episodeObj.Add("EPISODE_SCORE", episode.EpisodeScore);
                    episodeObj.Add("EPISODE_MILESTONE", episode.EpisodeMilestone);
                    episodeObj.Add("EPISODE_RUN_LEN", episode.EpisodeRunLen);
                    MY_EPISODE_LIST.Add(episodeObj);
                }
                AddData(response, "MY_EPISODE_LIST", MY_EPISODE_LIST);

                callback(makeP36Normalresponse(user, response));
            }
            else if (buy_code == 4)
            {
                

                 // Package purchases are limited by the ConfigShopPackage row. Max above 0 caps
                 // purchases: Time 0 makes the cap a lifetime total and Time 1 a per-day total.
                 // Max of 0 or below means no cap and is accepted only with Time 0. Any other
                 // combination returns 600.
                 ConfigShopPackage package = ConfigShopPackage.FindByPackageId(buy_Id);
                if (package == null)
                {
                    /// package no exist
                    callback(MakeResponse(412));
                    return;
                }
                int costDia = 0;

                   UserShopPackage userPackage = BelongToUser<UserShopPackage>.FindOneByUserId(user.Id.Value);
                List<BuyValue> list = null;
                if (userPackage != null)
                {
                    list = BuyValue.ParseString(userPackage.BuyValues);
                }

                // Per-package counters live in BuyValue records serialized into the user's
                // UserShopPackage row. The first capped purchase creates both the row and its
                // list.
                if (package.Max > 0)
                {
                    if (userPackage == null)
                    {
                        userPackage = new UserShopPackage();
                        userPackage.UserId = user.Id.Value;
                        list = new List<BuyValue>();
                    }

                    // Finds this package's record, or appends a new one carrying the config's Time
                    // and Max so MY_SHOP_PACKAGE_LIST reports the limits alongside Amount.
                    BuyValue buyValue = list.Where(obj => obj.PackageId == buy_Id).FirstOrDefault();
                    if (buyValue == null)
                    {
                        buyValue = new BuyValue(buy_Id);
                        buyValue.Time = package.Time;
                        buyValue.Max = package.Max;
                        list.Add(buyValue);
                    }

                    if (package.Time == 0)
                    {
                        // Lifetime cap: with Max 2 the first two purchases succeed and every later
                        // one gets 411.
                        if (buyValue.Amount >= package.Max)
                        {
                            callback(MakeResponse(411));
                            return;
                        }
                        buyValue.Amount += 1;
                        buyValue.lastTime = DateTime.Now;
                        // The whole list is written back as one string, so every package's record
                        // is stored together with this one.
                        userPackage.BuyValues = BuyValue.ToString(list);
                        userPackage.Save();

                        user.Diamonds -= costDia;
                        // AddGiftPackage runs before makeP36Normalresponse, so the counters
                        // written there already include the gift. Its returned text becomes INFO
                        // when it is non-empty.
                        makeP36InfoResponse(ModelService.AddGiftPackage(user, package.Content),
                            response);
                        makeP36Normalresponse(user, response);

                        callback(makeP36PackageResponse(user, list, response));
                    }
                    else if (package.Time == 1)
                    {
                        // The daily cap is judged against the server's date. When the device is
                        // offline, or the timestamp is unavailable, the purchase gets 411 and
                        // nothing is saved.
                        if (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            callback(MakeResponse(411));
                            return;
                        }
                        NetworkManager.inst.req_timestamp(json =>
                        {
                            if (json != null)
                            {
                                RespTimestamp resp = RespTimestamp.Deserialize(json);
                                if (resp.IsSuccess() && resp.data != null)
                                {
                                    long milliSeconds = resp.data.TIMESTAMP;
                                    DateTime now = CMUtils.CreateByMillisecondsSinceEpoch(milliSeconds);
                                    DateTime today = new DateTime(now.Year, now.Month, now.Day);
                                    // A record whose lastTime is after today's midnight counts as
                                    // a same-day purchase. With Max 3, the third purchase of a day
                                    // succeeds and the fourth gets 411. A record last bought on an
                                    // earlier day restarts at Amount 1.
                                    if (buyValue.lastTime > today)
                                    {
                                        if (buyValue.Amount >= package.Max)
                                        {
                                            callback(MakeResponse(411));
                                            return;
                                        }
                                        buyValue.Amount += 1;
                                    }
                                    else
                                    {
                                        buyValue.Amount = 1;
                                    }
                                    // Stamped with the server's time here, while the lifetime
                                    // branch above uses DateTime.Now.
                                    buyValue.lastTime = now;
                                    userPackage.BuyValues = BuyValue.ToString(list);
                                    userPackage.Save();
                                    user.Diamonds -= costDia;
                                    makeP36InfoResponse(ModelService.AddGiftPackage(user, package.Content), response);
                                    makeP36Normalresponse(user, response);
                                    callback(makeP36PackageResponse(user, list, response));
                                }
                                else
                                {
                                    callback(MakeResponse(411));
                                    return;
                                }
                            }
                            else
                            {
                                callback(MakeResponse(411));
                                return;
                            }
                        });
                    }
                    else
                    {
                        callback(MakeResponse(600, string.Format("server config error max({0}), time: {1}", package.Max, package.Time)));
                        return;
                    }
                }
                else
                {
                    // Uncapped packages keep no record. list is whatever was already stored, or
                    // null when the user has no row; makeP36PackageResponse turns null into an
                    // empty array.
                    if (package.Time == 0)
                    {
                        user.Diamonds -= costDia;
                        makeP36InfoResponse(ModelService.AddGiftPackage(user, package.Content),
                            response);
                        makeP36Normalresponse(user, response);

                        callback(makeP36PackageResponse(user, list, response));
                    }
                    else
                    {
                        callback(MakeResponse(600, string.Format("server config error max({0}), time: {1}", package.Max, package.Time)));
                        return;
                    }
                }
            } else
            {
                callback(MakeResponse(600, "error buy_code: " + buy_code));
                return;
            }
        }

        /// <summary>
        /// Adds INFO only for non-empty text, so a null or empty result leaves the key out.
        /// </summary>
        private static JsonObject makeP36InfoResponse(string info, JsonObject response)
        {
            if(info != null && info.Length > 0)
            {
                AddData(response, "INFO", info);
            }
            return response;
        }

        /// <summary>
        /// Stamps LastTime, saves the user, and writes the four counters plus LAST_TIME into
        /// response. It can be applied only once per response, because a second call would add the
        /// same keys again.
        /// </summary>
        private static JsonObject makeP36Normalresponse(User user, JsonObject response)
        {
            user.LastTime = DateTime.Now;
            user.Save();

            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "COUNT_COIN", user.Coins);
            AddData(response, "COUNT_KEY", user.Keys);
            AddData(response, "COUNT_ENERGY", user.Energys);
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());

            return response;
        }

        /// <summary>
        /// Appends the character, wand, wing and item lists, read fresh after the package was
        /// granted, and the package purchase records from list. A null list yields an empty
        /// MY_SHOP_PACKAGE_LIST.
        /// </summary>
        private static JsonObject makeP36PackageResponse(User user, List<BuyValue> list, JsonObject response)
        {
            JsonArray MY_CHAR_LIST = new JsonArray();
            List<UserCharacter> userChars = BelongToUser<UserCharacter>.FindAllByUserId(user.Id.Value);
            foreach (UserCharacter userChar2 in userChars)
            {
                JsonObject charObj = new JsonObject();
                charObj.Add("CHAR_CODE", userChar2.CharCode);
                charObj.Add("LEVEL_ATTACK", userChar2.LevelAttack);
                charObj.Add("LEVEL_SKILL", userChar2.LevelSkill);
                charObj.Add("LEVEL_HP", userChar2.LevelHp);
                charObj.Add("LEVEL_MP", userChar2.LevelMp);
                MY_CHAR_LIST.Add(charObj);
            }
            AddData(response, "MY_CHAR_LIST", MY_CHAR_LIST);

            JsonArray MY_WAND_LIST = new JsonArray();
            List<UserWand> wands = BelongToUser<UserWand>.FindAllByUserId(user.Id.Value);
            foreach (UserWand wand in wands)
            {
                JsonObject wandObj = new JsonObject();
                wandObj.Add("WAND_CODE", wand.WandCode);
                wandObj.Add("WAND_LEVEL", wand.WandLevel);
                MY_WAND_LIST.Add(wandObj);
            }
            AddData(response, "MY_WAND_LIST", MY_WAND_LIST);

            JsonArray MY_WINGS_LIST = new JsonArray();
            List<UserWing> wings = BelongToUser<UserWing>.FindAllByUserId(user.Id.Value);
            foreach (UserWing wing in wings)
            {
                JsonObject wingObj = new JsonObject();
                wingObj.Add("WING_CODE", wing.WingCode);
                wingObj.Add("WING_TYPE", wing.WingType);
                wingObj.Add("WING_CLASS", wing.WingClass);
                wingObj.Add("WING_LEVEL", wing.WingLevel);
                MY_WINGS_LIST.Add(wingObj);
            }
            AddData(response, "MY_WINGS_LIST", MY_WINGS_LIST);

            JsonArray MY_ITEM_LIST = new JsonArray();
            List<UserItem> items = BelongToUser<UserItem>.FindAllByUserId(user.Id.Value);
            foreach (UserItem item in items)
            {
                JsonObject itemObj = new JsonObject();
                itemObj.Add("ITEM_CODE", item.ItemCode);
                itemObj.Add("ITEM_COUNT", item.ItemCount);
                MY_ITEM_LIST.Add(itemObj);
            }
            AddData(response, "MY_ITEM_LIST", MY_ITEM_LIST);

            JsonArray MY_SHOP_PACKAGE_LIST = new JsonArray();
            if (list != null)
            {
                foreach (BuyValue buyValue in list)
                {
                    JsonObject packageObj = new JsonObject();
                    packageObj.Add("PACKAGE_ID", buyValue.PackageId);
                    packageObj.Add("TIME", buyValue.Time);
                    packageObj.Add("MAX", buyValue.Max);
                    packageObj.Add("AMOUNT", buyValue.Amount);
                    packageObj.Add("LAST_TIME", buyValue.lastTime.TotalMillisecondsSinceEpoch());
                    MY_SHOP_PACKAGE_LIST.Add(packageObj);
                }
            }
            AddData(response, "MY_SHOP_PACKAGE_LIST", MY_SHOP_PACKAGE_LIST);

            return response;
        }

        /// <summary>
        /// Returns a fixed reward description without reading the request, looking up a user or
        /// changing stored data.
        /// </summary>
        public static JsonObject req_redeem_single(RequestInfo reqinfo)
        {
            JsonObject response = MakeSuccessResponse();
            AddData(response, "COUNT_COIN", 500);
            AddData(response, "COUNT_DIA", 20);
            AddData(response, "COUNT_KEY", 5);
            AddData(response, "COUNT_ENERGY", 10);
            JsonArray CHAR_LIST = new JsonArray();
            JsonObject charObj = new JsonObject();
            charObj.Add("CODE", 1102);
            CHAR_LIST.Add(charObj);
            charObj = new JsonObject();
            charObj.Add("CODE", 1103);
            CHAR_LIST.Add(charObj);
            AddData(response, "CHAR_LIST", CHAR_LIST);

            JsonArray WAND_LIST = new JsonArray();
            JsonObject wandObj = new JsonObject();
            wandObj.Add("CODE", 2);
            WAND_LIST.Add(wandObj);
            AddData(response, "WAND_LIST", WAND_LIST);

            JsonArray WINGS_LIST = new JsonArray();
            JsonObject wingObj = new JsonObject();
            wingObj.Add("CODE", 1302);
            wingObj.Add("CLASS", 1);
            WINGS_LIST.Add(wingObj);
            wingObj = new JsonObject();
            wingObj.Add("CODE", 1202);
            wingObj.Add("CLASS", 1);
            WINGS_LIST.Add(wingObj);
            AddData(response, "WINGS_LIST", WINGS_LIST);

            JsonArray ITEM_LIST = new JsonArray();
            JsonObject itemObj = new JsonObject();
            itemObj.Add("CODE", 2);
            itemObj.Add("COUNT", 1);
            ITEM_LIST.Add(itemObj);
            itemObj = new JsonObject();
            itemObj.Add("CODE", 4);
            itemObj.Add("COUNT", 20);
            ITEM_LIST.Add(itemObj);
            AddData(response, "ITEM_LIST", ITEM_LIST);

            return response;
        }

        /// <summary>
        /// Also a fixed reply that changes nothing stored. The redeem amounts and totals are
        /// constants; only the CHAR_LIST, WAND_LIST and WINGS_LIST entries are read from the
        /// InitCharacter, InitWand and InitWing rows for the listed codes.
        /// </summary>
        public static JsonObject req_redeem_net(RequestInfo reqinfo)
        {
            JsonObject response = MakeSuccessResponse();
            AddData(response, "REDEEM_COUNT_COIN", 100);
            AddData(response, "REDEEM_COUNT_DIA", 10);
            AddData(response, "COUNT_COIN", 11500);
            AddData(response, "COUNT_DIA", 220);
            AddData(response, "LAST_TIME", DateTime.Now.TotalMillisecondsSinceEpoch());
            JsonArray REDEEM_CHAR_LIST = new JsonArray();
            JsonObject charObj = new JsonObject();
            charObj.Add("CHAR_CODE", 1102);
            charObj.Add("COUNT_DIA", 89);
            REDEEM_CHAR_LIST.Add(charObj);
            charObj = new JsonObject();
            charObj.Add("CHAR_CODE", 1103);
            charObj.Add("COUNT_DIA", 0);
            REDEEM_CHAR_LIST.Add(charObj);
            AddData(response, "REDEEM_CHAR_LIST", REDEEM_CHAR_LIST);

            JsonArray REDEEM_WAND_LIST = new JsonArray();
            JsonObject wandObj = new JsonObject();
            wandObj.Add("WAND_CODE", 2);
            wandObj.Add("COUNT_DIA", 49);
            REDEEM_WAND_LIST.Add(wandObj);
            wandObj = new JsonObject();
            wandObj.Add("WAND_CODE", 3);
            wandObj.Add("COUNT_DIA", 0);
            REDEEM_WAND_LIST.Add(wandObj);
            AddData(response, "REDEEM_WAND_LIST", REDEEM_WAND_LIST);

            JsonArray REDEEM_WINGS_LIST = new JsonArray();
            JsonObject wingObj = new JsonObject();
            wingObj.Add("WING_CODE", 1201);
            wingObj.Add("COUNT_DIA", 50);
            REDEEM_WINGS_LIST.Add(wingObj);
            wingObj = new JsonObject();
            wingObj.Add("WING_CODE", 1302);
            wingObj.Add("COUNT_DIA", 50);
            REDEEM_WINGS_LIST.Add(wingObj);
            AddData(response, "REDEEM_WINGS_LIST", REDEEM_WINGS_LIST);

            JsonArray REDEEM_ITEM_LIST = new JsonArray();
            JsonObject itemObj = new JsonObject();
            itemObj.Add("ITEM_CODE", 1);
            itemObj.Add("ITEM_COUNT", 2);
            REDEEM_ITEM_LIST.Add(itemObj);
            itemObj = new JsonObject();
            itemObj.Add("ITEM_CODE", 5);
            itemObj.Add("ITEM_COUNT", 5);
            REDEEM_ITEM_LIST.Add(itemObj);
            AddData(response, "ITEM_LIST", REDEEM_ITEM_LIST);

            JsonArray CHAR_LIST = new JsonArray();
            InitCharacter initChar = InitCharacter.FindOneByCharCode(1102);
            JsonObject obj = new JsonObject();
            obj.Add("CHAR_CODE", initChar.CharCode);
            obj.Add("LEVEL_ATTACK", initChar.LevelAttack);
            obj.Add("LEVEL_SKILL", initChar.LevelSkill);
            obj.Add("LEVEL_HP", initChar.LevelHp);
            obj.Add("LEVEL_MP", initChar.LevelMp);
            CHAR_LIST.Add(obj);
            AddData(response, "CHAR_LIST", CHAR_LIST);

            JsonArray WAND_LIST = new JsonArray();
            InitWand initWand = InitWand.FindOneByWandCode(2);
            JsonObject wandObj_2 = new JsonObject();
            wandObj_2.Add("WAND_CODE", initWand.WandCode);
            wandObj_2.Add("WAND_LEVEL", initWand.WandLevel);
            WAND_LIST.Add(wandObj_2);
            AddData(response, "WAND_LIST", WAND_LIST);

            JsonArray WINGS_LIST = new JsonArray();
            // Each code is looked up separately, and the entries appear in the order of this
            // array.
            int[] wingCodes = new int[] { 1302, 1305 };
            foreach (int wingCode in wingCodes)
            {
                InitWing initWing = InitWing.FindOneByWingCode(wingCode);
                JsonObject wingObj_2 = new JsonObject();
                wingObj_2.Add("WING_CODE", initWing.WingCode);
                wingObj_2.Add("WING_TYPE", initWing.WingType);
                wingObj_2.Add("WING_CLASS", initWing.WingClass);
                wingObj_2.Add("WING_LEVEL", initWing.WingLevel);
                WINGS_LIST.Add(wingObj_2);
            }
            AddData(response, "WINGS_LIST", WINGS_LIST);
            return response;
        }

        /// <summary>
        /// Unlocks attack wing slot 2 or 3 for diamonds; any other SLOT_ID gives 510. The price row
        /// depends on how many slots are already open. ConfigUnlockWingSlot row 0 is used while the
        /// other slot is still locked, and row 1 once it is open, so the second unlock is priced by
        /// row 1 whichever slot opens first. A slot that is already unlocked succeeds without a
        /// charge or a save.
        /// </summary>
        public static JsonObject req_unlock_wing_slot(RequestInfo reqinfo)
        {
            User user = GetUserByReqInfo(reqinfo);
            if (user == null)
            {
                return MakeUserNoExistResponse();
            }
            int slotId = GetValueFromReqInfo<int>(reqinfo, "SLOT_ID");
            if (slotId == 2)
            {
                if (user.AttWing2Lock == 1)
                {
                    ConfigUnlockWingSlot configUnlockWingSlot;
                    if (user.AttWing3Lock == 1)
                    {
                        configUnlockWingSlot = ConfigUnlockWingSlot.FindOneByTimes(0);
                    } else
                    {
                        configUnlockWingSlot = ConfigUnlockWingSlot.FindOneByTimes(1);
                    }
                    // 600 when there is no price row for the chosen index.
                    if(configUnlockWingSlot == null) {
                        Debug.LogError("ConfigUnlockWingSlot shouldn't be null");
                        return MakeResponse(600);
                    }
                    // Diamonds exactly equal to Cost are enough: the check refuses only when Cost
                    // is strictly greater.
                    if (configUnlockWingSlot.Cost > user.Diamonds)
                    {
                        return MakeResponse(350);
                    }
                    user.AttWing2Lock = 0;
                    user.LastTime = DateTime.Now;
                    user.Diamonds -= configUnlockWingSlot.Cost;
                    user.Save();
                }
                // else nothing changed
            }
            else if (slotId == 3)
            {
                if (user.AttWing3Lock == 1)
                {
                    ConfigUnlockWingSlot configUnlockWingSlot;
                    if (user.AttWing2Lock == 1)
                    {
                        configUnlockWingSlot = ConfigUnlockWingSlot.FindOneByTimes(0);
                    }
                    else
                    {
                        configUnlockWingSlot = ConfigUnlockWingSlot.FindOneByTimes(1);
                    }
                    if (configUnlockWingSlot == null)
                    {
                        Debug.LogError("ConfigUnlockWingSlot shouldn't be null");
                        return MakeResponse(600);
                    }
                    if (configUnlockWingSlot.Cost > user.Diamonds)
                    {
                        return MakeResponse(350);
                    }
                    user.AttWing3Lock = 0;
                    user.LastTime = DateTime.Now;
                    user.Diamonds -= configUnlockWingSlot.Cost;
                    user.Save();
                }
                // else nothing changed
            }
            else
            {
                return MakeResponse(510);
            }

            JsonObject response = MakeSuccessResponse();
            AddData(response, "LAST_TIME", user.LastTime.TotalMillisecondsSinceEpoch());
            AddData(response, "COUNT_DIA", user.Diamonds);
            AddData(response, "SLOT_ID", slotId);
            return response;
        }

        /// <summary>
        /// Fixed flags, each 1, sent without reading the request or any stored data.
        /// </summary>
        public static JsonObject req_server_config(RequestInfo reqinfo)
        {
            JsonObject response = MakeSuccessResponse();
            AddData(response, "PACKAGE_UNLIMIT_PLAY", 1);
            AddData(response, "PACKAGE_PAY_CHEAP", 1);
            AddData(response, "PACKAGE_CHEAP_MAN", 1);
            AddData(response, "PACKAGE_TIME_LIMIT", 1);
            return response;
        }

        /// <summary>
        /// Resolves the player from USER_ID, which must be a string in the request. A missing key
        /// gives null, which callers answer with 310. A non-numeric string makes Convert.ToInt32
        /// throw FormatException, and the lookup itself goes through User.FindById.
        /// </summary>
        private static User GetUserByReqInfo(RequestInfo reqinfo)
        {
            string userIdStr = GetValueFromReqInfo<string>(reqinfo, "USER_ID");
            if (userIdStr == null)
            {
                return null;
            }
            int user_id = Convert.ToInt32(userIdStr);

            return User.FindById(user_id);
        }

        /// <summary>
        /// Builds the envelope every reply shares: code and codemsg. The data object is added only
        /// when AddData is first called, so error replies carry no data key.
        /// </summary>
        private static JsonObject MakeResponse(int code, string message = "")
        {
            JsonObject response = new JsonObject();
            response["code"] = code;
            response["codemsg"] = message;
            return response;
        }
        private static JsonObject MakeSuccessResponse()
        {
            return MakeResponse(200, "success");
        }

        /// <summary>
        ///  310 未注册
        /// </summary>
        /// <returns></returns>
        private static JsonObject MakeUserNoExistResponse()
        {
            return MakeResponse(310);
        }

        //success: 200
        //insufficient: 350 ss money
        //insufficient: 351 ss key
        //insufficient: 352 ss coin
        //insufficient: 353 ss energy
        //user not exist: 310
        //config not exist: 360
        //no episode: 325
        private static void AddData(JsonObject response, string key, object value)
        {
            // Creates the data object on first use and adds to it afterwards. The cast assumes
            // data was put there by this method, and JsonObject.Add rejects a key that is already
            // present.
            object data = null;
            if (!response.TryGetValue("data", out data))
            {
                data = new JsonObject();
                response.Add("data", data);
            }
            JsonObject jsonData = (JsonObject)data;
            jsonData.Add(key, value);
        }

        /// <summary>
        /// Reads a request field as T. A null value gives default(T): 0 for numbers and null for
        /// strings and arrays, which is why an absent id such as MISSION_ID means none throughout.
        /// Strings asked for as int, long, double or float go through Convert.ChangeType. Any other
        /// value is cast directly, so it must already be of type T; unboxing a boxed long as int,
        /// for example, throws InvalidCastException.
        /// </summary>
        private static T GetValueFromReqInfo<T>(RequestInfo reqInfo, string key, bool throwEx = false)
        {
            object value = reqInfo.m_requsetMsg[key];
            if(value == null)
            {
                return default(T);
            }
            if (value is string)
            {
                if(typeof(T) == typeof(int) || typeof(T) == typeof(long) || typeof(T) == typeof(double) || typeof(T) == typeof(float))
                {
                    try
                    {
                        // "12" read as int becomes 12; "12.5" read as int fails, is logged, and
                        // gives default(T) unless throwEx is set.
                        return (T)Convert.ChangeType(value, typeof(T));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(string.Format("can't convert {0} to type {1}", value, typeof(T)));
                        Debug.LogException(e);
                        if (throwEx)
                        {
                            throw e;
                        }
                        else
                        {
                            return default(T);
                        }
                    }
                    
                }
            }

            return (T)value;
        }
    }
}
