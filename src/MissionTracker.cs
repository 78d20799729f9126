/*
 * Tracks mission quest progress in survival mode by reacting to game events broadcast through
 * GameEventManager. HandleEvents sends each event to handlers that walk CurrentMission's quests by
 * index, and the same index selects the matching entry in PlayerData.MissionSave, so quest
 * descriptions and saves must line up. Each damage event first updates the per-level stunt
 * counters (multi-kills, streak, frenzy, sharpshooter, beat down), and kill quests then read the
 * achievement flags set in that same call. Inventory-based quests are recomputed when the missions
 * screen opens, and a mission whose quests are all complete is paid and replaced there. Distance
 * quests are also polled every frame while a level runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionTracker : SingletonMonoBehaviour<MissionTracker>
{
	/// <summary>
	/// Mission whose quests are tracked. Null means there is no mission, and every quest loop
	/// checks for that before indexing.
	/// </summary>
	public MissionDesc CurrentMission { get; protected set; }
	
	/// <summary>
	/// Number of ranged zombie kills needed for a kill streak. The count is cleared only when the
	/// player takes positive damage, not by misses or other hits.
	/// </summary>
	[SerializeField] private int m_killStreak = 10;
	/// <summary>
	/// Number of ranged player headshots in a row needed for Sharpshooter.
	/// </summary>
	[SerializeField] private int m_sharpShooter = 5;	
	/// <summary>
	/// A frenzy needs this many ranged kills within m_killFrenzyTime seconds. For example, with 5
	/// and 3.0, kills at 2, 3, 4, 4.5 and 4.8 seconds span 2.8 seconds and trigger it.
	/// </summary>
	[SerializeField] private int m_killFrenzy = 5;
	[SerializeField] private float m_killFrenzyTime = 3.0f;
	/// <summary>
	/// Number of melee kills in a row needed for a beat down.
	/// </summary>
	[SerializeField] private int m_beatDown = 4;
	/// <summary>
	/// Set on LevelStarted and cleared at level end. Update polls distance quests only while it is
	/// true.
	/// </summary>
	private bool 	m_updateDistance = false;
	private bool	m_activeShooter = false;
	/// <summary>
	/// Records whether any damage event arrived since PlayerShot_Start. If none arrived by
	/// PlayerShot_End, the shot counts as a miss.
	/// </summary>
	private bool	m_damageInfoReceived = false;
	/// <summary>
	/// Shot ID of the latest damage event. Zero means no shot, so events carrying ID 0 never add to
	/// a multi-kill.
	/// </summary>
	private int 	m_lastShotID = 0;
	/// <summary>
	/// Kills credited to the shot in m_lastShotID. It drives the double to penta kill events.
	/// </summary>
	private int 	m_singleShotKillCount = 0;
	private int 	m_beatDownCount = 0;
	private int 	m_killStreakCount = 0;
	private int 	m_sharpShooterCount = 0;
	/// <summary>
	/// Each m_achieved flag is true only for the single damage event that reached its threshold.
	/// Each Watch method clears its flag first, so a kill quest can count an achievement once.
	/// </summary>
	private bool 	m_achievedKillStreak = false;
	private bool 	m_achievedKillFrenzy = false;
	private bool 	m_achievedSharpshooter = false;
	private bool 	m_achievedBeatDown = false;
	/// <summary>
	/// Time.time of recent qualifying kills, oldest first. It works as a sliding window for
	/// WatchForKillFrenzy.
	/// </summary>
	private List<float>	m_frenzyKillTimes = new List<float>();

	protected override bool IsPersistent()
	{
		return true;
	}
	
	public int GetListShotID()
	{
		return m_lastShotID;
	}

	// Use this for initialization
	void Start () 
	{
		// Removing the handler before adding it leaves at most one subscription from this
		// instance.
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;		
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += HandleEvents;
		}

		GetCurrentMission();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Outside survival mode nothing is tracked, which matches the check in HandleEvents.
		if (!Game.Instance().SurvivalMode)
		{
			return;
		}

		// Polled every frame so a distance quest can complete during the run. Its progress is
		// banked only at level end.
		if (m_updateDistance && CurrentMission != null)
		{
			MissionQuestDesc quest;
			for (int q = 0; q < CurrentMission.QuestCount; q++)
			{
				quest = CurrentMission[q];
				switch (quest.QuestType)
				{
					case EMissionQuestType.Distance:
					HandleDistanceQuests(q);
					break;
					
					default:
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Falls back to FindNextMission when FindCurrentMission returns null. CurrentMission can still
	/// end up null, and callers check for that.
	/// </summary>
	private void GetCurrentMission()
	{
		CurrentMission = SingletonMonoBehaviour<GameData>.Instance.FindCurrentMission();
		
		if (CurrentMission == null) //We've completed the last mission so let's reset and go back to the first mission. 
		{
			CurrentMission = SingletonMonoBehaviour<GameData>.Instance.FindNextMission();
		}
	}

	/// <summary>
	/// The cast applied to gameEvent.Data depends on the event type: Inventory for the missions
	/// screen, Skin or Weapon for purchases and upgrades, and DamageInfo for damage.
	/// </summary>
	private void HandleEvents(GameEvent gameEvent)
	{
		if (!Game.Instance().SurvivalMode)
		{
			return;
		}

		int q;
		switch (gameEvent.EventType)
		{
			case GameEventType.LevelStarted:
			// Quests flagged ResetAtStart are zeroed before distance polling starts, so their
			// progress must be earned within this level.
			ResetMissions();
			m_updateDistance = true;
			break;

			case GameEventType.LevelSucceeded:
			case GameEventType.LevelFailed:
			// Streak state is cleared before the final distance pass, which uses levelEnd true to
			// bank the distance travelled into each save.
			ResetStreaks();
			if (CurrentMission != null)
			{
				MissionQuestDesc quest;
				for (q = 0; q < CurrentMission.QuestCount; q++)
				{
					quest = CurrentMission[q];
					switch (quest.QuestType)
					{
						case EMissionQuestType.Distance:
						HandleDistanceQuests(q, true);
						break;
						
						default:
						break;
					}
				}
			}
			m_updateDistance = false;
			break;

			case GameEventType.MissionsScreenEntered:
			// The mission is reloaded because completion below may have moved on to the next one
			// since the last visit.
			GetCurrentMission();
			if (CurrentMission != null)
			{
				for (q = 0; q < CurrentMission.QuestCount; q++)
				{
					switch (CurrentMission[q].QuestType)
					{
						case EMissionQuestType.Upgrade:
						CheckForFullyUpgradedItems(q, (Inventory)gameEvent.Data);
						break;
						
						case EMissionQuestType.Money:
						// Money quests run both checks. Each one applies only to its own subtype,
						// Zombie or Skin, and leaves the other unchanged.
						CheckForMoney(q, (Inventory)gameEvent.Data);
						CheckForPurchasedItems(q, (Inventory)gameEvent.Data);
						break;

						default:
						break;
					}
				}
				// A mission whose quests are all done is completed, paid and replaced by the next.
				int done = 0;
				for (q = 0; q < CurrentMission.QuestCount; q++)
				{
					// Counts quests whose save reports complete, using the save at the same index
					// as the quest.
					done += CurrentMission[q].IsComplete(SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[q]) ? 1 : 0;
				}
				if (done == CurrentMission.QuestCount)
				{
					SingletonMonoBehaviour<GameData>.Instance.CompleteMission(CurrentMission);
					CurrentMission.AddRewardsList();
					CurrentMission = SingletonMonoBehaviour<GameData>.Instance.FindNextMission();
				}
				// Saved on every screen entry that has a mission, even when nothing changed.
				SingletonMonoBehaviour<GameData>.Instance.Save();
			}
			break;

			case GameEventType.BoughtSkin:
			if (CurrentMission != null)
			{
				MissionQuestDesc quest;
				for (q = 0; q < CurrentMission.QuestCount; q++)
				{
					quest = CurrentMission[q];
					switch (quest.QuestType)
					{
						case EMissionQuestType.Money:
						HandlePurchaseSkinQuests(q, (Skin)gameEvent.Data);
						break;
						
						default:
						break;
					}
				}
			}
			break;

			case GameEventType.UpgradedWeapon:
			if (CurrentMission != null)
			{
				MissionQuestDesc quest;
				for (q = 0; q < CurrentMission.QuestCount; q++)
				{
					quest = CurrentMission[q];
					switch (quest.QuestType)
					{
						case EMissionQuestType.Upgrade:
						HandleUpgradeWeaponQuests(q, (Weapon)gameEvent.Data);
						break;
						
						default:
						break;
					}
				}
			}
			break;

			case GameEventType.UpgradedSkin:
			if (CurrentMission != null)
			{
				MissionQuestDesc quest;
				for (q = 0; q < CurrentMission.QuestCount; q++)
				{
					quest = CurrentMission[q];
					switch (quest.QuestType)
					{
						case EMissionQuestType.Upgrade:
						HandleUpgradeSkinQuests(q, (Skin)gameEvent.Data);
						break;

						default:
						break;
					}
				}
			}
			break;

			case GameEventType.PlayerShot_Start:
			m_activeShooter = true;
			// Cleared so that PlayerShot_End can tell whether this shot produced any damage event.
			m_damageInfoReceived = false;
			break;

			case GameEventType.PlayerShot_End:
			m_activeShooter = false;
			if (!m_damageInfoReceived)
			{
				MissedShot();
			}
			break;
			
			case GameEventType.DamageEvent:
			DamageInfo damageInfo = (DamageInfo)gameEvent.Data;
			HandleDamageEvent(damageInfo);
			break;
			
			default:
			break;
		}
	}

	/// <summary>
	/// The order of steps matters here. Multi-kill counting comes first, then the Watch methods set
	/// their m_achieved flags, and only then do kill quests read those flags. Every non-null event
	/// also marks the current shot as having hit.
	/// </summary>
	private void HandleDamageEvent(DamageInfo damageInfo)
	{
		if (damageInfo == null)
		{
			return;
		}
		
		m_damageInfoReceived = true;
		
		// Further events from the same shot add to the kill count. For example, a shot that kills
		// three zombies gives a first event that sets the count to 1 through the else branch, a
		// second that reaches 2 and sends DoubleKill, and a third that reaches 3 and sends
		// TripleKill. Counts above 5 send nothing.
		if (m_lastShotID != 0 && m_lastShotID == damageInfo.ShotID)
		{
			if (damageInfo.VictimKilled)
			{
				m_singleShotKillCount++;
				
				if (m_singleShotKillCount == 2)
				{
					SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DoubleKill, damageInfo);
					Game.Instance().OnPierce(2);
				}
				else if (m_singleShotKillCount == 3)
				{
					SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.TripleKill, damageInfo);
					Game.Instance().OnPierce(3);
				}
                else if (m_singleShotKillCount == 4)
                {
                    SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.QuadKill, damageInfo);
                    Game.Instance().OnPierce(4);
                }
                else if (m_singleShotKillCount == 5)
                {
                    SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PentaKill, damageInfo);
                    Game.Instance().OnPierce(5);
                }
            }
		}
		else
		{
			m_lastShotID = damageInfo.ShotID;
			// A new shot starts its kill count at 1 only if this first event was a kill.
			m_singleShotKillCount = damageInfo.VictimKilled ? 1 : 0;
		}

		// The stunt watchers run even when there is no mission, so Game's stunt totals still grow.
		WatchForKillStreak(damageInfo);
		WatchForKillFrenzy(damageInfo);
		WatchForSharpshooter(damageInfo);
		WatchForBeatDowns(damageInfo);
		
		if (CurrentMission == null)
		{
			return;
		}

		for (int q = 0; q < CurrentMission.QuestCount; q++)
		{
			switch (CurrentMission[q].QuestType)
			{
				case EMissionQuestType.Kill:
				HandleKillQuests(q, damageInfo);
				break;
					
				case EMissionQuestType.Save:
				HandleCivilianQuests(q, damageInfo);
				break;
					
				case EMissionQuestType.Chaos:
				HandleChaosQuests(q, damageInfo);
				break;
					
				default:
				break;
			}
		}
	}

	/// <summary>
	/// A missed shot breaks only the headshot run. The streak, frenzy and beat-down counters are
	/// unaffected.
	/// </summary>
	private void MissedShot()
	{
		m_sharpShooterCount = 0;
	}
	
	private void ResetMissions()
	{
		if (CurrentMission != null)
		{
			// Completed quests keep their progress. Only unfinished ResetAtStart quests are
			// zeroed, with a save after each one.
			for (int q = 0; q < CurrentMission.QuestCount; q++)
			{
				MissionQuestDesc quest = CurrentMission[q];
				if (quest.ResetAtStart)
				{
					MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[q];
					if (!quest.IsComplete(save))
					{
						save.Progress = 0;
						SingletonMonoBehaviour<GameData>.Instance.Save();
					}
				}
			}
		}
	}

	private void SendMissionCompleteMessage(MissionQuestDesc quest)
	{
		//This should send a system message saying the mission was complete.
		MessageEvent messageEvent = new MessageEvent();
		// The message text and the analytics event name are both built from the quest's
		// QuestDescriptionID.
		messageEvent.Text1 = "Mission Complete: " + quest.QuestDescriptionID;
		messageEvent.Text2 = null;

		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.ShowMessage, messageEvent);

		AnalyticDesignEventData analyticDesignEvent = new AnalyticDesignEventData();
		analyticDesignEvent.EventName = "mission_complete:" + quest.QuestDescriptionID;
		analyticDesignEvent.EventValue = 0.0f;

		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_MissionComplete, analyticDesignEvent);
	}

	//WATCHING FOR EVENTS/STUNTS
	private void ResetStreaks()
	{
		// Runs at the end of each level so that no stunt carries into the next level.
		m_killStreakCount = 0;
		m_achievedKillStreak = false;
		m_frenzyKillTimes.Clear();
		m_achievedKillFrenzy = false;
		m_sharpShooterCount = 0;
		m_achievedSharpshooter = false;
		m_beatDownCount = 0;
		m_achievedBeatDown = false;
	}
	
	private void WatchForKillStreak(DamageInfo damageInfo)
	{
		// Counts any ranged zombie kill with no attacker check, unlike the other watchers. Damage
		// to the player resets the count, and all other events leave it alone. For example, with a
		// threshold of 10, the tenth kill sets the flag, resets the count to 0 and raises Game's
		// KillStreak.
		m_achievedKillStreak = false;
		if (damageInfo.VictimType == DamageTarget.Zombie && IsRangedWeapon(damageInfo) && damageInfo.VictimKilled)
		{
			m_killStreakCount++;
		}
		else
		{
			if (damageInfo.VictimType == DamageTarget.Player && damageInfo.DamageAmount > 0)
			{
				m_killStreakCount = 0;
			}
		}
		
		if (m_killStreakCount >= m_killStreak)
		{
			m_killStreakCount = 0;
			m_achievedKillStreak = true;
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.KillStreak, damageInfo);
			Game.Instance().KillStreak++;
		}
	}
	
	private void WatchForKillFrenzy(DamageInfo damageInfo)
	{
		m_achievedKillFrenzy = false;
		if (damageInfo.AttackerType != DamageTarget.Player)
		{
			return;
		}

		if (damageInfo.VictimType == DamageTarget.Zombie && IsRangedWeapon(damageInfo) && damageInfo.VictimKilled)
		{
			//Add this kill.
			m_frenzyKillTimes.Add(Time.time);
			
			// Once the window holds m_killFrenzy kills, the span is measured from the oldest kill
			// to now.
			if (m_frenzyKillTimes.Count >= m_killFrenzy)
			{
				//Now get the total time between the first and last kill.
				float totalTime = Time.time - m_frenzyKillTimes[0];
				if (totalTime <= m_killFrenzyTime)
				{
					m_frenzyKillTimes.Clear();
					m_achievedKillFrenzy = true;
					SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.KillFrenzy, null);
					Game.Instance().KillFrenzy++;
				}
				else
				{
					// Too slow, so the oldest kill is dropped and the list stays one short of the
					// threshold until the next kill re-tests the window.
					m_frenzyKillTimes.RemoveAt(0);
				}
			}
		}
	}
	
	private void WatchForSharpshooter(DamageInfo damageInfo)
	{
		m_achievedSharpshooter = false;
		if (damageInfo.AttackerType != DamageTarget.Player)
		{
			return;
		}
		
		// A non-ranged player attack breaks the run, whatever it hit.
		if (!IsRangedWeapon(damageInfo))
		{
			m_sharpShooterCount = 0;
			return;
		}
		
		if (damageInfo.IsHeadshot)
		{
			m_sharpShooterCount++;
		}
		else if (damageInfo.VictimType != DamageTarget.Destructible)
		{
			m_sharpShooterCount = 0;
		}
		
		if (m_sharpShooterCount >= m_sharpShooter)
		{
			m_sharpShooterCount = 0;
			m_achievedSharpshooter = true;
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.SharpShooter, damageInfo);
			Game.Instance().SharpShooter++;
		}
	}
	
	private void WatchForBeatDowns(DamageInfo damageInfo)
	{
		m_achievedBeatDown = false;
		if (damageInfo.AttackerType != DamageTarget.Player)
		{
			return;
		}
		
		if (damageInfo.DamageType == EEnemyDamageType.Melee ||
			damageInfo.DamageType == EEnemyDamageType.MeleeDecapitate ||
			damageInfo.DamageType == EEnemyDamageType.CriticalMelee)
		{
			// A melee hit that does not kill leaves the count as it is. Non-melee damage to
			// anything other than a destructible resets it.
			if (damageInfo.VictimKilled)
			{
				m_beatDownCount++;
			}
		}
		else if (damageInfo.VictimType != DamageTarget.Destructible)
		{
			m_beatDownCount = 0;
		}
		
		if (m_beatDownCount >= m_beatDown)
		{
			m_beatDownCount = 0;
			m_achievedBeatDown = true;
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.BeatDown, null);
            Game.Instance().BeatDown++;
        }
	}
	
	/// <summary>
	/// Ranged means the damage carries a WeaponRangedDesc. Damage with no WeaponDesc is never
	/// ranged.
	/// </summary>
	private bool IsRangedWeapon(DamageInfo damageInfo)
	{
		if (damageInfo.WeaponDesc != null)
		{
			WeaponRangedDesc weaponDesc = damageInfo.WeaponDesc as WeaponRangedDesc;
			return weaponDesc != null;
		}
		
		return false;
	}
	
	/// <summary>
	/// The quest is skipped once complete. It counts only player attacks on zombies, and each
	/// qualifying event adds 1 to progress. Zombie_Arms, MeleeCritical and
	/// Zombie_Headshots_HuntingRifle do not require the victim to die.
	/// </summary>
	private void HandleKillQuests(int questIndex, DamageInfo damageInfo)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}
		
		//I want to make sure that the quest was done by a player alone.
		if (damageInfo.AttackerType != DamageTarget.Player)
		{
			return;
		}
		
		//I need to know if a zombie was killed in order to keep moving on to additional quests.
		if (damageInfo.VictimType != DamageTarget.Zombie)
		{
			return;
		}
		
		bool proceed = false;
		switch (quest.QuestSubType) //Need to check the sub types here.
		{
			case EMissionQuestSubType.Zombie: //This is the zombie kill quest that doesn't have a specific weapon.
			case EMissionQuestSubType.Zombie_SingleRun:
			if (damageInfo.VictimKilled)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Zombie_Headshots_HuntingRifle:
			if (damageInfo.IsHeadshot && 
				damageInfo.WeaponDesc != null &&
				damageInfo.WeaponDesc.m_name == "Hunting Rifle")
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Zombie_Arms:
			if (damageInfo.LostArm)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Zombie_Grenades:
			if (damageInfo.VictimKilled &&
				damageInfo.WeaponType == EWeaponType.Grenade)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Zombie_Machete:
			if (damageInfo.VictimKilled &&
				damageInfo.WeaponDesc != null &&
				damageInfo.WeaponDesc.m_name == "Machete")
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Zombie_Magnum:
			if (damageInfo.VictimKilled &&
				damageInfo.WeaponDesc != null &&
				damageInfo.WeaponDesc.m_name == "Magnum 44")
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Zombie_Uzi:
			if (damageInfo.VictimKilled &&
				damageInfo.WeaponDesc != null &&
				damageInfo.WeaponDesc.m_name == "9mm Submachine Gun")
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Zombie_ChainSaw:
			if (damageInfo.VictimKilled &&
				damageInfo.WeaponType == EWeaponType.Chainsaw)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Zombie_Ten_Different_Weapons:
			if (damageInfo.VictimKilled)
			{
				// Weapons without a description are keyed by their WeaponType name. ListParam1
				// keeps each key once, so progress counts distinct weapons.
				string weaponName = string.Empty;
				if (damageInfo.WeaponDesc != null)
				{
					weaponName = damageInfo.WeaponDesc.m_name;
				}
				else
				{
					weaponName = damageInfo.WeaponType.ToString();
				}
				
				if (!save.ListParam1.Contains(weaponName))
				{
					save.ListParam1.Add(weaponName);
					proceed = true;
				}
			}
			break;
			
			case EMissionQuestSubType.Zombie_Five_Different_Characters:
			if (damageInfo.VictimKilled)
			{
				// The key is the DescID of the attacker's Controller_Runner. An attacker without
				// one never counts.
				Controller_Runner runner = damageInfo.Attacker.GameObject.GetComponent<Controller_Runner>();
				if (runner != null)
				{
					string runnerName = runner.m_desc.DescID;
					if (!save.ListParam1.Contains(runnerName))
					{
						save.ListParam1.Add(runnerName);
						proceed = true;
					}
				}
			}
			break;
			
			case EMissionQuestSubType.Streak:
			// These flags were set earlier in this same damage event by the Watch methods. They
			// count here only if the event also passed the player-attacker and zombie-victim
			// checks above.
			if (m_achievedKillStreak)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Frenzy:
			if (m_achievedKillFrenzy)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.SharpShooter:
			if (m_achievedSharpshooter)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.MeleeCritical:
			if (damageInfo.DamageType == EEnemyDamageType.CriticalMelee)
			{
				proceed = true;
			}
			break;
			
			default:
			break;
		}
		
		if (proceed)
		{
			// Progress below the target is not saved here. It is kept in the save object until a
			// later Save call writes it.
			save.Progress += 1;
			if (save.Progress >= quest.TargetAmount)
			{
				quest.SetCompleted(save);
				SingletonMonoBehaviour<GameData>.Instance.Save();
				SendMissionCompleteMessage(quest);
			}
		}
	}
	
	/// <summary>
	/// Counts player damage to objects that carry a Destructible component. A victim without one is
	/// ignored.
	/// </summary>
	private void HandleChaosQuests(int questIndex, DamageInfo damageInfo)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}

		//Is it a destructible thing?
		GameObject victim = damageInfo.Victim;
		if (victim == null)
		{
			return;
		}
		
		Destructible dest = damageInfo.Victim.GetComponent<Destructible>();
		if (dest == null)
		{
			return;
		}
		
		//I want to make sure that the quest was done by a player alone.
		if (damageInfo.AttackerType != DamageTarget.Player)
		{
			return;
		}
		
		bool proceed = false;
		switch (quest.QuestSubType)
		{
			case EMissionQuestSubType.Windows:
			if (dest.m_type == Destructible.EDestructibleType.Window)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.PropaneTanks:
			if (dest.m_type == Destructible.EDestructibleType.PropaneTank)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.ParkingMeters:
			if (dest.m_type == Destructible.EDestructibleType.ParkingMeter)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.Explosions:
			// Explosions are matched by the Destructible_Explosion subclass rather than by m_type.
			Destructible_Explosion explosion = dest as Destructible_Explosion;
			if (explosion != null)
			{
				proceed = true;
			}
			break;
			
			case EMissionQuestSubType.UniqueDestructibles:
			// Distinct destructible types are kept in ListParam1, so progress counts types, not
			// hits.
			string destType = dest.m_type.ToString();
			if (!save.ListParam1.Contains(destType))
			{
				save.ListParam1.Add(destType);
				proceed = true;
			}
			break;
			
			default:
			break;
		}
			
		if (proceed)
		{
			save.Progress += 1;
			if (save.Progress >= quest.TargetAmount)
			{
				quest.SetCompleted(save);
				SingletonMonoBehaviour<GameData>.Instance.Save();
				SendMissionCompleteMessage(quest);
			}
		}
	}
	
	private void HandleCivilianQuests(int questIndex, DamageInfo damageInfo)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}
		
		switch (quest.QuestSubType)
		{
			// Requires a player attack on a zombie whose DamageInfo marks a civilian as saved.
			case EMissionQuestSubType.Civilian:
			//I want to make sure that the quest was done by a player alone.
			if (damageInfo.AttackerType == DamageTarget.Player &&
				damageInfo.VictimType == DamageTarget.Zombie &&
				damageInfo.SavedCivilian)
			{
				save.Progress += 1;
				if (save.Progress >= quest.TargetAmount)
				{
					quest.SetCompleted(save);
					SingletonMonoBehaviour<GameData>.Instance.Save();
					SendMissionCompleteMessage(quest);
				}
			}
			break;
			
			default:
			break;
		}
	}

	/// <summary>
	/// save.Progress holds distance banked in earlier levels, and during a run completion is tested
	/// against the banked value plus the current distance. For example, with 300 banked, a target
	/// of 1000 and a run of 750.6, the quest completes once the run passes 700. At level end, 300 +
	/// 750 is clamped to 1000 and saved.
	/// </summary>
	private void HandleDistanceQuests(int questIndex, bool levelEnd = false)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}

		float distTraveled = Game.Instance().DistanceTraveled;
		if ((save.Progress + distTraveled) >= quest.TargetAmount)
		{
			quest.SetCompleted(save);
			SingletonMonoBehaviour<GameData>.Instance.Save();
			SendMissionCompleteMessage(quest);
		}

		if (levelEnd)
		{
			// The cast to int drops the fractional part of this run's distance.
			save.Progress = Mathf.Clamp(save.Progress + (int)distTraveled, 0, quest.TargetAmount);
			SingletonMonoBehaviour<GameData>.Instance.Save();
		}

		// During a run this refresh is sent every frame through Update.
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.MissionsScreenRefresh, null);
	}

	//CHECKING QUESTS
	private void CheckForMoney(int questIndex, Inventory inventory)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}

		switch (quest.QuestSubType)
		{
			case EMissionQuestSubType.Zombie:
			// Progress is set to the currency currently held rather than accumulated. For example,
			// with a target of 5000 and 4200 held, progress becomes 4200 and the quest is not
			// complete.
			save.Progress = inventory.SoftCurrency;
			if (save.Progress >= quest.TargetAmount)
			{
				quest.SetCompleted(save);
				SingletonMonoBehaviour<GameData>.Instance.Save();
				SendMissionCompleteMessage(quest);
			}
			break;
			
			default:
			break;
		}

		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.MissionsScreenRefresh, null);
	}
	
	private void CheckForPurchasedItems(int questIndex, Inventory inventory)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}
		
		List<Item> listSkins;
		switch (quest.QuestSubType)
		{
			// Progress is recounted from the paid skins owned each time the screen opens, replacing
			// what was saved before.
			case EMissionQuestSubType.Skin:
			listSkins = new List<Item>();
			save.Progress = 0;
			inventory.InqItemsForSlot(EEquipmentSlot.Skin, ref listSkins);
			
			foreach (Item skin in listSkins)
			{
				// Only Skin items with a soft-currency price above zero count, so skins that cost
				// no soft currency are ignored.
				if (skin is Skin && skin.Desc.m_priceSoftCurrency > 0)
				{
					save.Progress++;
					if (save.Progress >= quest.TargetAmount)
					{
						quest.SetCompleted(save);
						SingletonMonoBehaviour<GameData>.Instance.Save();
						SendMissionCompleteMessage(quest);
						break; //Break out of the foreach loop.
					}
				}
			}
			break;
			
			default:
			break;
		}
		
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.MissionsScreenRefresh, null);
	}
	
	private void CheckForFullyUpgradedItems(int questIndex, Inventory inventory)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}
		
		switch (quest.QuestSubType)
		{
			case EMissionQuestSubType.AssaultRifle_Max:
			// The Assault Rifle is looked up by its exact item name. If the lookup fails or the
			// item is not a Weapon, the quest stays incomplete.
			Weapon ar = inventory.GetItem("Assault Rifle") as Weapon;
			if (ar != null && ItemFullyUpgraded(ar))
			{
				quest.SetCompleted(save);
				SingletonMonoBehaviour<GameData>.Instance.Save();
				SendMissionCompleteMessage(quest);
			}
			break;

			case EMissionQuestSubType.Weapon_Max_Five:
			List<Item> primary = new List<Item>();
			List<Item> special = new List<Item>();
			inventory.InqItemsForSlot(EEquipmentSlot.PrimaryWeapon, ref primary);
			inventory.InqItemsForSlot(EEquipmentSlot.SpecialWeapon, ref special);
			// Primary and special weapons are pooled, so fully upgraded items from either slot
			// count toward the same target.
			List<Item> weapons = new List<Item>();
			weapons.AddRange(primary);
			weapons.AddRange(special);
			bool ret = CheckForMaxUpgradesInList(weapons, quest, save);
			break;
			
			case EMissionQuestSubType.Skin_Max:
			List<Item> skins = new List<Item>();
			inventory.InqItemsForSlot(EEquipmentSlot.Skin, ref skins);
			CheckForMaxUpgradesInList(skins, quest, save);
			break;
			
			default:
			break;
		}
		
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.MissionsScreenRefresh, null);
	}

	/// <summary>
	/// Overwrites progress with the number of fully upgraded items in the list rather than adding
	/// to it. Returns true when this call completed the quest.
	/// </summary>
	private bool CheckForMaxUpgradesInList(List<Item> items, MissionQuestDesc quest, MissionSave questSave)
	{
		int count = 0;
		foreach (Item item in items)
		{
			if (ItemFullyUpgraded(item))
			{
				count++;
			}
		}
		
		questSave.Progress = count;
		if (questSave.Progress >= quest.TargetAmount)
		{
			quest.SetCompleted(questSave);
			SingletonMonoBehaviour<GameData>.Instance.Save();
			SendMissionCompleteMessage(quest);
			return true;
		}
		return false;
	}
	
	private void HandleUpgradeWeaponQuests(int questIndex, Weapon weapon)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}

		switch (quest.QuestSubType)
		{
			// Every upgrade event counts, whether or not the weapon is now maxed.
			case EMissionQuestSubType.Weapon:
			IncrementProgress(quest, save);
			break;

			case EMissionQuestSubType.Weapon_Max:
			if (ItemFullyUpgraded(weapon))
			{
				IncrementProgress(quest, save);
			}
			break;
			
			case EMissionQuestSubType.AssaultRifle_Max:
			if (weapon.Desc.m_name == "Assault Rifle" && ItemFullyUpgraded(weapon))
			{
				IncrementProgress(quest, save);
			}
			break;

			case EMissionQuestSubType.Weapon_Max_Five:
			// ListParam1 remembers weapons already counted, so each fully upgraded weapon name
			// adds progress once.
			string weaponName = weapon.Desc.m_name;
			if (!save.ListParam1.Contains(weaponName) && ItemFullyUpgraded(weapon))
			{
				save.ListParam1.Add(weaponName);
				IncrementProgress(quest, save);
			}
			break;
			
			default:
			break;
		}
	}

	private void HandlePurchaseSkinQuests(int questIndex, Skin skin)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}
		
		switch (quest.QuestSubType)
		{
			case EMissionQuestSubType.Skin: //Purchased any skin. 
			IncrementProgress(quest, save);
			break;
			
			default:
			break;
		}
	}
	
	private void HandleUpgradeSkinQuests(int questIndex, Skin skin)
	{
		MissionQuestDesc quest = CurrentMission[questIndex];
		MissionSave save = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[questIndex];
		if (quest.IsComplete(save))
		{
			//We've already got this quest so we quit out.
			return;
		}
		
		switch (quest.QuestSubType)
		{
			case EMissionQuestSubType.Skin: //Upgraded any skin.
			IncrementProgress(quest, save);
			break;
			
			case EMissionQuestSubType.Skin_Max: //Fully upgraded any skin.
			if (ItemFullyUpgraded(skin))
			{
				IncrementProgress(quest, save);
			}
			break;

			default:
			break;
		}
	}

	/// <summary>
	/// Shared by the upgrade and purchase handlers. Progress is saved only when this step reaches
	/// TargetAmount.
	/// </summary>
	private void IncrementProgress(MissionQuestDesc quest, MissionSave questSave)
	{
		questSave.Progress += 1;
		if (questSave.Progress >= quest.TargetAmount)
		{
			quest.SetCompleted(questSave);
			SingletonMonoBehaviour<GameData>.Instance.Save();
			SendMissionCompleteMessage(quest);
		}
	}

	private bool ItemFullyUpgraded(Item item)
	{
		// An item is fully upgraded when its level reaches the number of entries in LevelCosts.
		// For example, with 4 costs, level 4 is the top. A null item is never fully upgraded.
		if (item != null && item.Level >= item.Desc.LevelCosts.Length)
		{
			return true;
		}
		
		return false;
	}
}
