using UnityEngine;

// the speeds of the run's screen: the background's and the one the pause puts back
public static class CGLayout
{
	public static float m_fOriBackgroundSpeed = 1.0f;
	public static float m_fBackgroundSpeed = 1.0f;
	public static float m_fTimeScale = 1.0f;
}

// changes the look of a map's meshes
public static class CGUtil
{
	public static void SetMeshAlpha(GameObject target, float fAlpha)
	{
		if (target == null) return;
		// true: inactive children change too.
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
		{
			// Reading renderer.material gives each renderer its own material instance, so other
			// objects using the shared material are not changed.
			Color color = renderer.material.color;
			color.a = fAlpha;
			renderer.material.color = color;
		}
	}

	public static void SetMeshBright(GameObject target, float fBright)
	{
		if (target == null) return;
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
			renderer.material.color = new Color(fBright, fBright, fBright, renderer.material.color.a);
	}
}

// the clouds over a stage
public class CMCloudManager : MonoBehaviour
{
	public static CMCloudManager inst = null;
	public GameObject[] m_Clouds = new GameObject[0];
	protected gEnum.MAPCLOUD_TYPE m_CloudType;

	void Awake()
	{
		inst = this;
	}

	// the clouds of the type show, the others hide
	public void SetCloud(gEnum.MAPCLOUD_TYPE cloudType)
	{
		m_CloudType = cloudType;
		// Cloud type 1 shows m_Clouds[0]; a type of 0 or past the array's end hides every cloud.
		for (int i = 0; i < m_Clouds.Length; i++) m_Clouds[i].SetActive(i == (int)cloudType - 1);
	}
}
