/*
 * Empty class derived from Behaviour, with no members.
 */
using UnityEngine;

public class CMFsmInfo : Behaviour {
}
