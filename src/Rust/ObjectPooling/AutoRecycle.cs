/*
 * Once m_recycleTime seconds of scaled time pass after it is spawned from the pool, returns this
 * object to the pool, or destroys it if there is no pool instance. OnRecycle stops the timer.
 */
namespace Rust.ObjectPooling
{
	public class AutoRecycle : UnityEngine.MonoBehaviour, Rust.ObjectPooling.IRecyclable
	{
		public float m_recycleTime = 1f;
		private float m_currentTime;
		private bool m_updateTimer = true;

		public void OnSpawnFromPool()
		{
			m_updateTimer = true;
			ResetTime();
		}

		public void OnRecycle()
		{
			m_updateTimer = false;
		}

		private void Update()
		{
			if (!m_updateTimer)
			{
				return;
			}
			m_currentTime += UnityEngine.Time.deltaTime;
			// The time is reset only in OnSpawnFromPool. An object that was never spawned from the
			// pool starts counting from zero at its first Update.
			if (m_currentTime >= m_recycleTime)
			{
				if (SingletonMonoBehaviour<ObjectPool>.Instance != null)
				{
					SingletonMonoBehaviour<ObjectPool>.Instance.Recycle(gameObject);
				}
				else
				{
					UnityEngine.Object.Destroy(gameObject);
				}
			}
		}

		public void ResetTime()
		{
			m_currentTime = 0f;
		}
	}
}
