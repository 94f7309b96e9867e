using UnityEngine;

// ground or roof of a stage, met by the physics raycasts of the map system
public class CMMapLandscape : MonoBehaviour
{
}
