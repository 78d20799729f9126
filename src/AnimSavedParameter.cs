/// <summary>
/// One animator parameter value kept by AnimOverrideManager, with the type it was set as.
/// </summary>
public class AnimSavedParameter
{
	private object m_value;

	public System.Type Type { get; private set; }

	public void Set<T>(T value)
	{
		m_value = value;
		Type = typeof(T);
	}

	/// <summary>
	/// The stored value, or T's default when it was stored as another type.
	/// </summary>
	public T Retrieve<T>()
	{
		return m_value is T ? (T)m_value : default(T);
	}
}
