/*
 * Panel that scales its content between full size and a shrunken size and shows a restore button
 * only while shrunk. UpdateRotSheetScale starts the tween and stores the target state, and
 * OnEndRotSheetScale reads that state halfway through the animation to decide on the button.
 */
using UnityEngine;

public class CMUiPanelSheetBehaviour : CMUiPanelBehaviour
{
	protected const float m_fMiniSize = 0.15f;

	public UIButton m_ButtonSheetActive;
	public Transform m_ScaleTransform;

	protected bool m_bPopupState = false;

	protected virtual void Update() {}

	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage(nGroupIndex, nArgIndex);
		m_ButtonSheetActive.gameObject.SetActive(false);
	}

	public void UpdateRotSheetScale(float fAniTime, bool bPopup)
	{
		float fScaleSize = bPopup ? 1.0f :  m_fMiniSize;
		iTweenCs.scaleTo(m_ScaleTransform.gameObject, fAniTime, 0f, new Vector3(fScaleSize, fScaleSize, 1f), iTweenCs.EasingType.easeInOutQuad);
		if(bPopup)
		{
			m_ButtonSheetActive.gameObject.SetActive(false);	
		}
		m_bPopupState = bPopup;

		// The state is read when the delayed call fires, so a later call made before then decides
		// what it does.
		Invoke("OnEndRotSheetScale", fAniTime / 2);
	}

	void OnEndRotSheetScale()
	{
		if (!m_bPopupState)
		{
			m_ButtonSheetActive.gameObject.SetActive(true);
		}
	}
}
