/*
 * Runs a guard's vision cone that moves from idle through alert and found to a capture game over
 * while the player stays detected. Start builds the cone as either a DynamicLight with a child
 * mesh renderer or an instantiated FieldOfView prefab, sets the idle color, then starts
 * FlashlightRoutine. Every frame Update maps the guard's pose into the plane the DynamicLight
 * works in. The routine polls InProximity and InView, recolors the cone through SetColor and
 * pauses the guard's EnemyPatroller. Reset stops the routine and reruns Start, whose null guards
 * reuse cone objects already built.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Builds and drives the cone on Start, and during play Reset restarts it from idle.
/// </summary>
class EnemyFlashlight : MonoBehaviour, IResetable
{
    /// <summary>
    /// Used as the DynamicLight material, the child renderer's material and, when set, the
    /// FieldOfView material.
    /// </summary>
    public Material OverrideMaterial;

    /// <summary>
    /// MasterAudio sound names, played on the alert and found stages only when SoundsReady is true.
    /// </summary>
    public string AlertAudio;
    public string FoundAudio;
    public float PauseMovementPeriod = 2.0f;
    /// <summary>
    /// Any value of zero or less gives the DynamicLight 40 segments.
    /// </summary>
    public int Quality = -1;
    /// <summary>
    /// Full cone width in degrees, because the dynamic-light check in InView doubles the angle off
    /// forward before comparing.
    /// </summary>
    public float Angle = 30;
    public float Distance = 5;
    /// <summary>
    /// World distance within which the player is detected whatever the view or walls.
    /// </summary>
    public float AutoProximity = 2;
    public float RayCastOffsetY = 1.5f;
    /// <summary>
    /// Passed as the min and max arguments of the FieldOfView check, and ignored on the
    /// dynamic-light path.
    /// </summary>
    public float RayYMin = -2.0f;
    public float RayYMax = 2.0f;
    public bool UseDynLight = true;

	public Light AlertLight;
    public Color IdleColor;
    public Color AlertColor;
    public Color FoundColor;

    /// <summary>
    /// Split in two halves, one between alert and found and one between found and capture.
    /// </summary>
    public float GracePeriod;

    /// <summary>
    /// Copies the cone's angle and range from this object's spot Light and then disables that
    /// Light.
    /// </summary>
    public bool CopyFromLight;
    public bool DebugInAngle;
    public bool DebugInRange;
    public float DebugAngle;
    public bool ForceUpdate = false;

    FieldOfView _fov;
    DynamicLight _dynLight;
    Renderer _dynLightRenderer;

    public DynamicLight Dyn
    {
        get { return _dynLight; }
    }

    /// <summary>
    /// Largest vertical gap between player and guard that the dynamic-light check still accepts.
    /// </summary>
    public float RayDistY = 3;
    public float DynRayOffset = 0;
    /// <summary>
    /// Holds the last doubled angle InView computed, for inspection.
    /// </summary>
    public float RayDebugAngle;

    //----[ Methods ]-----------------------------------------------------------

    public void Start()
    {
        if (CopyFromLight)
        {
            var light = GetComponent<Light>();
            Angle = light.spotAngle;
            Distance = light.range;

            light.enabled = false;

            if (UseDynLight)
            {
                // This guard keeps a second Start call from Reset from building a duplicate cone.
                if (_dynLight == null)
                {
                    var go = new GameObject("Dynamic Light");
                    _dynLight = go.AddComponent<DynamicLight>();
                    _dynLight.lightRadius = Distance;
                    _dynLight.RangeAngle = Angle;
                    _dynLight.lightMaterial = OverrideMaterial;
                    _dynLight.intelliderConvex = true;
                    _dynLight.DontActuallyDraw = true;
                    _dynLight.recalculateNormals = true;
                    _dynLight.ForceAlwaysUpdate = ForceUpdate;
                    _dynLight.Layer = LayerMask.GetMask("ShadowLayer");
                    if (Quality > 0)
                        _dynLight.lightSegments = Quality;
                    else
                        _dynLight.lightSegments = 40;
                    _dynLight.debugLines = false;
                    _dynLight.Rebuild();

                    var dl = new GameObject();
                    MeshRenderer dlMr = dl.AddComponent<MeshRenderer>();
                    dlMr.material = OverrideMaterial;
                    _dynLightRenderer = dlMr;
                    MeshFilter dlMf = dl.AddComponent<MeshFilter>();
                    // The visible renderer shares the light's lightMesh object as it is at this
                    // point.
                    dlMf.sharedMesh = _dynLight.lightMesh;

                    dlMr.castShadows = false;
                    dlMr.receiveShadows = false;
                    _dynLight.CheckBeforeUpdate = dlMr;

                    // The renderer is a child of the guard, and the 90 degree X turn lays the
                    // light's XY plane onto the ground, matching UpdateDynLight's x,z to x,y
                    // mapping.
                    dl.transform.parent = transform;
                    dl.transform.localPosition = Vector3.zero;
                    dl.transform.localEulerAngles = new Vector3(90, 0, 0);
                    dl.transform.localScale = Vector3.one;
                }
            }
            else
            {
                if (_fov == null)
                {
                    // The FieldOfView prefab is only built in this branch, when CopyFromLight is
                    // set and UseDynLight is off.
                    var go = Instantiate(LevelSetup.Instance.FieldOfView) as GameObject;

                    go.transform.parent = transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;

                    var fov = go.GetComponent<FieldOfView>();
                    fov.radius = Distance;
            		fov.angle = Angle;
                    _fov = fov;

                    if (OverrideMaterial != null)
                    {
                        fov.material = OverrideMaterial;
                    }
                }
            }
        }
        else
        {
            // Without CopyFromLight, Angle and Distance stay at their inspector values, and with
            // UseDynLight also off no cone is built, so only proximity can detect the player.
            if (UseDynLight)
            {
                if (_dynLight == null)
                {
                    var go = new GameObject("Dynamic Light");
                    _dynLight = go.AddComponent<DynamicLight>();
                    _dynLight.lightRadius = Distance;
                    _dynLight.RangeAngle = Angle;
                    _dynLight.lightMaterial = OverrideMaterial;
                    _dynLight.intelliderConvex = true;
                    _dynLight.DontActuallyDraw = true;
                    _dynLight.recalculateNormals = true;
                    _dynLight.ForceAlwaysUpdate = ForceUpdate;
                    _dynLight.Layer = LayerMask.GetMask("ShadowLayer");
                    if (Quality > 0)
                        _dynLight.lightSegments = Quality;
                    else
                        _dynLight.lightSegments = 40;
                    _dynLight.debugLines = false;
                    _dynLight.Rebuild();

                    var dl = new GameObject();
                    MeshRenderer dlMr = dl.AddComponent<MeshRenderer>();
                    dlMr.material = OverrideMaterial;
                    _dynLightRenderer = dlMr;
                    MeshFilter dlMf = dl.AddComponent<MeshFilter>();
                    dlMf.sharedMesh = _dynLight.lightMesh;

                    dlMr.castShadows = false;
                    dlMr.receiveShadows = false;
                    _dynLight.CheckBeforeUpdate = dlMr;

                    dl.transform.parent = transform;
                    dl.transform.localPosition = Vector3.zero;
                    dl.transform.localEulerAngles = new Vector3(90, 0, 0);
                    dl.transform.localScale = Vector3.one;
                }
            }
        }

        if (AlertLight != null)
            AlertLight.color = IdleColor;

        // Reset stops this coroutine before calling Start again, so only one detection loop runs.
        StartCoroutine(FlashlightRoutine());
    }

    /// <summary>
    /// Changes the range of whichever cone exists, but the dynamic-light distance test in InView
    /// still reads Distance.
    /// </summary>
    public void SetRange(float range)
    {
        if (_fov != null)
            _fov.radius = range;

        if (_dynLight != null)
            _dynLight.lightRadius = range;
    }

    public void Reset()
    {
        // The editor also sends Reset when the component is added; only a checkpoint load in play
        // restarts the guard.
        if (!Application.isPlaying)
            return;

        // Stopping the loop first keeps the restarted Start from running a second routine beside
        // the old one.
        StopAllCoroutines();

        Start();
    }
    
    /// <summary>
    /// Tints the cone through the "_AddColor" shader property, and reading Renderer.material gives
    /// this renderer its own material copy.
    /// </summary>
    protected void SetColor(Color c)
    {
        if (AlertLight != null)
            AlertLight.color = c;

        if (_fov != null)
            _fov.material.SetColor("_AddColor", c);
        
        // _dynLight and _dynLightRenderer are assigned together in Start, so the renderer is set
        // whenever this passes.
        if (_dynLight != null)
            _dynLightRenderer.material.SetColor("_AddColor", c);
    }

    /// <summary>
    /// Maps world x,z onto the light's x,y and negates the yaw plus DynRayOffset into a Z rotation,
    /// so a yaw of 90 with no offset gives -90.
    /// </summary>
    protected void UpdateDynLight()
    {
        if (_dynLight != null)
        {
            _dynLight.transform.position = new Vector3(
                transform.position.x,
                transform.position.z,
                0.0f);
            _dynLight.transform.eulerAngles = new Vector3(0f, 0f, (transform.eulerAngles.y+DynRayOffset)* -1f);
        }
    }

    protected bool InProximity()
    {
        // Plain 3D distance, so with AutoProximity 2 a player 1.9 units away counts even behind a
        // wall.
        return Vector3.Distance(LevelSetup.Instance.Player.transform.position, transform.position) < AutoProximity;
    }

    /// <summary>
    /// Defers to FieldOfView when one exists, and otherwise tests height, range, cone angle and
    /// line of sight in that order.
    /// </summary>
    bool InView(Vector3 position, float min, float max)
    {
        if (_fov != null)
        {
            return _fov.IsPositionInFieldOfView(
                position,
                min,
                max);
        }
        else if (_dynLight != null)
        {
            float diffY = Mathf.Abs(position.y - transform.position.y);
            if (diffY > RayDistY) return false;

            // Squared distances avoid a square root, so with Distance 5 anything past 25 squared
            // units is out.
            if (Vector3Utils.SqrDistance(position, transform.position) > Distance*Distance) return false;
            Vector3 direction = (position - transform.position).normalized;
            direction.y = 0;
            Vector3 directionForward = transform.forward;
            directionForward.y = 0;
            // Vector3.Angle gives 0 to 180, so doubling compares against the full cone; with Angle
            // 30, 14 degrees off forward gives 28 and is in, 16 gives 32 and is out.
            float angle = Vector3.Angle(direction, directionForward)*2;
            RayDebugAngle = angle;
            if (angle <= Angle)
            {
                // The ray starts 0.2 above the guard's pivot, while its direction is taken from
                // the pivot itself.
                Vector3 newPosition = transform.position + (Vector3.up*.2f);       
                RaycastHit[] hits = Physics.RaycastAll(newPosition, (position - transform.position).normalized, Vector3.Distance(position, newPosition));
                foreach (var hit in hits)
                {
                    var c = hit.collider;
                    // Any hit whose tag contains "Col" blocks sight, except a collider named
                    // "willa".
                    if ((c.tag.Contains("Col") && c.name != "willa"))
                    {
                        Debug.DrawLine(newPosition, hit.point, Color.red);
                        return false;
                    }
                }
                Debug.DrawLine(newPosition, position, Color.green, 1);
                return true;
            }
        }
        // Reached when neither cone exists or the player is outside the cone angle.
        return false;
    }

	// Update is called once per frame
	public void Update()
    {
            UpdateDynLight();
	}

    public IEnumerator FlashlightRoutine()
    {
        while (gameObject != null)
        {
            // While invincible, each pass waits one frame here, resets to idle and skips detection
            // below.
            if (LevelSetup.Instance.Invincible)
            {
                yield return null;
            }

            SetColor(IdleColor);

            var tempPosition = LevelSetup.Instance.Player.transform.position;

            if (LevelSetup.Instance.Invincible)
            {

            }
            else
            {
                // A first sighting only counts if it still holds after 0.2 seconds.
                if (InProximity() || InView(tempPosition, RayYMin, RayYMax))
                {
                    // suspect

                    yield return new WaitForSeconds(0.2f);

                    tempPosition = LevelSetup.Instance.Player.transform.position;

                    if (LevelSetup.Instance.Invincible)
                    {
                        continue;
                    }

                    if (!InProximity() && !InView(tempPosition, RayYMin, RayYMax))
                    {
                        // Losing the player skips straight back to the top, which resets the color
                        // at once.
                        continue;
                    }

                    SetColor(AlertColor);

                    if (DarkTonic.MasterAudio.MasterAudio.SoundsReady)
                        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(AlertAudio);

                    // The patroller is searched under the root of the guard's hierarchy and may be
                    // absent.
                    var myPatroller = transform.root.GetComponentInChildren<EnemyPatroller>();

                    if (myPatroller != null)
                    {
                        myPatroller.PauseMovement(PauseMovementPeriod, tempPosition);
                    }

                    // With GracePeriod 2, capture comes about 0.2 + 1 + 1 = 2.2 seconds after the
                    // first sighting if every check holds.
                    yield return new WaitForSeconds(GracePeriod/2.0f);
                    tempPosition = LevelSetup.Instance.Player.transform.position;

                    if (LevelSetup.Instance.Invincible)
                    {
                        continue;
                    }

                    if (InProximity() || InView(tempPosition, RayYMin, RayYMax))
                    {
                        // found

                        SetColor(FoundColor);

                        if (DarkTonic.MasterAudio.MasterAudio.SoundsReady)
                            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(FoundAudio);

                        if (myPatroller != null)
                        {
                            myPatroller.PauseMovement(PauseMovementPeriod, tempPosition);
                        }

                        yield return new WaitForSeconds(GracePeriod/2.0f);
                        tempPosition = LevelSetup.Instance.Player.transform.position;

                        if (LevelSetup.Instance.Invincible)
                        {
                            continue;
                        }

                        if (InProximity() || InView(tempPosition, RayYMin, RayYMax))
                        {
                            // Game over only follows three passed checks in a row with no
                            // invincibility between them.
                            LevelSetup.Instance.GameOver(LevelSetup.DeathMethod.Capture);
                        }
                    }
                }

                // Yielding one frame per pass keeps the loop from spinning within a single frame.
                yield return null;
            }
        }
    }

}
