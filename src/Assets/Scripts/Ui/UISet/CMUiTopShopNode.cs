/*
 * Fills one shop row with a localized bonus text, an item count and a price, and can resize the
 * price's child label.
 */
using UnityEngine;

public class CMUiTopShopNode : MonoBehaviour {

	public CMLocalizationText			m_LocalBonus;
	public UILabel						m_LabelCount;
	public UILabel						m_LabelCost;

	/// <summary>
	/// A type of 1 prefixes the cost with a yen sign and any other value shows the bare number,
	/// e.g. 1200 becomes ￥ 1,200 or 1,200. A null bonus clears the text.
	/// </summary>
	public void SetNode(string sBonus, int nCount, int nCost, int type = 1) {
        if (sBonus == null)
        {
            m_LocalBonus.ClearText();
        }
        else
        {
            m_LocalBonus.UpdateText(sBonus);
        }
		m_LabelCount.text = "x " + nCount.ToString("n0");
		if (type == 1)
		{
			m_LabelCost.text = "￥ " + nCost.ToString("n0");
		}
		else
		{
			m_LabelCost.text = nCost.ToString("n0");
		}

	}

	public void SetBigCostLabel(bool big) {
		// Looks only for a direct child named Label under the cost label; if it is missing, the
		// method logs an error and changes nothing.
		Transform child = m_LabelCost.transform.FindChild("Label");
		if (child == null)
		{
			Debug.LogError("no Label child");
			return;
		}

		UILabel label = child.GetComponent<UILabel>();
		// Big mode uses anchor offsets of 20 and font size 20; normal mode uses offsets of 14 and
		// font size 12.
		label.rightAnchor.absolute = big ? 20 : 14;
		label.topAnchor.absolute = big ? 20 : 14;
		label.fontSize = big ? 20 : 12;
	}
}
