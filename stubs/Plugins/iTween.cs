// Stand-in for the iTween package (tweening): the members that the game's scripts call. Each tween
// is a component on its target that changes it frame by frame, linearly, over the time given.
using System;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static GameObject _fadeObject;
    float _duration, _elapsed;
    Action<float> _apply;

    /// <summary>The full-screen fade: 0 clear, 1 covered. Read by the host.</summary>
    public static float CameraFadeAmount { get; private set; }

    static void Tween(GameObject target, float time, Action<float> apply)
    {
        var tween = target.AddComponent<iTween>();
        tween._duration = time;
        tween._apply = apply;
    }

    public void Update()
    {
        _elapsed += Time.deltaTime;
        float t = _duration <= 0 ? 1 : Mathf.Clamp01(_elapsed / _duration);
        _apply(t);
        if (t >= 1) Destroy(this);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Vector3 from = target.transform.position;
        Tween(target, time, t => target.transform.position = Vector3.Lerp(from, position, t));
    }

    public static void RotateAdd(GameObject target, Vector3 amount, float time)
    {
        Vector3 from = target.transform.eulerAngles;
        Tween(target, time, t => target.transform.eulerAngles = from + amount * t);
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        var source = target.GetComponent<AudioSource>();
        float v = source.volume, p = source.pitch;
        Tween(target, time, t => { source.volume = Mathf.Lerp(v, volume, t); source.pitch = Mathf.Lerp(p, pitch, t); });
    }

    public static GameObject CameraFadeAdd()
    {
        // The fade object here is bare, with no texture, and covers nothing. iTween's own fade
        // object draws a screen-covering texture.
        if (_fadeObject == null)
        {
            _fadeObject = new GameObject("iTween Camera Fade");
            CameraFadeAmount = 0;
        }
        return _fadeObject;
    }

    public static void CameraFadeTo(float amount, float time)
    {
        if (_fadeObject == null) return;
        foreach (var running in _fadeObject.GetComponentsInChildren<iTween>()) Destroy(running);
        float from = CameraFadeAmount;
        Tween(_fadeObject, time, t => CameraFadeAmount = Mathf.Lerp(from, amount, t));
    }

    public static void CameraFadeFrom(float amount, float time)
    {
        if (_fadeObject == null) return;
        CameraFadeAmount = amount;
        CameraFadeTo(0, time);
    }
}
