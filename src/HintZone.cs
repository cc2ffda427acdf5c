/*
 * Shows a translated hint subtitle once, the first time the player enters this object's collider
 * bounds as they were captured at Start.
 */
using UnityEngine;

class HintZone : MonoBehaviour {

    public Bounds Bounds;
    public bool Complete;
	public string Hint = "Hint: ";

    public float Time = 8f;

    public void Start() {
        Bounds = collider.bounds;
    }

    public void Update() {
        if(Complete) {
            return;
        }
		if(LevelSetup.Instance == null || LevelSetup.Instance.Player == null) {
            return;
        }
        if(Bounds.Contains(LevelSetup.Instance.Player.transform.position)) {
            // Complete is set first, so the hint is shown only once.
            Complete = true;
			SubtitleManager.SetSubtitle(TranslatableText.GetTranslation(Hint, false), Time);
        }
    }
}
