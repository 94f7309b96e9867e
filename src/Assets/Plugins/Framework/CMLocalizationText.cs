/*
 * Picks one language's text from an inspector-filled array and writes it into the UILabel on the
 * same GameObject, either whole, as one selected line, or as a block of lines, and optionally
 * formatted with one or two arguments. GetTextLine is the single source of the shown string, and
 * the UpdateText and SetTextLine overloads only change the selected line or language before
 * writing its result into the label.
 */
using UnityEngine;

public class CMLocalizationText : MonoBehaviour 
{
	public enum LANG_TYPE { KOREA = 0, CHINA, }
	public const int m_nShowLanguageCount = 2;

	public int m_nSelectLine = 0;
	public LANG_TYPE m_nLangType = LANG_TYPE.KOREA;
	public bool m_bApplyStart = true;
	public bool m_bSelectLine = true;
    public string[] m_Text = new string[5];

    public int m_nTextBoxHeight = 40;
	/// <summary>
	/// Number of consecutive split lines that make up one selectable entry; entry n covers lines
	/// n*count through n*count+count-1.
	/// </summary>
	public int m_nMultiLineCount = 1;

	void Start () 
	{
		// Text containing a {0} placeholder is not shown raw here; it waits for a formatted
		// UpdateText or SetTextLine call.
		if (m_bApplyStart && !GetTextLine().Contains ("{0}"))
		{
			UILabel cLabel = this.gameObject.GetComponent<UILabel>();
			cLabel.text = GetTextLine();
		}
	}

	public void UpdateText() 
	{
		UILabel cLabel = this.gameObject.GetComponent<UILabel>();
		cLabel.text = GetTextLine();
	}

	public void UpdateText(string arg0)
	{
		UILabel cLabel = this.gameObject.GetComponent<UILabel>();
		cLabel.text = string.Format(GetTextLine(), arg0);
	}
	
	public void UpdateText(string arg0, string arg1)
	{
		UILabel cLabel = this.gameObject.GetComponent<UILabel>();
		cLabel.text = string.Format(GetTextLine(), arg0, arg1);
	}	

    public void ChangeLanguage(LANG_TYPE langType)
    {
        m_nLangType = langType;
        UpdateText();
    }

	public void ClearText()
	{
		UILabel cLabel = this.gameObject.GetComponent<UILabel>();
        cLabel.text = string.Empty;
	}
	
	public void SetTextLine(int nLineIndex)
	{
		m_nSelectLine = nLineIndex;
		UpdateText();
	}

	public void SetTextLine(int nLineIndex, string arg0)
	{
		m_nSelectLine = nLineIndex;
		UpdateText(arg0);
	}

	public void SetTextLine(int nLineIndex, string arg0, string arg1)
	{
		m_nSelectLine = nLineIndex;
		UpdateText(arg0, arg1);
	}

	public string GetTextLine()
	{
		if (m_bSelectLine && m_nSelectLine >= 0)
		{
		    string[] strLines = GetText((int)m_nLangType).Split('\n');
			// Example: 7 lines with m_nMultiLineCount 2 gives 3 entries (7/2), so index 3 returns
			// the error text and the odd last line can never be reached.
			if (m_nSelectLine < strLines.Length / m_nMultiLineCount)
			{
				if (m_nMultiLineCount <= 1)
				{
					return strLines[m_nSelectLine];
				}
				else
				{
					string strText = string.Empty;

					for (int i = 0; i < m_nMultiLineCount; ++i)
					{
						// Empty lines inside an entry are skipped, and "\n" is added only between
						// non-empty lines.
						if (strLines[(m_nSelectLine * m_nMultiLineCount) + i] == string.Empty)
						{
							continue;
						}

						if (strText != string.Empty)
						{
							strText += "\n";
						}

						strText += strLines[(m_nSelectLine * m_nMultiLineCount) + i];
					}

					return strText;
				}
			}
			else
			{
				return string.Format("Error : Over Line (select={0}, max={1})", m_nSelectLine, strLines.Length);
			}
		}
		else
		{
			// With line selection off or a negative index, the whole text for the language is
			// returned unsplit.
			return GetText((int)m_nLangType);
		}
	}

	public int GetTextLineCount()
	{
	    string[] strLines = GetText((int)m_nLangType).Split('\n');
        
		return strLines.Length;
	}

	protected string GetText(int nIndex)
	{
		// An unset slot yields an empty string rather than null, so Split and Contains in the
		// callers get a string to work on.
		if (m_Text[nIndex] == null)
		{
			return string.Empty;
		}
		
		return m_Text[nIndex];
	}
}
