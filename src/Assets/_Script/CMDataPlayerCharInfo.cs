using UnityEngine;
using gEnum;

// a character of the catalogue (CMDataPlayerCharList)
[System.Serializable]
public class CMDataPlayerCharInfo : CMDataInfo
{
	public CHAR_CODE m_Code;
	public PLAYER_SKILL m_SkillType;
	public string m_ReadyIconNameSkill;
	public float m_fSkillMp = 1.0f;

	public CMDataPlayerCharInfo()
	{
	}

	public string GetCodeName()
	{
		return m_Code.ToString();
	}

	// the skill icon is the character's own, the others are the catalogue's
	public string GetReadyIconName(CHARATTR_CODE attrCode)
	{
		CMDataPlayerCharList list = CMGameData.inst.m_PlayerCharList;
		switch (attrCode)
		{
			case CHARATTR_CODE.LEVEL_ATTACK_DAMAGE: return list.m_ReadyIconNameAttack;
			case CHARATTR_CODE.LEVEL_HP_MAXRATE: return list.m_ReadyIconNameHp;
			case CHARATTR_CODE.LEVEL_MP_MAXRATE: return list.m_ReadyIconNameMp;
		}
		return m_ReadyIconNameSkill;
	}
}
