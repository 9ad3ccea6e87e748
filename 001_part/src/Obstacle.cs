/*
 * Empty component with no fields or methods; it only marks the GameObject it sits on.
 */
using UnityEngine;

[AddComponentMenu("Harbor Forge/Other/Obstacle")]
[System.Serializable]
public class Obstacle : MonoBehaviour {
}
