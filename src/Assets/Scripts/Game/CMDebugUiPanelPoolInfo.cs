/*
 * Shows one pool's usage as a debug row. SetIndex labels and places the row, and SetValue fills
 * its slider and labels from the counts, or hides the row when the pool count is negative.
 */
using UnityEngine;

public class CMDebugUiPanelPoolInfo : MonoBehaviour
{
	public void SetIndex(int nIndex)
	{
		m_uiIndexLabel.text = (nIndex % 10).ToString();
		Vector3 position = transform.position;
		// Rows are spaced 0.25 apart, plus an extra 0.1 after every ten through integer division:
		// index 12 moves 3.0 + 0.1 = 3.1.
		position.x += nIndex * 0.25f + nIndex / 10 * 0.1f;
		transform.position = position;
	}

	public void SetValue(int nLifeCount, int nPoolCount, int nAddedPoolCount)
	{
		if (nPoolCount < 0)
		{
			if (gameObject.activeSelf)
			{
				NgObject.SetActiveRecursively(gameObject, false);
			}
			return;
		}
		// The slider shows the free share: 3 live of 10 gives 0.7.
		m_uiSlider.value = 1f - (float)nLifeCount / nPoolCount;
		m_uiUsedLabel.text = (nPoolCount - nLifeCount).ToString();
		if (0 < nAddedPoolCount)
		{
			m_uiAddedLabel.text = nAddedPoolCount.ToString();
		}
		else
		{
			m_uiAddedLabel.text = string.Empty;
		}
		m_uiPoolLabel.text = nPoolCount.ToString();
	}

	public UISlider m_uiSlider;

	public UILabel m_uiIndexLabel;

	public UILabel m_uiUsedLabel;

	public UILabel m_uiAddedLabel;

	public UILabel m_uiPoolLabel;
}
