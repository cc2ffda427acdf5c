/*
 * Each click toggles Target on or off and, with FlipRotation, turns the switch 180 degrees; there
 * is no distance check.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class SwitchToggleDoor : MonoBehaviour 
{
    public GameObject Target;

    public bool FlipRotation;

    public void OnMouseDown()
    {
        Target.SetActive(!Target.activeSelf);

        if (FlipRotation)
        {
            transform.eulerAngles += new Vector3(0, 180, 0);
        }
    }
}
