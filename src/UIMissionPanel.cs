/*
 * Displays one mission quest: its icon, its description, its progress and a formatted skip price,
 * and hides Panel when no quest is set. Update keeps the skip button interactable only while soft
 * currency covers SkipCost. DoSkip marks the quest complete, charges the player, saves and plays
 * the completion animation. UpdateCompletionStatus asks the quest for its state and fires one of
 * three Animator triggers; Animator is cached in Start, and the status methods treat a missing
 * Animator the same as a missing quest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class UIMissionPanel : MonoBehaviour
{
	[NonSerialized]
	public MissionQuestDesc MissionQuest;
	
	[NonSerialized]
	public MissionSave MissionSave;
	
	/// <summary>
	/// Cached in Start; while it is null, CheckIfComplete and UpdateCompletionStatus report
	/// NotComplete.
	/// </summary>
	private Animator Animator;
	
	public GameObject Panel;
	public Image Icon;
	public Text Text;
	public Text Progress;
	public Text CostText;
	public Button SkipButton;

	private void Start ()
	{
		Animator = GetComponent<Animator>();
 	}

	private void Update()
	{
		if ( SkipButton != null && MissionQuest != null )
		{
            SkipButton.interactable = 
                SingletonMonoBehaviour<GameData>.Instance.SoftCurrency >= MissionQuest.SkipCost;
		}
	}

	public void Refresh()
	{
		if ( MissionQuest == null )
		{
			if ( Panel != null )
			{
				Panel.gameObject.SetActive( false );
			}
			return;
		}
		
		if ( Panel != null )
		{
			Panel.gameObject.SetActive( true );
		}
		
		if ( Icon != null )
		{
			Icon.sprite = Resources.Load<Sprite>( MissionQuest.QuestIcon );
		}
		
		if ( Text != null )
		{
			Text.text = MissionQuest.QuestDescriptionID;
		}
		
		if ( Progress != null )
		{
			Progress.text = string.Empty;
			// Progress such as "3/10" appears only while the quest is incomplete; a finished quest
			// leaves the label empty.
			if ( MissionQuest.CheckIfComplete( MissionSave ) == EMissionQuestStatus.NotComplete )
			{
				// The rich-text color tag forces the progress numbers to white.
				string amt = "<color=#FFFFFFFF>";
				amt += MissionSave.Progress;
				amt += "/";
				amt += MissionQuest.TargetAmount;			
				amt += "</color>";
				Progress.text += amt;
			}
		}
		
        string formattedSkipCost = MissionQuest.SkipCost.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
		if ( CostText != null )
		{
            CostText.text = formattedSkipCost;
		}
	}
	
	/// <summary>
	/// Relies on Start having set Animator and on MissionQuest being non-null. Charges SkipCost and
	/// saves before the animation and the analytics.
	/// </summary>
	public void DoSkip()
	{
		MissionQuest.SetCompleted( MissionSave );
		UIPlayerBar.StaticGainCash( -MissionQuest.SkipCost );
        SingletonMonoBehaviour<GameData>.Instance.Save();
		Animator.SetTrigger("JustCompleted");
		
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_MissionComplete,
                                            new AnalyticDesignEventData
                                            {
												EventName = "mission_complete:"+MissionQuest.QuestDescriptionID,
    											EventValue = 1.0f
                                            });
	}
	
	/// <summary>
	/// A read-only query: unlike UpdateCompletionStatus, it never asks the quest to recompute and
	/// fires no trigger.
	/// </summary>
	public EMissionQuestStatus CheckIfComplete()
	{
		if ( MissionQuest != null && Animator != null )
		{
			return MissionQuest.CheckIfComplete( MissionSave );
		}
		return EMissionQuestStatus.NotComplete;
	}
	
	public virtual EMissionQuestStatus UpdateCompletionStatus()
	{
		EMissionQuestStatus questStatus = EMissionQuestStatus.NotComplete;
		if ( MissionQuest != null && Animator != null )
		{
			questStatus = MissionQuest.CheckIfComplete( MissionSave );
			
			// Check if we just did it
			if ( questStatus == EMissionQuestStatus.NotComplete )
			{
				// When the stored state is NotComplete, the quest is asked to recompute; any other
				// result now means it finished just now, so the one-time JustCompleted animation
				// plays instead of Completed.
				EMissionQuestStatus updateCheck = MissionQuest.UpdateCompletionStatus( MissionSave );
				
				if ( updateCheck != EMissionQuestStatus.NotComplete )
				{
					questStatus = EMissionQuestStatus.JustCompleted;
				}
			}
		}
		
		// Without a quest or an Animator the status stays NotComplete, and the null checks below
		// keep the switch from firing anything.
		switch( questStatus )
		{
		case EMissionQuestStatus.Complete:
			if ( Animator != null )
			{
				Animator.SetTrigger("Completed");
			}
			break;
			
		case EMissionQuestStatus.NotComplete:
			if ( Animator != null )
			{
				Animator.SetTrigger("NotCompleted");
			}
			break;
	
		case EMissionQuestStatus.JustCompleted:
			if ( Animator != null )
			{
				Animator.SetTrigger("JustCompleted");
			}
			break;
		}
		
		return questStatus;
	}
}
