/*
 * Base for result screens that can spray firework effects: a subclass arms the shared repeat timer
 * through CreateFirework, and each time it fires Update clones the effect template at a random
 * spot within x ±9 and y ±4, z 0.
 */
using UnityEngine;

public class CMUi4ResultBase : MonoBehaviour {
	public UISpriteAnimation m_FireworkEffect;
	protected NcRepeatTimer		m_RepeatTimer = new NcRepeatTimer();

	protected void CreateFirework(bool bEnable, float fStartTime)
	{
		if (bEnable)
		{
			// Called with false it does nothing, leaving the timer unarmed so Update spawns
			// nothing.
			m_RepeatTimer.SetRelTimer(fStartTime, 0.5f, 70);
		}
	}


	virtual protected void Start ()
	{
	}
	
	virtual protected void Update ()
	{
		if(m_RepeatTimer.UpdateTimer())
		{
			GameObject effectObj = NgObject.CreateGameObject(this, m_FireworkEffect.gameObject);
			UISpriteAnimation effect = effectObj.GetComponent<UISpriteAnimation>();
			float fX = 9;
			float fY = 4;
			effectObj.transform.position = new Vector3 (Random.Range(-fX, fX), Random.Range(-fY, fY) ,0.0f);
			effectObj.SetActive(true);
		}
	}
}
