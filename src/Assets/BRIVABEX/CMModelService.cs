/*
 * Applies the local server's changes to a player's rows in the SQLite database. It creates a new
 * player with starting energy, character, wand, episode and missions; regenerates and spends
 * energy; and grants items, characters, wands and wings from purchases, gift packages and redeem
 * codes. The public methods share the private Add* helpers, which skip codes the player already
 * owns, and PayDiamonds, which subtracts and saves at once. Rows are written by their own Save
 * calls as each step runs, so a caller that changes User fields directly must save the user
 * itself. Only CreateUser wraps its writes in a transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRIVABEX.Model;
using SimpleJson;
using SQLite4Unity3d;

namespace BRIVABEX
{
    // the local server's changes to a player's rows, shared by the CMLocalAdaptor handlers
    public class CMModelService
    {
        // the energy a new player starts with (what the client regenerates to)
        private const int StartEnergy = 5;
        private const int StartCharCode = CMGameConstant.CharacterCode.CharBlue;
        private const int StartWandCode = CMGameConstant.WandCode.AirStick;
        private const int StartEpisodeId = 1;

        /// <summary>
        /// The connection is used only for CreateUser's transaction; every other read and write
        /// goes through the model classes' own methods.
        /// </summary>
        private readonly SQLiteConnection conn;

        public CMModelService(SQLiteConnection conn)
        {
            this.conn = conn;
        }

        public User CreateUser()
        {
            User user = null;
            // All rows of the new player are written in one transaction, so they are committed
            // together.
            conn.RunInTransaction(() =>
            {
                user = new User();
                user.NickName = "";
                user.Energys = StartEnergy;
                user.CharCode = StartCharCode;
                user.WandCode = StartWandCode;
                user.AttWing2Lock = 1;
                user.AttWing3Lock = 1;
                // Save must come first: the user's Id, read on the next line, is only known once
                // the row is stored, and every child row below needs it.
                user.Save();
                int userId = user.Id.Value;

                new UserDaily(userId).Save();
                // The starting character and wand are copied from their Init rows, as AddCharacter
                // and AddWand do for later ones, but no AcqType is set on them.
                new UserCharacter(userId, InitCharacter.FindOneByCharCode(StartCharCode)).Save();
                new UserWand(userId, InitWand.FindOneByWandCode(StartWandCode)).Save();
                // AddEpisode's duplicate check finds nothing for a new user, so the starting
                // episode is always added here.
                AddEpisode(user, StartEpisodeId);

                // one running mission per class of missions and achievements
                foreach (ConfigTaskLimit taskLimit in ConfigTaskLimit.FindAll().Where(limit => limit.TaskType != 1))
                {
                    // A mission id is the task class plus one, so class 0 starts at mission 1 and
                    // class 2 at mission 3; with no matching ConfigRewardTask the condition is
                    // stored as 0.
                    ConfigRewardTask rewardTask = ConfigRewardTask.FindOneByTaskId(taskLimit.TaskClass + 1);
                    new UserMission(userId, taskLimit.TaskClass + 1, 0, rewardTask == null ? 0 : rewardTask.TaskCond).Save();
                }
            });
            return user;
        }

        // regenerates the energy since the last point, then adds delta; false (nothing changed by delta) when too little is left
        public bool HandleEnergy(User user, int delta, out int energyRunTime)
        {
            // Regeneration counts whole steps of EnergyUpdateTime seconds. Say EnergyMax is 5,
            // EnergyUpdateTime 300, EnergyAddCount 1, with 2 energy and EnergyTime 700 s ago:
            // points is 2, energy becomes 4, and EnergyTime moves forward 600 s, so the 100 s
            // already waited still count toward the next step.
            ConfigCounter config = ConfigCounter.FindOne();
            DateTime now = DateTime.Now;
            if (user.Energys >= config.EnergyMax)
            {
                // While energy is full the clock is held at now, so regeneration only starts
                // counting once energy drops below the maximum.
                user.EnergyTime = now;
            }
            else
            {
                int points = (int)((now - user.EnergyTime).TotalSeconds / config.EnergyUpdateTime);
                if (points > 0)
                {
                    user.Energys = Math.Min(config.EnergyMax, user.Energys + points * config.EnergyAddCount);
                    // Reaching the maximum resets the clock to now; otherwise it advances by whole
                    // steps only, which keeps the leftover part of a step.
                    user.EnergyTime = user.Energys >= config.EnergyMax ? now : user.EnergyTime.AddSeconds(points * config.EnergyUpdateTime);
                }
            }

            // When this check fails, delta is not applied, but the regeneration above is still
            // saved.
            bool enough = user.Energys + delta >= 0;
            if (enough)
            {
                bool wasFull = user.Energys >= config.EnergyMax;
                // A positive delta is not capped, so a grant can take energy above EnergyMax; the
                // full branch above then holds the clock at now.
                user.Energys += delta;
                // Spending from full starts a new step at now, because the clock was not running
                // while energy was full.
                if (wasFull && user.Energys < config.EnergyMax)
                {
                    user.EnergyTime = now;
                }
            }
            // This is the number of seconds until the next point, or 0 when full. In the example,
            // after spending 1 the result is 300 - 100 = 200.
            energyRunTime = user.Energys >= config.EnergyMax ? 0
                : Math.Max(0, config.EnergyUpdateTime - (int)(now - user.EnergyTime).TotalSeconds);
            user.Save();
            return enough;
        }

        public int AddItem(User user, int itemCode, int count = 1)
        {
            // Each user has one row per item code. A missing row is created, otherwise count is
            // added to the existing one, and the new total is returned. A negative count lowers
            // the total with no floor.
            UserItem item = UserItem.FindOneByUserIdAndItemCode(user.Id.Value, itemCode);
            if (item == null)
            {
                item = new UserItem(user.Id.Value);
                item.ItemCode = itemCode;
            }
            item.ItemCount += count;
            item.LastTime = DateTime.Now;
            item.Save();
            return item.ItemCount;
        }

        // the next mission of the same class; its sum goes on
        public void NextMission(UserMission userMission)
        {
            userMission.TaskMissionId += 1;
            ConfigRewardTask rewardTask = ConfigRewardTask.FindOneByTaskId(userMission.TaskMissionId);
            // Past the last configured mission no ConfigRewardTask is found, and the condition
            // becomes 0.
            userMission.MissionCond = rewardTask == null ? 0 : rewardTask.TaskCond;
            userMission.LastTime = DateTime.Now;
            userMission.Save();
        }

        public void AddUserCharacter(User user, ConfigShopChar configShopChar)
        {
            // PayDiamonds subtracts the cost with no floor and saves the user before the character
            // row is added, so the caller must check the balance first.
            PayDiamonds(user, configShopChar.Cost);
            AddCharacter(user, configShopChar.CharCode, CMGameConstant.AcqType.AcqTypeBuy);
        }

        public void AddUserWand(User user, ConfigShopWand configShopWand)
        {
            PayDiamonds(user, configShopWand.Cost);
            AddWand(user, configShopWand.WandCode, CMGameConstant.AcqType.AcqTypeBuy);
        }

        public void AddUserWing(User user, ConfigShopWing configShopWing)
        {
            // Wings are charged at C_Cost; passing class 0 keeps the class from InitWing.
            PayDiamonds(user, configShopWing.C_Cost);
            AddWing(user, configShopWing.WingCode, 0, CMGameConstant.AcqType.AcqTypeBuy);
        }

        // the S-class wing mixed from an A-class attack and buff wing, which it takes the place of
        public void AddUserMixWing(User user, ConfigShopSwingsMix configMix, UserWing attackWing, UserWing buffWing)
        {
            PayDiamonds(user, configMix.Cost);
            // Both source wing rows are deleted before the mixed wing is added.
            attackWing.Delete();
            buffWing.Delete();
            AddWing(user, configMix.MixCode, 0, CMGameConstant.AcqType.AcqTypeBuy);
        }

        public void AddEpisode(User user, int episodeId)
        {
            // Adding an episode the player already has does nothing.
            if (UserEpisode.FindByUserAndEpisodeId(user.Id.Value, episodeId) != null)
            {
                return;
            }
            UserEpisode episode = new UserEpisode(user.Id.Value);
            episode.EpisodeId = episodeId;
            episode.Save();
        }

        /// <summary>
        /// This always returns an empty array.
        /// </summary>
        public JsonArray FriendsCreate()
        {
            return new JsonArray();
        }

        // grants the content of a ConfigShopPackage (the caller saves the user) and says what was granted
        public string AddGiftPackage(User user, string contentJson)
        {
            // contentJson is a JSON object whose keys are all optional. COIN, DIAMOND, ENERGY and
            // KEY hold numbers, ITEM holds objects with CODE and COUNT, and CHAR, WAND and WING
            // hold objects with CODE. A missing key is skipped, and each grant adds one line, in
            // the order of the checks below.
            JsonObject content = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(contentJson);
            List<string> info = new List<string>();
            object value;
            if (content.TryGetValue("COIN", out value))
            {
                // Coins and diamonds change only in memory here; the caller's save writes them, or
                // HandleEnergy's save when an ENERGY grant is present.
                user.Coins += Convert.ToInt32(value);
                info.Add(string.Format("硬币 x{0}", value));
            }
            if (content.TryGetValue("DIAMOND", out value))
            {
                user.Diamonds += Convert.ToInt32(value);
                info.Add(string.Format("钻石 x{0}", value));
            }
            if (content.TryGetValue("ITEM", out value))
            {
                foreach (JsonObject item in (JsonArray)value)
                {
                    int code = Convert.ToInt32(item["CODE"]), count = Convert.ToInt32(item["COUNT"]);
                    // Items, characters, wands and wings are saved as their own rows at once,
                    // whatever the caller later does with the user.
                    AddItem(user, code, count);
                    info.Add(string.Format("{0} x{1}", CMGameConstant.ItemCode.ItemNameByCode(code), count));
                }
            }
            if (content.TryGetValue("CHAR", out value))
            {
                foreach (JsonObject record in (JsonArray)value)
                {
                    int code = Convert.ToInt32(record["CODE"]);
                    // A character, wand or wing the player already owns is left as it is, but its
                    // line is still listed.
                    AddCharacter(user, code, CMGameConstant.AcqType.AcqTypeBuy);
                    info.Add(string.Format("人物({0}) x1", CMGameConstant.CharacterCode.CharNameByCode(code)));
                }
            }
            if (content.TryGetValue("WAND", out value))
            {
                foreach (JsonObject record in (JsonArray)value)
                {
                    int code = Convert.ToInt32(record["CODE"]);
                    AddWand(user, code, CMGameConstant.AcqType.AcqTypeBuy);
                    info.Add(string.Format("{0} x1", CMGameConstant.WandCode.WandNameByCode(code)));
                }
            }
            if (content.TryGetValue("WING", out value))
            {
                foreach (JsonObject record in (JsonArray)value)
                {
                    int code = Convert.ToInt32(record["CODE"]);
                    AddWing(user, code, 0, CMGameConstant.AcqType.AcqTypeBuy);
                    info.Add(string.Format("{0} x1", CMGameConstant.WingsCode.WingNameByCode(code)));
                }
            }
            if (content.TryGetValue("ENERGY", out value))
            {
                int energyRunTime;
                // HandleEnergy also saves the user, which writes every change made to it so far.
                HandleEnergy(user, Convert.ToInt32(value), out energyRunTime);
                info.Add(string.Format("体力 x{0}", value));
            }
            if (content.TryGetValue("KEY", out value))
            {
                user.Keys += Convert.ToInt32(value);
                info.Add(string.Format("钥匙 x{0}", value));
            }
            // The collected lines are joined with newlines.
            return string.Join("\n", info.ToArray());
        }

        // stores what a redeem code gives; what the player owns already becomes its price in diamonds
        public RedeemList SaveRedeem(RespRedeemSingle redeem, out CHAR_Info[] userChars, out WAND_Info[] userWands, out WINGS_Info[] userWings, out ITEM_Info[] userItems)
        {
            // The first user row is taken as the player; no user id is passed in.
            User user = User.FindOne();
            RespRedeemSingle._inline_data data = redeem.data;
            RedeemList redeemList = new RedeemList();
            // Negative counts in the response are raised to 0, so the coin, diamond, key and
            // energy amounts never subtract.
            redeemList.CoinCount = Math.Max(0, data.COUNT_COIN);
            redeemList.DiaCount = Math.Max(0, data.COUNT_DIA);
            redeemList.KeyCount = Math.Max(0, data.COUNT_KEY);
            redeemList.EnergyCount = Math.Max(0, data.COUNT_ENERGY);
            user.Coins += redeemList.CoinCount;
            user.Diamonds += redeemList.DiaCount;
            user.Keys += redeemList.KeyCount;
            int energyRunTime;
            // HandleEnergy saves the user here, and the user is saved again after the lists below.
            HandleEnergy(user, redeemList.EnergyCount, out energyRunTime);

            if (data.ITEM_LIST != null)
            {
                // A list missing from the response leaves the matching list of redeemList null.
                redeemList.Items = new List<RedeemList.Item>();
                foreach (RespRedeemSingle.RedeemSingleItemInfo item in data.ITEM_LIST)
                {
                    AddItem(user, item.CODE, item.COUNT);
                    redeemList.Items.Add(new RedeemList.Item { ItemCode = item.CODE, ItemCount = item.COUNT });
                }
            }
            if (data.CHAR_LIST != null)
            {
                redeemList.UserChars = new List<RedeemList.UserChar>();
                foreach (RespRedeemSingle.RedeemSingleCharInfo record in data.CHAR_LIST)
                {
                    RedeemList.UserChar redeemChar = new RedeemList.UserChar { CharCode = record.CODE };
                    // An owned character is paid out as its shop price in diamonds instead, or 0
                    // with no shop row. A new one is added with AcqTypeRedeem and its
                    // ValueDiamonds stays 0. The same code twice in one list is added the first
                    // time and paid out the second. For example, an owned character with Cost 300
                    // adds 300 diamonds and reports ValueDiamonds 300.
                    if (UserCharacter.FindOneByUserIdAndCharCode(user.Id.Value, record.CODE) != null)
                    {
                        ConfigShopChar config = ConfigShopChar.FindOneByCharCode(record.CODE);
                        redeemChar.ValueDiamonds = config == null ? 0 : config.Cost;
                    }
                    else
                    {
                        AddCharacter(user, record.CODE, CMGameConstant.AcqType.AcqTypeRedeem);
                    }
                    user.Diamonds += redeemChar.ValueDiamonds;
                    redeemList.UserChars.Add(redeemChar);
                }
            }
            if (data.WAND_LIST != null)
            {
                redeemList.UserWands = new List<RedeemList.UserWand>();
                foreach (RespRedeemSingle.RedeemSingleWandInfo record in data.WAND_LIST)
                {
                    RedeemList.UserWand redeemWand = new RedeemList.UserWand { WandCode = record.CODE };
                    if (UserWand.FindOneByUserIdAndWandCode(user.Id.Value, record.CODE) != null)
                    {
                        ConfigShopWand config = ConfigShopWand.FindOneByWandCode(record.CODE);
                        redeemWand.ValueDiamonds = config == null ? 0 : config.Cost;
                    }
                    else
                    {
                        AddWand(user, record.CODE, CMGameConstant.AcqType.AcqTypeRedeem);
                    }
                    user.Diamonds += redeemWand.ValueDiamonds;
                    redeemList.UserWands.Add(redeemWand);
                }
            }
            if (data.WINGS_LIST != null)
            {
                redeemList.UserWings = new List<RedeemList.UserWing>();
                foreach (RespRedeemSingle.RedeemSingleWingInfo record in data.WINGS_LIST)
                {
                    RedeemList.UserWing redeemWing = new RedeemList.UserWing { WingCode = record.CODE, WingClass = record.CLASS };
                    // Wings follow the same rule, priced by C_Cost; a new wing takes record.CLASS,
                    // or InitWing's class when that is 0.
                    if (UserWing.FindOneByUserIdAndWingCode(user.Id.Value, record.CODE) != null)
                    {
                        ConfigShopWing config = ConfigShopWing.FindOneByWingCode(record.CODE);
                        redeemWing.ValueDiamonds = config == null ? 0 : config.C_Cost;
                    }
                    else
                    {
                        AddWing(user, record.CODE, record.CLASS, CMGameConstant.AcqType.AcqTypeRedeem);
                    }
                    user.Diamonds += redeemWing.ValueDiamonds;
                    redeemList.UserWings.Add(redeemWing);
                }
            }
            user.LastTime = DateTime.Now;
            // This save writes the diamonds paid out for owned records and the new LastTime.
            user.Save();

            int userId = user.Id.Value;
            // The out arrays list the player's whole inventory after the redeem, not only what it
            // added.
            userChars = UserCharacter.FindAllByUserId(userId).Select(c => new CHAR_Info { CHAR_CODE = c.CharCode, LEVEL_ATTACK = c.LevelAttack, LEVEL_SKILL = c.LevelSkill, LEVEL_HP = c.LevelHp, LEVEL_MP = c.LevelMp }).ToArray();
            userWands = UserWand.FindAllByUserId(userId).Select(w => new WAND_Info { WAND_CODE = w.WandCode, WAND_LEVEL = w.WandLevel }).ToArray();
            userWings = UserWing.FindAllByUserId(userId).Select(w => new WINGS_Info { WING_CODE = w.WingCode, WING_TYPE = w.WingType, WING_CLASS = w.WingClass, WING_LEVEL = w.WingLevel }).ToArray();
            userItems = UserItem.FindAllByUserId(userId).Select(i => new ITEM_Info { ITEM_CODE = i.ItemCode, ITEM_COUNT = i.ItemCount }).ToArray();
            return redeemList;
        }

        /// <summary>
        /// The cost is subtracted with no floor, and the user is saved at once, before the caller's
        /// grant runs.
        /// </summary>
        private void PayDiamonds(User user, int cost)
        {
            user.Diamonds -= cost;
            user.LastTime = DateTime.Now;
            user.Save();
        }

        private void AddCharacter(User user, int charCode, int acqType)
        {
            // A code already owned is skipped, so granting it again adds no second row; a new row
            // copies its starting values from the InitCharacter row.
            if (UserCharacter.FindOneByUserIdAndCharCode(user.Id.Value, charCode) != null)
            {
                return;
            }
            UserCharacter userChar = new UserCharacter(user.Id.Value, InitCharacter.FindOneByCharCode(charCode));
            userChar.AcqType = acqType;
            userChar.Save();
        }

        private void AddWand(User user, int wandCode, int acqType)
        {
            if (UserWand.FindOneByUserIdAndWandCode(user.Id.Value, wandCode) != null)
            {
                return;
            }
            UserWand userWand = new UserWand(user.Id.Value, InitWand.FindOneByWandCode(wandCode));
            userWand.AcqType = acqType;
            userWand.Save();
        }

        // wingClass 0 keeps the class of InitWing
        private void AddWing(User user, int wingCode, int wingClass, int acqType)
        {
            if (UserWing.FindOneByUserIdAndWingCode(user.Id.Value, wingCode) != null)
            {
                return;
            }
            UserWing userWing = new UserWing(user.Id.Value, InitWing.FindOneByWingCode(wingCode));
            if (wingClass > 0)
            {
                userWing.WingClass = wingClass;
            }
            userWing.AcqType = acqType;
            userWing.Save();
        }
    }
}
