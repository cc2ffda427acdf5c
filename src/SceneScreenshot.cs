/*
 * Declares an empty component with no fields or behavior.
 */
using UnityEngine;

class SceneScreenshot : MonoBehaviour {
}
