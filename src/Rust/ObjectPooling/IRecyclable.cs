namespace Rust.ObjectPooling
{
	/// <summary>
	/// A component told by ObjectPool (through BroadcastMessage) when its object is reused from the pool
	/// and when it is put back.
	/// </summary>
	public interface IRecyclable
	{
		void OnSpawnFromPool();
		void OnRecycle();
	}
}
