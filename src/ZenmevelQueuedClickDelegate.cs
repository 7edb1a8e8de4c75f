/// <summary>
/// Base for deferred clicks; subclasses capture a delegate and its arguments, which Execute runs.
/// </summary>
public abstract class ZenmevelQueuedClickDelegate
{
    public abstract void Execute();
}
