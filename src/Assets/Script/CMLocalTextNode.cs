/*
 * Serializable two-slot text holder: index 0 holds kor, index 1 holds cha.
 */
using System;

[Serializable]
public class CMLocalTextNode
{
	public string [] m_Text = new string[2];
	public CMLocalTextNode(string kor, string cha)
	{
		m_Text[0] = kor;
		m_Text[1] = cha;
	}
}
