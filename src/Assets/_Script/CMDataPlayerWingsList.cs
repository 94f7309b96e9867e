/*
 * Holds per-wings stats, class multipliers and per-level cost tables, plus a list component that
 * indexes entries by character code at Awake. An entry's index comes from
 * CMGameData.ConvertToWingsIndex, and its level-dependent damage reads the LEVEL_WINGZ attribute
 * table. The list's GetDataInfo logs an error when given a combined S-class code (5100–5406) but
 * still performs the lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using gEnum;

[System.Serializable]
public class CMDataPlayerWingsInfo : CMDataInfo
{
    public WINGS_TYPE           m_WingsType;
    public gEnum.CHAR_CODE      m_Code;

    public float                m_fOriginalHp;      // 레벨 1인 날개의 Hp
    public float                m_fLevelHp = 20.0f; // (레벨-1)당 Hp증가량

    public float                m_fAttackImpactDamage = 1.0f; // 충격공격력
    public float                m_fAttackRangeDamage;         // 파괴력
    public int                  m_nTailSortIndex;             // 파괴력에 의해 결정되는 꼬리 sortIndex

    public float                m_fAttackRangeRad;  // 공격력 변경에 의해 변경되는 공격 반경,
    public float                m_fAttackCooltime = 1.0f;
    public float                m_fAttackFireTime = 1.0f; // 버프날개의 경우에는 수퍼화시의 공격시간

    public float                m_fBuffRangeRad;    // 버프 반경, 이펙트 반경

    public float                m_CoolTime_StartTime = 20; // 레벨 1일 때의 쿨타임
    public float                m_CoolTime_LevelTime = 1;

    public float                m_ClassC_Value = 1.0f;
    public float                m_ClassB_Value = 1.0f;
    public float                m_ClassA_Value = 1.0f;

    public int[]                m_nLevelCosts       = new int[15];
    /// <summary>
    /// Fifteen diamond upgrade costs, read at position next level − 1 by GetSuperUpgradeCost.
    /// </summary>
    public int[]                m_nLevelCostsDia    = new int[] {0,59,59,59,59,46,46,46,46,18,18,18,18,18,18};

    public int[]                m_nBuyCosts = new int[5];

    public string GetWingsName()
    {
        // Every type other than ATTACK, NONE included, is named from the buff name table.
        if (m_WingsType == gEnum.WINGS_TYPE.ATTACK)
            return CMLocalManager.inst.GetLocalWingsAttackName(m_nIndex);
        else
            return CMLocalManager.inst.GetLocalWingsBuffName(m_nIndex);
    }

    public void SetCodeInfo(gEnum.CHAR_CODE code)
    {
        m_Code = code;

        // class 정보가 들어간 리소스 특성에 따른 index처리
        if (m_WingsType == gEnum.WINGS_TYPE.NONE)
            Debug.LogError("먼저 type이 저장되어야 함");

        // m_WingsType must be set before this call. The index is taken from the code, so 1302
        // gives 2 and 1203 gives 3, and an unrecognized code gives -1.
        m_nIndex = CMGameData.ConvertToWingsIndex(m_Code);
    }

    public float GetClassValue(gEnum.WINGS_CLASS wingsClass)
    {
        switch (wingsClass)
        {
            case gEnum.WINGS_CLASS.C:   return m_ClassC_Value;
            case gEnum.WINGS_CLASS.B:   return m_ClassB_Value;
            case gEnum.WINGS_CLASS.A:   return m_ClassA_Value;
            // S class shares the A class value.
            case gEnum.WINGS_CLASS.S:   return m_ClassA_Value;
        }

        // Any class not listed returns 0.
        return 0;
    }

    public int GetBuyCost(gEnum.WINGS_CLASS wingsClass)
    {
        // The class enum value indexes the five-element array directly; values outside 0–4 throw
        // IndexOutOfRangeException.
        return m_nBuyCosts[(int)wingsClass];
    }

    public int GetUpgradeCost(int nNextLevel)
    {
        // nNextLevel is one-based. Next level 2 reads m_nLevelCosts[1], and with 15 entries the
        // valid next levels are 1–15.
        return m_nLevelCosts[nNextLevel-1];
    }

    public int GetSuperUpgradeCost(int nNextLevel)
    {
        return m_nLevelCostsDia[nNextLevel - 1];
    }


    public int GetMaxLevel()
    {
        return CMGameData.inst.m_CharAttrList.GetCharAttrInfo(gEnum.CHARATTR_CODE.LEVEL_WINGZ).GetMaxLevel();
    }

    public float GetAttackWingsDamage(int nLevel)
    {
        float fWingsLevel = CMGameData.inst.m_CharAttrList.GetAttrLevelToValue(gEnum.CHARATTR_CODE.LEVEL_WINGZ, nLevel);
        // Damage is the attribute value at this level times the sum of the impact and range
        // damage. An attribute value of 2 with impact 1 and range 0.5 gives 3.
        return fWingsLevel * (m_fAttackImpactDamage + m_fAttackRangeDamage);
    }

    public float GetBuffWingsCoolTime(int nLevel)
    {
        // The cooldown drops linearly per level. With defaults 20 and 1, level 1 gives 20, level 5
        // gives 16 and level 21 gives 0, and there is no lower clamp.
        return m_CoolTime_StartTime - m_CoolTime_LevelTime * (nLevel-1);
    }



}

[SerializeField]
public class CMDataPlayerWingsList : CMDataBaseList {

    public List<CMDataPlayerWingsInfo> m_DataInfoList;

    //가챠 비용
    public int m_nGachaCost = 10;
    protected Dictionary<gEnum.CHAR_CODE, CMDataPlayerWingsInfo> m_DataInfoMap = new Dictionary<gEnum.CHAR_CODE, CMDataPlayerWingsInfo>();

    private void Awake()
    {
        // Overwrites any inspector value, so the gacha cost is 10 after Awake.
        m_nGachaCost = 10;
        foreach (CMDataPlayerWingsInfo itemInfo in m_DataInfoList)
        {            
            // A repeated wings code makes Dictionary.Add throw.
            m_DataInfoMap.Add( itemInfo.m_Code, itemInfo );

        }
    }

    public List<CMDataPlayerWingsInfo> GetDataList()
    {
        if (m_DataInfoList == null) m_DataInfoList = new List<CMDataPlayerWingsInfo>();
        return m_DataInfoList;
    }

    public CMDataPlayerWingsInfo GetDataInfo(gEnum.CHAR_CODE wingsCode) 
    { 
        // Only logs; the lookup still runs and throws KeyNotFoundException when the code is not in
        // the map.
        if (CMGameData.IsSkwsCode(wingsCode)) 
        { 
            Debug.LogError("skw or skh 코드만 와야 합니다. " + wingsCode); 
        }
        return m_DataInfoMap[wingsCode]; 
    }

    public void AddItemInfo() 
    {
        if (m_DataInfoList == null) m_DataInfoList = new List<CMDataPlayerWingsInfo>();

        CMDataPlayerWingsInfo newInfo = new CMDataPlayerWingsInfo();
        m_DataInfoList.Add( newInfo );
    }
}
