/*
 * Declares an empty MonoBehaviour component that holds no state or behaviour.
 */
using UnityEngine;

public class CMMapScroll : MonoBehaviour 
{
}
