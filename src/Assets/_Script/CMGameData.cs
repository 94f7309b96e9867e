/*
 * A singleton component that links the game's data lists, caches attachment attribute components,
 * and builds a game mode table on first request. Its static helpers convert between wings codes.
 * The base codes are 1200–1203 and 1300–1306. Combined codes lie in four blocks of 5100–5106,
 * 5200–5206, 5300–5306 and 5400–5406, each tied to one SKW code, and the offset within a block
 * matches a 1300-range code. ConvertToSkws builds a combined code, and the other converters reduce
 * it to its SKW code, its 1300-range code or an index.
 */
using UnityEngine;
using System.Collections.Generic;
using gEnum;

public class CMGameData : MonoBehaviour 
{
    static public CMGameData inst;

    protected CMGameModeInfo[] m_GameModeInfos; // 싱글모드 console 등에도 공용으로 사용.
    public GameObject m_AttachAttrRoot;
    public CMCharAttrList m_CharAttrList;

    protected CMAttachAttrWand[] m_AttachAttrWands;
    protected CMAttachAttrWings[] m_AttachAttrWingss;

    public CMDataCharDropItemList m_CharItemDropList;
    public CMDataCharShopItemList m_CharItemShopList;

    public CMDataPlayerCharList m_PlayerCharList;
    public CMDataPlayerWandList m_PlayerWandList;
    public CMDataPlayerWingsList m_PlayerWingsList;
    public CMDataEnermyMonsterList m_EnermyMonsterList;
    public CMDataEnermyBossList m_EnermyBossList;

    private void Awake() 
    {
        // inst is only assigned here, so it is null until this Awake has run.
        inst = this;
        Init();
    }

    public void Init()
    {
        // Passing true includes inactive children. Both arrays are filled once and reused by the
        // GetAttachAttr lookups.
        m_AttachAttrWands                   = m_AttachAttrRoot.GetComponentsInChildren<CMAttachAttrWand>(true);
        m_AttachAttrWingss                  = m_AttachAttrRoot.GetComponentsInChildren<CMAttachAttrWings>(true);
    }

    public CMGameModeInfo GetGameModeInfo(gEnum.GAME_MODE gameMode)
    {
        if (m_GameModeInfos == null)
        {
            // Built once on the first call, so mode infos added afterwards are never seen. The
            // table has four slots, so a mode value of 4 or more throws, and modes with no
            // matching component return null.
            m_GameModeInfos = new CMGameModeInfo[4];
            
            // 자기를 포함한 하위에 있는 싱글모드 해당 정보 채움.
            var sinModeInfos = GetComponentsInChildren<CMGameModeInfo>(true);
            foreach (var sinModeInfo in sinModeInfos)
            {
                // If two components share a mode, the one found later wins.
                m_GameModeInfos[ (int) sinModeInfo.m_GameMode] = sinModeInfo;
            }
        }
        return m_GameModeInfos[ (int) gameMode];
    }

    public CMAttachAttrWand[] GetAttachAttrWand(gEnum.WAND_CODE wandCode)
    {
        List<CMAttachAttrWand> valueList = new List<CMAttachAttrWand>();
        // Linear scan that builds a new array on each call; it is empty when nothing matches.
        foreach (var attachAttrWand in m_AttachAttrWands)
        {
            if (attachAttrWand.m_WandCode == wandCode)
            {
                valueList.Add(attachAttrWand);
            }
        }
        return valueList.ToArray();
    }

    public CMAttachAttrWings[] GetAttachAttrWings(gEnum.CHAR_CODE wingsCode)
    {
        List<CMAttachAttrWings> valueList = new List<CMAttachAttrWings>();
        foreach (var attachAttrWings in m_AttachAttrWingss)
        {
            if (attachAttrWings.m_WingsCode == wingsCode)
            {
                valueList.Add(attachAttrWings);
            }
        }
        return valueList.ToArray();
    }

    //kwPlayerWings_wings_atk_4_level 를 4로 변환해주는 부분
    //kwPlayerWings_wings_buf_5_level 를 5로 변환해주는 부분
    public static int ConvertToWingsIndex(gEnum.CHAR_CODE wingsCode)
    {
        // 1200–1203 map to 0–3 and 1300–1306 map to 0–6, so 1302 gives 2.
        if (1199 < (int)wingsCode && (int)wingsCode < 1204) 
        {
            return (int)wingsCode - 1200;
        }
        else if (1299 < (int)wingsCode && (int)wingsCode < 1307) 
        {
            return (int) wingsCode - 1300;
        }
        else if (5099 < (int)wingsCode && (int)wingsCode < 5407)
        {
            // A combined code is first reduced to its SKW code, and the index is that code's value
            // minus 1200.
            return (int)ConvertToWingsCode(wingsCode) - 1200;
        }

        Debug.LogError("코드 에러 " + wingsCode);
        // Returned after logging when no range matches.
        return -1;
    }
   
    public static CHAR_CODE ConvertToSkws(CHAR_CODE wingsCode, CHAR_CODE mergeBuffCode)
    {
        CHAR_CODE ret = CHAR_CODE.NONE;

        switch (wingsCode)
        {
            case gEnum.CHAR_CODE.SKW_YELLOW:
                // The combined code is the block base plus the merge buff entry's index, so index
                // 3 gives 5103. mergeBuffCode must be present in the wings list, or GetDataInfo
                // throws.
                ret = (CHAR_CODE) (5100 + CMGameData.inst.m_PlayerWingsList.GetDataInfo(mergeBuffCode).m_nIndex);
                break;
            case gEnum.CHAR_CODE.SKW_GOLD:
                ret = (CHAR_CODE) (5200 + CMGameData.inst.m_PlayerWingsList.GetDataInfo(mergeBuffCode).m_nIndex);
                break;
            case gEnum.CHAR_CODE.SKW_RED:
                ret = (CHAR_CODE) (5300 + CMGameData.inst.m_PlayerWingsList.GetDataInfo(mergeBuffCode).m_nIndex);
                break;
            case gEnum.CHAR_CODE.SKW_DARK:
                ret = (CHAR_CODE) (5400 + CMGameData.inst.m_PlayerWingsList.GetDataInfo(mergeBuffCode).m_nIndex);
                break;
            default:
                // Any other code logs and yields NONE.
                Debug.LogError("미정의 코드 " + wingsCode);
                break;
        }

        return ret;
    }

    public static CHAR_CODE ConvertToWingsCode(gEnum.CHAR_CODE wingsCode)
    {
        CHAR_CODE ret = CHAR_CODE.NONE;

        if (1199 < (int)wingsCode && (int)wingsCode < 1204) 
        {
            // Base codes pass through unchanged.
            return wingsCode;
        }
        else if (1299 < (int)wingsCode && (int)wingsCode < 1307) 
        {
            return wingsCode;
        }
        else if (5099 < (int)wingsCode && (int)wingsCode < 5107) 
        {
            // Each combined block maps to one SKW code, so 5103 gives SKW_YELLOW and 5203 gives
            // SKW_GOLD.
            return CHAR_CODE.SKW_YELLOW;
        }
        else if (5199 < (int)wingsCode && (int)wingsCode < 5207) 
        {
            return CHAR_CODE.SKW_GOLD;
        }
        else if (5299 < (int)wingsCode && (int)wingsCode < 5307) 
        {
            return CHAR_CODE.SKW_RED;
        }
        else if (5399 < (int)wingsCode && (int)wingsCode < 5407) 
        {
            return CHAR_CODE.SKW_DARK;
        }
        Debug.LogError("코드 에러 " + wingsCode);
        return ret;
    }

    public static int ConvertToMergeBuffIndex(CHAR_CODE sclassWingsCode)
    {
        CHAR_CODE code = ConvertToMergeBuffCode(sclassWingsCode);
        // A combined code reduces to its 1300-range code and then to that code's index, so 5204
        // becomes 1304 and then 4.
        return ConvertToWingsIndex(code);
    }

    public static CHAR_CODE ConvertToMergeBuffCode(CHAR_CODE sclassWingsCode)
    {
        CHAR_CODE ret = CHAR_CODE.NONE;
        // Only 1300–1306 and the combined blocks are accepted; 1200–1203 log an error and return
        // NONE.
        if ((1299 < (int)sclassWingsCode && (int)sclassWingsCode < 1307)) 
        {
            return sclassWingsCode;
        }
        else if ((5099 < (int)sclassWingsCode && (int)sclassWingsCode < 5107))
        {
            // Keeps the offset within the block, so 5103, 5203, 5303 and 5403 all give 1303.
            return (CHAR_CODE) (1300 + ((int)sclassWingsCode - 5100));
        }
        else if ((5199 < (int)sclassWingsCode && (int)sclassWingsCode < 5207))
        {
            return (CHAR_CODE) (1300 + ((int)sclassWingsCode - 5200));
        }
        else if ((5299 < (int)sclassWingsCode && (int)sclassWingsCode < 5307))
        {
            return (CHAR_CODE) (1300 + ((int)sclassWingsCode - 5300));
        }
        else if ((5399 < (int)sclassWingsCode && (int)sclassWingsCode < 5407))
        {
            return (CHAR_CODE) (1300 + ((int)sclassWingsCode - 5400));
        }
        Debug.LogError("코드 에러 " + sclassWingsCode);
        return ret;
    }

    public static bool IsSkwsCode(CHAR_CODE wingsCode)
    {
        // Checks only the outer bounds, so values between the blocks, such as 5150, also count as
        // combined codes.
        return (5099 < (int)wingsCode && (int)wingsCode < 5407);
    }

    public static string GetWingsCodeName(CHAR_CODE wingsCode)
    {
        // Drops the first four characters of the resolved enum name.
        return ConvertToWingsCode(wingsCode).ToString().Substring(4);
    }

    public static string GetSClassBuffCodeName(CHAR_CODE wingsCode)
    {
        return ConvertToMergeBuffCode(wingsCode).ToString().Substring(4);
    }
}
