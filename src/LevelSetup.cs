/*
 * Acts as the per-scene controller, reachable through the static Instance. Awake prepares the
 * player, the camera fade and an EventSystem. Start records level progress, takes the first
 * checkpoint snapshot and starts the fade, title card, tip and music. ReachCheckpoint stores
 * CheckpointSaveData for every active ICheckpoint in _checkpointSave. LoadCheckpoint resets
 * IResetable scripts and replays that snapshot by descending priority. GameOver runs DeathBling,
 * which plays a death scene through the main camera and then loads the checkpoint.
 */
using UnityEngine;
using System.Collections;

using DarkTonic.MasterAudio;

using System;
using System.Collections.Generic;
using System.Linq;

class LevelSetup : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last LevelSetup to wake wins.
    /// </summary>
    public static LevelSetup Instance;

    /// <summary>
    /// Keyed by checkpoint object. It is cleared and rebuilt on each ReachCheckpoint, so it holds
    /// only the latest snapshot.
    /// </summary>
    Dictionary<ICheckpoint, CheckpointSaveData> _checkpointSave = new Dictionary<ICheckpoint,CheckpointSaveData>();

    public string Playlist;
    public float FadeIn = 3f;
    /// <summary>
    /// When true, GameOver also reloads the whole scene.
    /// </summary>
    public bool HardResetLevel = false;

    public GameObject FieldOfView;
    public GameObject Player;
    /// <summary>
    /// When set, DeathBling uses this object instead of the resource chosen by the death method.
    /// </summary>
    public GameObject OverrideDeathBling = null;

    public bool UseFade = false;
    public bool UseTitleCard = false;

    public string TitleNumber;
    public string TitleName;
    public string TitleSubtitle;

    /// <summary>
    /// DeathBling sets this, and Start and LoadCheckpoint clear it.
    /// </summary>
    public bool Invincible;
    public bool SkipOnLoad;

    public bool ForceConeManager = false;

    public bool ForceHookBackOnSkipCutscene;

    public bool ShowTipOnStart = false;
    public string TipString;

    /// <summary>
    /// Set in Awake and consumed by the first Repaint in OnGUI.
    /// </summary>
    bool _blackFrame = false;

    public GameObject[] DisableOnLoad;

    public void Awake()
    {
        _blackFrame = true;

        if (Debug.isDebugBuild)
        {
            // this is just here to dissuade pirates
            if (DateTime.UtcNow.Year != 2016)
            {
                Destroy(this.gameObject);
                Application.Quit();
            }
        }
        Player.tag = "DynamicCollisionObject";
        Player.AddComponent<MovingPlatform>();

        // DeathBling sets this static flag to true, and a static value survives scene loads, so
        // each level clears it here.
        CameraRailHook.Disabled = false;

        // Creates the iTween fade overlay that the later CameraFadeFrom and CameraFadeTo calls act
        // on.
        iTween.CameraFadeAdd();

        Instance = this;

        var ev = GameObject.FindObjectsOfType<UnityEngine.EventSystems.EventSystem>();

        // An EventSystem is created from Resources only when none exists, so UI input works
        // without duplicates.
        if (ev.Length == 0)
        {
            GameObject.Instantiate(Resources.Load<GameObject>("EventSystem"));
        }
    }

    /// <summary>
    /// Draws a single full-screen black texture on the first Repaint pass after Awake, then never
    /// again.
    /// </summary>
    public void OnGUI()
    {
        if (!_blackFrame || Event.current.type != EventType.Repaint)
        {
            return;
        }

        _blackFrame = false;

        var c = Color.black;

        // Set the pixel data
        var tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);

        tex.SetPixel(0, 0, c);
        tex.Apply();

        // The 1x1 texture is stretched to cover the whole screen.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex);
    }

    public void Start()
    {
        Invincible = false;
        // The rest of Start still runs, because Application.LoadLevel takes effect after the
        // current frame.
        if (SkipOnLoad)
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }

        // Stores the highest build index reached: a MaxLevel of 2 with level 3 loaded becomes 3.
        // Index 0 is never stored.
        if (Application.loadedLevel > 0 && PlayerPrefs.GetInt("MaxLevel", 0) < Application.loadedLevel)
        {
            PlayerPrefs.SetInt("MaxLevel", Application.loadedLevel);
        }

        // This first snapshot means a death before any later checkpoint restores the scene's
        // starting state.
        ReachCheckpoint();

        if (UseFade && FadeIn > 0)
        {
            iTween.CameraFadeFrom(1, FadeIn);
        }

        if (UseTitleCard)
        {
            TitleCardManager.Instance.Show(TitleNumber, TitleName, TitleSubtitle);
        }

        StartCoroutine(ShowStartTip());

        // A ConeManager child is created only if it is forced or some EnemyFlashlight exists, and
        // only if no ConeManager is present yet.
        if (ForceConeManager || GameObject.FindObjectsOfType<EnemyFlashlight>().Length > 0)
        {
            if (GameObject.FindObjectOfType<ConeManager>() == null)
            {
                new GameObject("Cone Manager") { transform = { parent = this.transform } }.AddComponent<ConeManager>();
            }
        }

        if (!string.IsNullOrEmpty(Playlist))
        {
            StartCoroutine(StartMusic());
        }

        foreach (var go in DisableOnLoad)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// If no MasterAudio instance exists, creates the PlaylistController and MasterAudio prefabs
    /// from Resources. It then enables every DynamicSoundGroupCreator, polls each frame until
    /// MasterAudio.SoundsReady, and changes the playlist only when the name differs.
    /// </summary>
    public IEnumerator StartMusic()
    {
        yield return null;

        if (MasterAudio.SafeInstance == null)
        {
            GameObject masterPrefab = Resources.Load<GameObject>("MasterAudio");
            GameObject masterPlaylist = Resources.Load<GameObject>("PlaylistController");
            GameObject.Instantiate(masterPlaylist);

            GameObject.Instantiate(masterPrefab);
        }

        yield return null;

        DynamicSoundGroupCreator[] groups =
                FindObjectsOfType<DynamicSoundGroupCreator>();

        foreach (DynamicSoundGroupCreator soundGroup in groups)
        {
            soundGroup.enabled = true;
        }

        yield return null;

        while (!MasterAudio.SoundsReady)
        {
            yield return null;
        }

        if (MasterAudio.OnlyPlaylistController.PlaylistName != Playlist)
        {
            MasterAudio.OnlyPlaylistController.ChangePlaylist(Playlist);
        }
    }

    public IEnumerator ShowStartTip()
    {
        // The ShowTipOnStart flag is read after this 3-second delay.
        yield return new WaitForSeconds(3f);
        if (ShowTipOnStart)
        {
            SubtitleManager.SetSubtitle(TipString);
        }
    }

    public enum DeathMethod
    {
        Fall,
        Capture,
        Hit
    }

    public void GameOver(DeathMethod method)
    {
        // The reload is queued, and DeathBling still starts in the current scene.
        if (HardResetLevel)
        {
            Application.LoadLevel(Application.loadedLevelName);
        }

        HintButton.ResetButton();
        StartCoroutine(DeathBling(method));
    }

    /// <summary>
    /// DeathBling saves the camera state and renders only the DeathVisible layer on black. It
    /// spawns the death prefab at the player's pose and copies its Camera child's pose each frame
    /// until 5 seconds after the start. It then restores the camera, loads the checkpoint and fades
    /// back in.
    /// </summary>
    IEnumerator DeathBling(DeathMethod method)
    {
        Invincible = true;

        var cam = Camera.main;

        CameraRailHook.Disabled = true;

        var endTime = Time.time + 5f;
        // Mask, color and clear flags are saved so they can be restored after the scene.
        var mask = cam.cullingMask;
        var c = cam.backgroundColor;
        var flags = cam.clearFlags;
        cam.backgroundColor = new Color32(0, 0, 0, 0);
        cam.clearFlags = CameraClearFlags.Color;
        cam.cullingMask = LayerMask.GetMask("DeathVisible");

        // This default is used if the method matches no case.
        string willa = "Fall Death Willa";

        switch (method)
        {
            case DeathMethod.Fall:
                willa = "Fall Death Willa";
                break;
            case DeathMethod.Capture:
                willa = "Capture Willa";
                break;
            case DeathMethod.Hit:
                willa = "Violence Willa";
                break;
        }
        GameObject original;

        if (OverrideDeathBling != null)
        {
            original = OverrideDeathBling;
        }
        else
        {
            original = Resources.Load<GameObject>(willa);
        }

        GameObject o = Instantiate(original) as GameObject;
        o.transform.position = Player.transform.position;
        o.transform.rotation = Player.transform.rotation;
        o.transform.localScale = Player.transform.localScale;

        var camParent = o.transform.FindChild("Camera");

        iTween.CameraFadeFrom(1, 0.25f);

        yield return new WaitForSeconds(0.3f);

        // A 7.7-second fade that starts about 0.3 seconds in is still running when the 5-second
        // loop ends. The 0.25-second fade at the end finishes it.
        iTween.CameraFadeTo(1f, 7.7f);

        while (Time.time < endTime)
        {
            cam.transform.position = camParent.position;
            cam.transform.rotation = camParent.rotation;
            yield return null;
        }

        Destroy(o);

        iTween.CameraFadeTo(1, 0.25f);
        cam.cullingMask = mask;
        cam.backgroundColor = c;
        cam.clearFlags = flags;
        // The checkpoint loads while the screen is faded, and the view fades back in after 0.25
        // seconds.
        LoadCheckpoint();

        yield return new WaitForSeconds(0.25f);

        iTween.CameraFadeTo(0, 0.1f);
        CameraRailHook.Disabled = false;
        Invincible = false;
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so inactive checkpoint participants are not
    /// saved.
    /// </summary>
    public void ReachCheckpoint()
    {
        _checkpointSave.Clear();
        var objects = GameObject.FindObjectsOfType<MonoBehaviour>();

        foreach (MonoBehaviour script in objects)
        {
            if (script is ICheckpoint)
            {
                ICheckpoint check = (ICheckpoint)script;
                var saveData = check.OnCheckpoint();
                _checkpointSave[check] = saveData;
            }
        }
    }

    /// <summary>
    /// Every active IResetable is reset, not only the saved participants. The snapshot is then
    /// applied, so a priority of 1 restores before EnemyPatroller's 0.
    /// </summary>
    public void LoadCheckpoint()
    {
        Debug.Log("Loading Checkpoint");

        Invincible = false;

        var objects = GameObject.FindObjectsOfType<MonoBehaviour>();

        foreach (var script in objects)
        {
            if (script is IResetable)
            {
                ((IResetable)script).Reset();
            }
        }

        // Entries with equal priority have no defined order among themselves.
        foreach (var kvp in _checkpointSave.OrderByDescending((cp) => (cp.Key.Priority)))
        {
            kvp.Key.LoadCheckpoint(kvp.Value);
        }
    }
}
