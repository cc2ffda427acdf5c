// Stand-in for the uSequencer cutscene package (namespace JaltaVan): the members that the game's
// scripts call. Play runs the timeline of the USEventBase events on the sequencer's children.
using System;
using System.Linq;
using UnityEngine;

namespace JaltaVan
{
    public enum UILayer { Back, Front }

    public class USequencerEventAttribute : Attribute { public USequencerEventAttribute(string eventPath) { } }
    public class USequencerFriendlyNameAttribute : Attribute { public USequencerFriendlyNameAttribute(string friendlyName) { } }
    public class USequencerEventHideDurationAttribute : Attribute { }

    public class USSequencer : MonoBehaviour
    {
        public float Duration = 10;
        public float PlaybackRate = 1;
        public Action<USSequencer> PlaybackFinished;
        float _runningTime;
        USEventBase[] _events = new USEventBase[0];
        bool[] _fired, _ended;

        public bool IsPlaying { get; private set; }

        public void Play()
        {
            _events = GetComponentsInChildren<USEventBase>();
            _fired = new bool[_events.Length];
            _ended = new bool[_events.Length];
            _runningTime = 0;
            IsPlaying = true;
        }

        public void Update()
        {
            if (!IsPlaying) return;
            _runningTime = Mathf.Clamp(_runningTime + Time.deltaTime * PlaybackRate, 0, Duration);
            for (int i = 0; i < _events.Length; i++)
            {
                var e = _events[i];
                if (!_fired[i] && _runningTime >= e.FireTime) { _fired[i] = true; e.FireEvent(); }
                if (!_fired[i] || _ended[i]) continue;
                if (_runningTime < e.FireTime + e.Duration) e.ProcessEvent(_runningTime - e.FireTime);
                else { _ended[i] = true; e.EndEvent(); }
            }
            if (_runningTime < Duration) return;
            IsPlaying = false;
            for (int i = 0; i < _events.Length; i++)
                if (_fired[i] && !_ended[i]) _events[i].EndEvent();
            if (PlaybackFinished != null) PlaybackFinished(this);
        }
    }

    public abstract class USEventBase : MonoBehaviour
    {
        public float FireTime;
        public float Duration;
        public GameObject AffectedObject;

        public USSequencer Sequence
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<USSequencer>() != null) return t.GetComponent<USSequencer>();
                return null;
            }
        }

        public abstract void FireEvent();
        public abstract void ProcessEvent(float runningTime);
        public virtual void EndEvent() { }
        public virtual void StopEvent() { }
        public virtual void UndoEvent() { }
    }
}

namespace JaltaVan.Shared
{
    public interface IOpen { void OpenFolderToDisplayFile(string filePath); }
    public interface IIOHelper { bool FileExists(string file); }
    public interface IUnityEditorHelper
    {
        void AddUpdateListener(Action listener);
        void RemoveUpdateListener(Action listener);
        bool IsPrefab(GameObject testObject);
    }
}
