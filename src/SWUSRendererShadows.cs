using UnityEngine;
using JaltaVan;

/*
 * Useq Event
 * 
 * Enables or disables the receiveShadows setting of the affected object's renderer during a sequence.
 */

[USequencerEvent("Renderer/Enable or Disable Shadows")]
[USequencerEventHideDuration]
[USequencerFriendlyName("Mesh Shadows")]
public class SWUSRendererShadows : USEventBase
{
	public bool Shadows = false;

	protected bool UseHQVideo = false;

	public override void FireEvent()
	{
		// Only the first Renderer found on the object or its children changes; any others keep
		// their setting.
		AffectedObject.GetComponentInChildren<Renderer>().receiveShadows = Shadows;
	}

	public override void ProcessEvent(float runningTime)
	{
		
	}
}
