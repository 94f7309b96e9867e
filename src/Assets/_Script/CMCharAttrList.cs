using System.Collections.Generic;
using UnityEngine;
using gEnum;

// per attribute, the value each level gives (level 1 is the first value)
[System.Serializable]
public class CMCharAttrInfo
{
	public CHARATTR_CODE m_AttrCode;
	public float[] m_fLevelValues = new float[] { 1.0f };

	public int GetMaxLevel()
	{
		return m_fLevelValues.Length;
	}

	public float GetLevelValue(int nLevel)
	{
		return m_fLevelValues[Mathf.Clamp(nLevel, 1, GetMaxLevel()) - 1];
	}
}

public class CMCharAttrList : MonoBehaviour
{
	public List<CMCharAttrInfo> m_AttrInfoList = new List<CMCharAttrInfo>();

	public CMCharAttrInfo GetCharAttrInfo(CHARATTR_CODE attrCode)
	{
		return m_AttrInfoList.Find(info => info.m_AttrCode == attrCode);
	}

	public float GetAttrLevelToValue(CHARATTR_CODE attrCode, int nLevel)
	{
		return GetCharAttrInfo(attrCode).GetLevelValue(nLevel);
	}
}

// levels that a wand adds to an attribute while it is equipped (under CMGameData.m_AttachAttrRoot)
public class CMAttachAttrWand : MonoBehaviour
{
	public WAND_CODE m_WandCode;
	public CHARATTR_CODE m_AttrCode;
	public int m_nAddLevel;
}

// levels that wings add to an attribute while they are equipped
public class CMAttachAttrWings : MonoBehaviour
{
	public CHAR_CODE m_WingsCode;
	public CHARATTR_CODE m_AttrCode;
	public int m_nAddLevel;
}

// the levels the equipped wand and wings add, per attribute
public class CMDataAttrInfos
{
	protected Dictionary<CHARATTR_CODE, int> m_AddLevels = new Dictionary<CHARATTR_CODE, int>();

	public CMDataAttrInfos()
	{
	}

	public void UpdateAttrInfo(CHAR_CODE charCode, WAND_CODE wandCode, CHAR_CODE[] attackWingsCodes, CHAR_CODE buffWingsCode)
	{
		m_AddLevels.Clear();
		if (CMGameData.inst == null) return;
		foreach (CMAttachAttrWand attr in CMGameData.inst.GetAttachAttrWand(wandCode)) AddLevel(attr.m_AttrCode, attr.m_nAddLevel);
		List<CHAR_CODE> wingsCodes = new List<CHAR_CODE>(attackWingsCodes);
		wingsCodes.Add(buffWingsCode);
		foreach (CHAR_CODE wingsCode in wingsCodes)
		{
			if (wingsCode == CHAR_CODE.NONE) continue;
			foreach (CMAttachAttrWings attr in CMGameData.inst.GetAttachAttrWings(wingsCode)) AddLevel(attr.m_AttrCode, attr.m_nAddLevel);
		}
	}

	protected void AddLevel(CHARATTR_CODE attrCode, int nLevel)
	{
		int nOld;
		m_AddLevels.TryGetValue(attrCode, out nOld);
		m_AddLevels[attrCode] = nOld + nLevel;
	}

	public int GetAddLevel(CHARATTR_CODE attrCode)
	{
		int nLevel;
		return m_AddLevels.TryGetValue(attrCode, out nLevel) ? nLevel : 0;
	}
}
