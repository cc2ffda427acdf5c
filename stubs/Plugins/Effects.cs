// Stand-ins for renderer packages: DynamicLight (a 2D light renderer) and the image effects
// MirrorReflection, EdgeDetectEffectNormals and AntialiasingAsPostEffect. They keep the values set
// on them and draw nothing.
using UnityEngine;

public class DynamicLight : MonoBehaviour
{
    public float lightRadius = 20, RangeAngle = 360;
    public Material lightMaterial;
    public bool intelliderConvex, DontActuallyDraw, recalculateNormals, ForceAlwaysUpdate, debugLines;
    public int Layer, lightSegments = 8;
    public Renderer CheckBeforeUpdate;
    public Mesh lightMesh;

    public void Rebuild()
    {
        lightMesh = new Mesh { name = "Dynamic Light Mesh" };
    }
}

public class MirrorReflection : MonoBehaviour { }
public class EdgeDetectEffectNormals : MonoBehaviour { }
public class AntialiasingAsPostEffect : MonoBehaviour { }
