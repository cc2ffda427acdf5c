using UnityEngine;

class ResetPositionRotationAnimation : MonoBehaviour, ICheckpoint
{
	public CheckpointSaveData OnCheckpoint()
	{
		return new CheckpointSaveData()
		{
			Position = transform.position,
			Rotation = transform.rotation,
		};
	}

	public void LoadCheckpoint(CheckpointSaveData csd)
	{
		// Disable and enable to reset the animation component if it's on a child
		gameObject.SetActive(false);

		// The pose is set while inactive, so it is in place before this object and any animator
		// below it are enabled again.
		transform.position = csd.Position;
		transform.rotation = csd.Rotation;

		gameObject.SetActive(true);
	}

	public float Priority
	{
		get { return 1; }
	}
}
