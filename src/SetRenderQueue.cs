/*
 * On Awake, assigns each configured render queue value to the renderer's material in the same
 * slot. This changes the draw order of those materials.
 */
using UnityEngine;

/// <summary>
/// Sets the renderer's material render queues.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {

	[SerializeField]
    protected int[] m_queues = new int[]{ 3000 };

	protected void Awake() {
		Material[] materials = this.renderer.materials;
		// Stops at the shorter of the two arrays; materials beyond m_queues keep their queue. The
		// materials property yields per-renderer instances, so shared assets are left unchanged.
		for(int i = 0; i < materials.Length && i < m_queues.Length; ++ i) {
			materials[i].renderQueue = m_queues[i];
		}
    }
}
