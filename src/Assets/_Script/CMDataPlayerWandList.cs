/*
 * Defines a wand data entry whose index comes from its code, plus a list component that indexes
 * entries by wand code at Awake for lookup. Entries added later with AddItemInfo stay out of that
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CMDataPlayerWandInfo : CMDataInfo
{
    public gEnum.WAND_CODE      m_Code;
    public string               m_ReadyIconName;
    public int                  m_nBuyCost = 50;

    public CMDataPlayerWandInfo()
    {
    }

    public void SetCodeInfo(gEnum.WAND_CODE code)
    {
        m_Code = code;
        // The index is zero-based from code value 1, so a code whose value is 1 gets index 0 and
        // value 3 gets index 2.
        m_nIndex = (int)m_Code - 1;
    }
}



[SerializeField]
public class CMDataPlayerWandList : CMDataBaseList {

    public List<CMDataPlayerWandInfo> m_DataInfoList;

    protected Dictionary<gEnum.WAND_CODE, CMDataPlayerWandInfo>    m_DataInfoMap    = new Dictionary<gEnum.WAND_CODE, CMDataPlayerWandInfo>();


    private void Awake()
    {
        // Requires m_DataInfoList to be assigned. A repeated wand code makes Dictionary.Add throw.
        foreach (CMDataPlayerWandInfo itemInfo in m_DataInfoList)
        {
            m_DataInfoMap.Add( itemInfo.m_Code, itemInfo );
        }
    }

    public List<CMDataPlayerWandInfo> GetDataList()
    {
        if (m_DataInfoList == null) m_DataInfoList = new List<CMDataPlayerWandInfo>();
        return m_DataInfoList;
    }

    public CMDataPlayerWandInfo GetDataInfo(gEnum.WAND_CODE wandCode) 
    { 
        // Only codes indexed at Awake are found; any other code throws KeyNotFoundException.
        return m_DataInfoMap[wandCode]; 
    }

    public void AddItemInfo() 
    {
        if (m_DataInfoList == null) m_DataInfoList = new List<CMDataPlayerWandInfo>();

        CMDataPlayerWandInfo newInfo = new CMDataPlayerWandInfo();
        // The new entry has default values and is not added to the lookup map.
        m_DataInfoList.Add( newInfo );
    }
}
