/*
 * Keeps the inspector-serialized list of character data entries and, at Awake, indexes them by
 * character code for GetDataInfo. Entries appended by AddItemInfo go into the list only, so
 * GetDataInfo cannot find them.
 */
using UnityEngine;
using System.Collections.Generic;


[SerializeField]
public class CMDataPlayerCharList : CMDataBaseList {

    public List<CMDataPlayerCharInfo> m_DataInfoList;
    protected Dictionary<gEnum.CHAR_CODE, CMDataPlayerCharInfo>   m_DataInfoMap    = new Dictionary<gEnum.CHAR_CODE, CMDataPlayerCharInfo>();

    public string           m_ReadyIconNameAttack;
    public string           m_ReadyIconNameHp;
    public string           m_ReadyIconNameMp;
    public float            m_fMpUseAccelator = 1.0f;
    public float            m_fMpUseBreak = 1.0f;
    public float            m_fMpUseWings = 1.0f;

    private void Awake()
    {
        // Requires m_DataInfoList to be assigned. Two entries with the same code make
        // Dictionary.Add throw.
        foreach (CMDataPlayerCharInfo charInfo in m_DataInfoList)
        {
            m_DataInfoMap.Add( charInfo.m_Code, charInfo );
        }
    }

    public List<CMDataPlayerCharInfo> GetDataList()
    {
        if (m_DataInfoList == null) m_DataInfoList = new List<CMDataPlayerCharInfo>();
        return m_DataInfoList;
    }

    public CMDataPlayerCharInfo GetDataInfo(gEnum.CHAR_CODE charCode) 
    { 
        // Indexer lookup, so a code absent at Awake throws KeyNotFoundException instead of
        // returning null.
        return m_DataInfoMap[charCode]; 
    }

    public void AddItemInfo() 
    {
        if (m_DataInfoList == null) m_DataInfoList = new List<CMDataPlayerCharInfo>();

        CMDataPlayerCharInfo newInfo = new CMDataPlayerCharInfo();
        m_DataInfoList.Add( newInfo );
    }
}
