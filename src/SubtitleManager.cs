/*
 * Shows one subtitle at a time through a single static instance. SetSubtitle stores the text and
 * an expiry time, and Update shows the text and its background until that time passes.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

class SubtitleManager : MonoBehaviour {

    public UnityEngine.UI.Text Display;
    public GameObject Background;

    protected static float GoAwayTime;
    protected static string Subtitle;

    public static SubtitleManager Instance;

    public void Awake() {
        Instance = this;
    }

    public void Update() {
        bool isVisible = Time.time < GoAwayTime;
        if(Display.enabled != isVisible) {
            Display.enabled = isVisible;
            Background.SetActive(Display.enabled);
        }
    }

    public static void SetSubtitle(string dialogue, float time = 8f) {
        // Calls made before any instance's Awake, or with no display set, are ignored.
        if(Instance == null || Instance.Display == null) {
            return;
        }

        GoAwayTime = Time.time + time;
        Subtitle = dialogue;
        if(Application.isPlaying) {
            Instance.Display.text = TranslatableText.GetTranslation(Subtitle, false);
        }
    }
}
