/// <summary>
/// Base for analytics back ends; every hook is an empty virtual, so a subclass overrides only the
/// hooks it uses.
/// </summary>
public abstract class AnalyticsImpl
{
    protected AnalyticsImpl(){ }

    public virtual void Initialize() { }

    public virtual void OnAppResume() { }

    public virtual void EnqueueEvent() { }

    public virtual void PostEvents() { }

    public virtual void EnqueueAndPost() { }

    public virtual void HandleEvents (GameEvent gameEvent) { }

   
} 
