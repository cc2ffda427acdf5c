/*
 * Invokes OnEnter when a collider carrying a PlayerNavMeshController enters the trigger, and
 * optionally once at startup after Delay seconds. OnlyOnce blocks trigger entries after the first,
 * but the startup invocation neither checks nor sets Played.
 */
using UnityEngine;
using System.Collections;

internal class GenericZone : MonoBehaviour 
{
    public UnityEngine.Events.UnityEvent OnEnter;

    public bool StartOnStartup;
    public float Delay;
    public bool OnlyOnce;
    public bool Played;

    public void Start()
    {
        StartCoroutine(StartupRoutine());
    }

    public IEnumerator StartupRoutine()
    {
        yield return new WaitForSeconds(Delay);
        if (StartOnStartup)
        {
            Debug.Log("Invoking...");
            OnEnter.Invoke();
        }
    }

    public void OnTriggerEnter(Collider c)
    {
        if (OnlyOnce && Played)
        {
            return;
        }

        if (c.GetComponent<PlayerNavMeshController>() != null)
        {
            Debug.Log("Zone is triggered");
            Played = true;
            OnEnter.Invoke();
        }
    }
}
