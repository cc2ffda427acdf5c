/// <summary>
/// State that LevelSetup saves at a checkpoint and restores on a checkpoint load, higher Priority
/// first.
/// </summary>
public interface ICheckpoint
{
    float Priority { get; }

    CheckpointSaveData OnCheckpoint();

    void LoadCheckpoint(CheckpointSaveData csd);
}

/// <summary>
/// Reset runs on every checkpoint load, before any checkpoint state is restored.
/// </summary>
public interface IResetable
{
    void Reset();
}
