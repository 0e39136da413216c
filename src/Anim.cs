/// <summary>
/// Base for animation steps queued in AnimManager; each subclass does its work in Run.
/// </summary>
public abstract class Anim {

    public abstract void Run();
}
