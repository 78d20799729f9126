/*
 * Holders for a Resources path; ObjectPool stamps the behaviour on instances so Recycle knows
 * their pool.
 */
using UnityEngine;

namespace Rust.ObjectPooling
{
	[System.Serializable]
	public class ResourcePath
	{
		[ResourcePathString]
		public string m_path;
	}

	public class ResourcePathBehaviour : MonoBehaviour
	{
		[ResourcePathString]
		public string m_path;
	}
}
