/*
 * Empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

internal class CradleTowerButton : MonoBehaviour 
{
}
