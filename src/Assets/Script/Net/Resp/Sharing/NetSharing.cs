/*
 * Shared record types that the response parsers build their arrays from. Each has a static
 * Deserialize that makes a fresh instance and copies matching keys from one JSON object. Each key
 * is optional: missing int and double fields stay 0 and missing string fields stay null. Absence
 * never throws; only a value that cannot be converted does. FRIEND_Info nests EPISODE_Info through
 * its EPISODE_SCORE array, and QUEST_Info has no Deserialize of its own.
 */
using System;
using SimpleJson;

public class CHAR_Info {
	public int CHAR_CODE;
	public int LEVEL_ATTACK;
	public int LEVEL_SKILL;
	public int LEVEL_HP;
	public int LEVEL_MP;

    /// <summary>
    /// RespRedeemNet calls this for each CHAR_LIST element. The five keys are read independently,
    /// so a record with only CHAR_CODE keeps every LEVEL_* at 0.
    /// </summary>
    public static CHAR_Info Deserialize(JsonObject json)
    {
        CHAR_Info info = new CHAR_Info();

        object jsonVal = null;
        if (json.TryGetValue("CHAR_CODE", out jsonVal))
        {
            info.CHAR_CODE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("LEVEL_ATTACK", out jsonVal))
        {
            info.LEVEL_ATTACK = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("LEVEL_SKILL", out jsonVal))
        {
            info.LEVEL_SKILL = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("LEVEL_HP", out jsonVal))
        {
            info.LEVEL_HP = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("LEVEL_MP", out jsonVal))
        {
            info.LEVEL_MP = Convert.ToInt32(jsonVal);
        }
        return info;
    }
}

public class WAND_Info {
	public int WAND_CODE;
	public int WAND_LEVEL;

    /// <summary>
    /// Reads WAND_CODE and WAND_LEVEL. The JSON keys match the field names exactly, so renaming
    /// either field means renaming the key string too.
    /// </summary>
    public static WAND_Info Deserialize(JsonObject json)
    {
        WAND_Info wand = new WAND_Info();

        object jsonVal = null;
        if (json.TryGetValue("WAND_CODE", out jsonVal))
        {
            wand.WAND_CODE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("WAND_LEVEL", out jsonVal))
        {
            wand.WAND_LEVEL = Convert.ToInt32(jsonVal);
        }
        return wand;
    }
}

public class WINGS_Info {
	public int WING_CODE;
    public int WING_TYPE;
    public int WING_CLASS;
    public int WING_LEVEL;

    /// <summary>
    /// Four independent int keys. A wing that sends only WING_CODE gets WING_TYPE, WING_CLASS and
    /// WING_LEVEL of 0.
    /// </summary>
    public static WINGS_Info Deserialize(JsonObject json)
    {
        WINGS_Info wings = new WINGS_Info();

        object jsonVal = null;
        if (json.TryGetValue("WING_CODE", out jsonVal))
        {
            wings.WING_CODE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("WING_TYPE", out jsonVal))
        {
            wings.WING_TYPE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("WING_CLASS", out jsonVal))
        {
            wings.WING_CLASS = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("WING_LEVEL", out jsonVal))
        {
            wings.WING_LEVEL = Convert.ToInt32(jsonVal);
        }
        return wings;
    }
}

public class ITEM_Info {
    public int ITEM_CODE;
    public int ITEM_COUNT;

    /// <summary>
    /// The keys here are ITEM_CODE and ITEM_COUNT. RespRedeemSingle reads CODE and COUNT into its
    /// own item class, so the two parsers are not interchangeable for the same JSON.
    /// </summary>
    public static ITEM_Info Deserialize(JsonObject json)
    {
        ITEM_Info item = new ITEM_Info();

        object jsonVal = null;
        if (json.TryGetValue("ITEM_CODE", out jsonVal))
        {
            item.ITEM_CODE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("ITEM_COUNT", out jsonVal))
        {
            item.ITEM_COUNT = Convert.ToInt32(jsonVal);
        }
        return item;
    }
}

public class EPISODE_Info {
    public int EPISODE_ID;
    public int EPISODE_SCORE;
    public int EPISODE_MILESTONE;
    public int EPISODE_RUN_LEN;

    /// <summary>
    /// Fills an episode record from four int keys. A value above int.MaxValue, such as a very large
    /// score, throws OverflowException rather than wrapping.
    /// </summary>
    public static EPISODE_Info Deserialize(JsonObject json)
    {
        EPISODE_Info episode = new EPISODE_Info();

        object jsonVal = null;
        if (json.TryGetValue("EPISODE_ID", out jsonVal))
        {
            episode.EPISODE_ID = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("EPISODE_SCORE", out jsonVal))
        {
            episode.EPISODE_SCORE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("EPISODE_MILESTONE", out jsonVal))
        {
            episode.EPISODE_MILESTONE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("EPISODE_RUN_LEN", out jsonVal))
        {
            episode.EPISODE_RUN_LEN = Convert.ToInt32(jsonVal);
        }
        return episode;
    }
}

public class MISSION_Info {
    public int TASK_MISSION_ID;
    public int MISSION_SUM;
    public int MISSION_COND;
    public int MISSION_CLOSE;

    /// <summary>
    /// Four int keys read in turn. A missing MISSION_CLOSE leaves 0, the same as an explicit 0 from
    /// the server.
    /// </summary>
    public static MISSION_Info Deserialize(JsonObject json)
    {
        MISSION_Info mission = new MISSION_Info();

        object jsonVal = null;
        if (json.TryGetValue("TASK_MISSION_ID", out jsonVal))
        {
            mission.TASK_MISSION_ID = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("MISSION_SUM", out jsonVal))
        {
            mission.MISSION_SUM = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("MISSION_COND", out jsonVal))
        {
            mission.MISSION_COND = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("MISSION_CLOSE", out jsonVal))
        {
            mission.MISSION_CLOSE = Convert.ToInt32(jsonVal);
        }
        return mission;
    }
}

public class FRIEND_Info {
    /// <summary>
    /// FRIEND_ID and USER_NICKER are text. Convert.ToString turns a numeric JSON id into its
    /// decimal form, so 12345 becomes "12345".
    /// </summary>
    public string FRIEND_ID;
    public string USER_NICKER;
    public int USER_HEAD_ID;
    public EPISODE_Info[] EPISODE_SCORE;
    public int SEND_FLAG;
    
    /// <summary>
    /// Scalars are read first, then the nested EPISODE_SCORE array. The array stays null if the key
    /// is missing and becomes zero-length if it is empty.
    /// </summary>
    public static FRIEND_Info Deserialize(JsonObject json)
    {
        FRIEND_Info friend = new FRIEND_Info();

        object jsonVal = null;
        if (json.TryGetValue("FRIEND_ID", out jsonVal))
        {
            friend.FRIEND_ID = Convert.ToString(jsonVal);
        }
        if (json.TryGetValue("USER_NICKER", out jsonVal))
        {
            friend.USER_NICKER = Convert.ToString(jsonVal);
        }
        if (json.TryGetValue("USER_HEAD_ID", out jsonVal))
        {
            friend.USER_HEAD_ID = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("SEND_FLAG", out jsonVal))
        {
            friend.SEND_FLAG = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("EPISODE_SCORE", out jsonVal))
        {
            // The cast throws if EPISODE_SCORE holds anything but a JSON array, and each element
            // must itself be an object.
            JsonArray episodeScoreArr = (JsonArray)jsonVal;
            friend.EPISODE_SCORE = new EPISODE_Info[episodeScoreArr.Count];
            for (int i = 0; i < episodeScoreArr.Count; i++)
            {
                JsonObject episodeJson = (JsonObject)episodeScoreArr[i];
                // Episode records keep the JSON order, so index i here matches element i of the
                // reply.
                friend.EPISODE_SCORE[i] = EPISODE_Info.Deserialize(episodeJson);
            }
        }

        return friend;
    }
}

/// <summary>
/// Plain record with no parser in this set; all four ints start at 0 until assigned.
/// </summary>
public class QUEST_Info {
    public int ID;
    public int RUN_LEN;
    public int SCORE;
    public int STARS;
}

public class NEAR_Info {
    public string USER_ID;
    public string USER_NICKER;
    public int USER_HEAD_ID;
    public double GPS_X;
    public double GPS_Y;

    public static NEAR_Info Deserialize(JsonObject json)
    {
        NEAR_Info near = new NEAR_Info();

        object jsonVal = null;
        if (json.TryGetValue("USER_ID", out jsonVal))
        {
            near.USER_ID = Convert.ToString(jsonVal);
        }
        if (json.TryGetValue("USER_NICKER", out jsonVal))
        {
            near.USER_NICKER = Convert.ToString(jsonVal);
        }
        if (json.TryGetValue("USER_HEAD_ID", out jsonVal))
        {
            near.USER_HEAD_ID = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("GPS_X", out jsonVal))
        {
            near.GPS_X = Convert.ToDouble(jsonVal);
        }
        if (json.TryGetValue("GPS_Y", out jsonVal))
        {
            near.GPS_Y = Convert.ToDouble(jsonVal);
        }

        return near;
    }
}

/// <summary>
/// One task condition plus three fixed reward slots, each a type/value pair. A slot whose two keys
/// are both missing reads as type 0, value 0.
/// </summary>
public class REWARD_Info {
    public int ID;

    public int TASK_COND;
    public int TASK_COND_TYPE;
    
    public int REWARD_TYPE_1;
    public int REWARD_VAL_1;

    public int REWARD_TYPE_2;
    public int REWARD_VAL_2;

    public int REWARD_TYPE_3;
    public int REWARD_VAL_3;

    /// <summary>
    /// Nine independent int keys. Slot n is filled from REWARD_TYPE_n and REWARD_VAL_n, and nothing
    /// checks that a value has a matching type.
    /// </summary>
    public static REWARD_Info Deserialize(JsonObject json)
    {
        REWARD_Info reward = new REWARD_Info();

        object jsonVal = null;
        if (json.TryGetValue("ID", out jsonVal))
        {
            reward.ID = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("TASK_COND", out jsonVal))
        {
            reward.TASK_COND = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("TASK_COND_TYPE", out jsonVal))
        {
            reward.TASK_COND_TYPE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("REWARD_TYPE_1", out jsonVal))
        {
            reward.REWARD_TYPE_1 = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("REWARD_VAL_1", out jsonVal))
        {
            reward.REWARD_VAL_1 = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("REWARD_TYPE_2", out jsonVal))
        {
            reward.REWARD_TYPE_2 = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("REWARD_VAL_2", out jsonVal))
        {
            reward.REWARD_VAL_2 = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("REWARD_TYPE_3", out jsonVal))
        {
            reward.REWARD_TYPE_3 = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("REWARD_VAL_3", out jsonVal))
        {
            reward.REWARD_VAL_3 = Convert.ToInt32(jsonVal);
        }
        return reward;
    }
}

public class SHOP_Dia_Info {
	public int ID;
    public int COST;
	public int COUNT;
    public int PRESENTER;
    public int EXT_TYPE;
    public int EXT_VAL;

    /// <summary>
    /// Six int fields, each from the key of the same name and each 0 when absent.
    /// </summary>
    public static SHOP_Dia_Info Deserialize(JsonObject json)
    {
        SHOP_Dia_Info info = new SHOP_Dia_Info();

        object value = null;
        if (json.TryGetValue("ID", out value))
        {
            info.ID = Convert.ToInt32(value);
        }
        if (json.TryGetValue("COST", out value))
        {
            info.COST = Convert.ToInt32(value);
        }
        if (json.TryGetValue("COUNT", out value))
        {
            info.COUNT = Convert.ToInt32(value);
        }
        if (json.TryGetValue("PRESENTER", out value))
        {
            info.PRESENTER = Convert.ToInt32(value);
        }
        if (json.TryGetValue("EXT_TYPE", out value))
        {
            info.EXT_TYPE = Convert.ToInt32(value);
        }
        if (json.TryGetValue("EXT_VAL", out value))
        {
            info.EXT_VAL = Convert.ToInt32(value);
        }

        return info;
    }
}

public class NOTIFY_Info {
	public int NOTIFY_CODE;
    public string NOTIFY_FROM;
    public int NOTIFY_VALUE;
    public string NOTIFY_MSG;

    /// <summary>
    /// NOTIFY_FROM and NOTIFY_MSG are converted with Convert.ToString and stay null if missing.
    /// NOTIFY_CODE and NOTIFY_VALUE are ints.
    /// </summary>
    public static NOTIFY_Info Deserialize(JsonObject json)
    {
        NOTIFY_Info notify = new NOTIFY_Info();

        object jsonVal = null;
        if (json.TryGetValue("NOTIFY_CODE", out jsonVal))
        {
            notify.NOTIFY_CODE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("NOTIFY_FROM", out jsonVal))
        {
            notify.NOTIFY_FROM = Convert.ToString(jsonVal);
        }
        if (json.TryGetValue("NOTIFY_VALUE", out jsonVal))
        {
            notify.NOTIFY_VALUE = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("NOTIFY_MSG", out jsonVal))
        {
            notify.NOTIFY_MSG = Convert.ToString(jsonVal);
        }
        return notify;
    }
}

public class SHOP_PACKAGE_INFO {
    public int PACKAGE_ID;
    public int TIME;
    public int MAX;
    public int AMOUNT;
    public long LAST_TIME;

    /// <summary>
    /// LAST_TIME is read as 64-bit, while TIME, MAX and AMOUNT are ints and throw on values beyond
    /// the int range.
    /// </summary>
    public static SHOP_PACKAGE_INFO Deserialize (JsonObject json)
    {
        SHOP_PACKAGE_INFO package = new SHOP_PACKAGE_INFO();
        
        object value = null;
        if (json.TryGetValue("PACKAGE_ID", out value))
        {
            package.PACKAGE_ID = Convert.ToInt32(value);
        }
        if (json.TryGetValue("TIME", out value))
        {
            package.TIME = Convert.ToInt32(value);
        }
        if (json.TryGetValue("MAX", out value))
        {
            package.MAX = Convert.ToInt32(value);
        }
        if (json.TryGetValue("AMOUNT", out value))
        {
            package.AMOUNT = Convert.ToInt32(value);
        }
        if (json.TryGetValue("LAST_TIME", out value))
        {
            package.LAST_TIME = Convert.ToInt64(value);
        }
        return package;
    }
}

public class PERSON_Simple
{
    public string USER_ID;
    public string USER_NICKER;
    public int USER_HEAD_ID;

    /// <summary>
    /// The read order differs from the field order but has no effect, since each key is looked up
    /// independently and a missing one leaves its default.
    /// </summary>
    public static PERSON_Simple Deserialize(JsonObject json)
    {
        PERSON_Simple person = new PERSON_Simple();

        object jsonVal = null;
        if (json.TryGetValue("USER_HEAD_ID", out jsonVal))
        {
            person.USER_HEAD_ID = Convert.ToInt32(jsonVal);
        }
        if (json.TryGetValue("USER_ID", out jsonVal))
        {
            person.USER_ID = Convert.ToString(jsonVal);
        }
        if (json.TryGetValue("USER_NICKER", out jsonVal))
        {
            person.USER_NICKER = Convert.ToString(jsonVal);
        }
        return person;
    }
}
