using UnityEngine;

public class CMDebugUiPanelPoolInfo : MonoBehaviour
{
	public void SetIndex(int nIndex)
	{
		this.m_uiIndexLabel.text = (nIndex % 10).ToString();
		Vector3 position = base.transform.position;
		position.x += (float)nIndex * 0.25f + (float)(nIndex / 10) * 0.1f;
		base.transform.position = position;
	}

	public void SetValue(int nLifeCount, int nPoolCount, int nAddedPoolCount)
	{
		if (nPoolCount < 0)
		{
			if (base.gameObject.activeSelf)
			{
				NgObject.SetActiveRecursively(base.gameObject, false);
			}
			return;
		}
		this.m_uiSlider.value = 1f - (float)nLifeCount / (float)nPoolCount;
		this.m_uiUsedLabel.text = (nPoolCount - nLifeCount).ToString();
		if (0 < nAddedPoolCount)
		{
			this.m_uiAddedLabel.text = nAddedPoolCount.ToString();
		}
		else
		{
			this.m_uiAddedLabel.text = string.Empty;
		}
		this.m_uiPoolLabel.text = nPoolCount.ToString();
	}

	public UISlider m_uiSlider;

	public UILabel m_uiIndexLabel;

	public UILabel m_uiUsedLabel;

	public UILabel m_uiAddedLabel;

	public UILabel m_uiPoolLabel;
}
