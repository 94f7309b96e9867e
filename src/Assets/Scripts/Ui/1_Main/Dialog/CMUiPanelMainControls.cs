using SimpleJson;
using UnityEngine;

public class CMUiPanelMainControls : CMUiPanelBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}

	void Awake()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		// The base page is shown first and the control info is refreshed afterwards.
		base.ShowPopupPage(nGroupIndex, nArgIndex);

		UpdateControlInfo();
	}

	public void UpdateControlInfo()
	{
	}
}
