/// <summary>
/// When PhysicsRecorderManager starts recording.
/// </summary>
public enum STARTMODE
{
	OnPlay,
	AfterSeconds,
	OnKeyPress
}
