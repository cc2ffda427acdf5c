/*
 * Reports whether any uSequencer cutscene in the scene is currently playing.
 */
using System.Linq;
using JaltaVan;
using UnityEngine;

class CutsceneIcon : MonoBehaviour
{
    public bool AnySequencersActive()
    {
        return FindObjectsOfType<USSequencer>().Any(s => s.IsPlaying);
    }
}
