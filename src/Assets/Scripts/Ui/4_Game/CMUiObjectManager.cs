/*
 * Owns the pool of off-screen indicator icons and exposes itself through a static inst set in
 * Awake, so other scripts can reach it from their own Start or Update. Start fills a pool of 30
 * copies of the m_ObjectIcon template and then deactivates the template; CreateIcon takes an
 * object from the pool, and DeleteIcon, called by the icon itself, puts it back.
 */
using UnityEngine;

public class CMUiObjectManager : MonoBehaviour 
{
	protected const int m_nPoolCount = 30;
	
	public static CMUiObjectManager	inst;
	public UnityEngine.GameObject	m_ObjectIcon;
	//------------------------------------------------------------------------------
	protected NcGameObjectPool m_PoolManager	= new NcGameObjectPool();
	//------------------------------------------------------------------------------
	void Awake() 
	{
		CMUiObjectManager.inst = this;
	}
	
	//------------------------------------------------------------------------------
	void Start () 
	{
		m_PoolManager.InitPool( this.gameObject, m_ObjectIcon, m_nPoolCount, false, false, false );
		m_ObjectIcon.SetActive(false);
	}
	
	//------------------------------------------------------------------------------
	public CMUiObjectIcon CreateIcon()
	{
		GameObject	iconObject		= m_PoolManager.NewObject();
		// When the pool yields nothing, null is returned, so callers must check before binding a
		// target.
		if( null == iconObject )
			return null;
		
		CMUiObjectIcon	iconCom		= iconObject.GetComponent<CMUiObjectIcon>();
		return iconCom;
	}
	
	//------------------------------------------------------------------------------
	public void DeleteIcon( CMUiObjectIcon iconObj )
	{
		m_PoolManager.DeleteObject( iconObj.gameObject );
	}
	
}
