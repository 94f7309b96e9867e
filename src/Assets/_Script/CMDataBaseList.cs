using UnityEngine;

// a catalogue of the game's design data, filled in the scene
public class CMDataBaseList : MonoBehaviour
{
}

// one record of a catalogue
[System.Serializable]
public class CMDataInfo
{
	public int m_nIndex;
}
