/*
 * Runs the stages of the inn level. Stage one ends through LevelOneComplete (or the T key in the
 * editor), which makes the windows closable and shows their guard flashlights. Update then
 * completes stage two once every window is closed: it swaps the floor extras, re-enables the
 * upstairs fireplaces and plays the upstairs sequence. LevelThreeComplete plays a movie and loads
 * the next scene.
 */
using System.Linq;
using UnityEngine;

internal class InnManager : MonoBehaviour
{
    public GameObject FireplaceUpstairs;
    public GameObject FireplaceDownstairs;
    public Transform TeleportUpstairs;
    public GameObject FloorOneExtras;
    public GameObject FloorTwoExtras;

    protected InnWindow[] Windows;
    public bool LevelOneDone;
    public bool LevelTwoDone;
    public GameObject FloorTwoFloors;

    public JaltaVan.USSequencer SequenceUpstairs;


    public void Start()
    {
        // Windows are gathered once here, and Update's all-closed check reads this array.
        Windows = FindObjectsOfType<InnWindow>();
        foreach (var win in Windows)
        {
            win.Flashlight.gameObject.SetActive(false);
        }
        FloorTwoExtras.SetActive(false);
        var fireplaces = FireplaceUpstairs.GetComponentsInChildren<Fireplace>();
        foreach (var fireplace in fireplaces)
        {
            // Upstairs fireplaces start disabled with their fires out, so their Update cycling
            // does not run until LevelTwoComplete.
            fireplace.enabled = false;
            fireplace.SoftLock();
        }
    }

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.T) && Application.isEditor)
        {
            LevelOneComplete();
        }

        // The R key jumps straight to stage two in the editor without setting LevelTwoDone.
        if (Input.GetKeyUp(KeyCode.R) && Application.isEditor)
        {
            LevelTwoComplete();
        }

        if (LevelOneDone && !LevelTwoDone)
        {
            if (Windows.All(win => !win.Open))
            {
                // The flag is set first, so this branch runs once.
                LevelTwoDone = true;
                LevelTwoComplete();
            }
        }

    }

    public void LevelOneComplete()
    {
        SubtitleManager.SetSubtitle("Hint: Guards are coming - close the windows!", 8);
        LevelOneDone = true;
        foreach (var win in Windows)
        {
            win.CanClose = true;
            win.Flashlight.gameObject.SetActive(true);
        }

        var fireplaces = FireplaceDownstairs.GetComponentsInChildren<Fireplace>();
        foreach (var fireplace in fireplaces)
        {
            fireplace.enabled = false;
        }

        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAndForget("Inn 2.1", LevelSetup.Instance.Player.transform);
        iTween.CameraFadeFrom(1, 1);
        RenderSettings.fog = true;
    }

    public void LevelTwoComplete()
    {
        FloorOneExtras.SetActive(false);
        FloorTwoExtras.SetActive(true);
        FireplaceDownstairs.SetActive(true);

        foreach (var win in Windows)
        {
            win.Flashlight.gameObject.SetActive(false);
        }

        var fireplaces = FireplaceUpstairs.GetComponentsInChildren<Fireplace>();
        foreach (var fireplace in fireplaces)
        {
            fireplace.enabled = true;
            // Fail relights each upstairs fire and, while the master has no frozen frame, clears
            // the master's aligned count.
            fireplace.Fail();
        }

        CameraRailHook.Disabled = true;

        SequenceUpstairs.Play();
    }

    public void LevelThreeComplete()
    {
        Handheld.PlayFullScreenMovie("CityRun_CutScenes_4.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
