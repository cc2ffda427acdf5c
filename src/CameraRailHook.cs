using UnityEngine;

class CameraRailHook : MonoBehaviour
{
    CameraOnRail[] Rails;

    public Transform Target;

    /// <summary>
    /// This is static, so it switches off every hook at once.
    /// </summary>
    public static bool Disabled = false;

    public void Start()
    {
        // Rails are gathered once. Rails created later are seen only after RecalculateRails.
        if (Rails == null)
        {
            Rails = GameObject.FindObjectsOfType<CameraOnRail>();
        }
    }

    public void RecalculateRails()
    {
        Rails = GameObject.FindObjectsOfType<CameraOnRail>();
    }

    // Update is called once per frame
    public void Update()
    {
        if (Disabled) return;

        if (Target == null) 
        {
            return;
        }

        // Starting at 1e9 means a rail reporting float.MaxValue can never win.
        float pBestDistance = 1e9f;

        Vector3 vForward = Vector3.one;
        Vector3 vPos = Vector3.zero;
        

        foreach (CameraOnRail cr in Rails)
        {
            if (Target == null)
            {
                Debug.Log("Unable to find camera rail target");
            }
            float pDist;
            Vector3 pForward, pPos;

            cr.FindNearestCameraPosition(Target.position, out pDist, out pForward, out pPos);            
            // A rail competes with its distance less its offset, and the best is stored the same
            // way. If the winner had distance 10 and offset 2, best is 8, so a rail with offset 3
            // needs a distance under 11.
            float pBestDistModified = pBestDistance+cr.PriorityOffset;
            if (cr.FactorDotIntoDistance)
            {
                float vDot = Vector3.Dot(pForward, (Target.position - pPos).normalized);
                // A dot below 0.85 means the focus is more than about 32 degrees off the rail's
                // facing, which costs a 500 penalty.
                if (vDot < 0.85f) pDist += 500;
            }
            if (pDist < pBestDistModified)
            {
                if (cr.AlwaysLookAtFocus) vForward = (Target.position - pPos).normalized;
                else vForward = pForward;
                vPos = pPos;
                pBestDistance = pDist-cr.PriorityOffset;
            }
        }
        // If no rail wins, the camera goes to the origin looking along Vector3.one.
        transform.position = vPos;
        transform.forward = vForward;
    }
}
