/*
 * Plays a full-screen video with hidden controls, then loads the scene whose build index is Level.
 */
using UnityEngine;
using System.Collections;

class VideoThenLoadLevel : MonoBehaviour {
    public string Filename1920;
    public int Level;

    public void Start() {
        StartCoroutine(PlayVideo());
    }

    public IEnumerator PlayVideo() {

        Handheld.PlayFullScreenMovie (VideoUtil.GetVideoFilename(Filename1920), Color.black, FullScreenMovieControlMode.Hidden);

        // Waits one frame after the movie call before loading the level.
        yield return null;
        Application.LoadLevel(Level);
    }
}
