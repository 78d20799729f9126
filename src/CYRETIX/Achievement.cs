using UnityEngine;

namespace CYRETIX
{
	/// <summary>
	/// An achievement under the AchievementsServiceManager object. Subclasses supply ID, GameServiceID
	/// and Initialize; setting Owner calls Initialize. Nothing assigns an owner from outside, so an
	/// achievement without one takes its own object in Start (after every Awake, GameData included).
	/// </summary>
	public abstract class Achievement : MonoBehaviour
	{
		private GameObject _owner;
		private double _percentCompleted;

		/// <summary>
		/// 1 reports PercentCompleted as it is; a larger target is reported as one step per report.
		/// </summary>
		public int TargetProgress = 1;

		public GameObject Owner
		{
			get { return _owner; }
			set
			{
				_owner = value;
				Initialize(_owner);
			}
		}

		/// <summary>
		/// 0 to 100.
		/// </summary>
		public double PercentCompleted
		{
			get { return _percentCompleted; }
			set
			{
				ProgressChanged = value != _percentCompleted;
				_percentCompleted = value;
			}
		}

		/// <summary>
		/// Whether the last PercentCompleted assignment changed the value.
		/// </summary>
		public bool ProgressChanged { get; private set; }

		public abstract string ID { get; }

		public abstract string GameServiceID { get; }

		public abstract void Initialize(GameObject owner);

		public void ReportProgress()
		{
			AchievementsServiceManager.Instance.ReportProgress(this);
		}

		protected virtual void Start()
		{
			if (_owner == null)
			{
				Owner = gameObject;
			}
		}
	}
}
