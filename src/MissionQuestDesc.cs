/*
 * Describes one quest as an asset: its type, subtype, icon, target amount, name and description
 * IDs, and skip settings, all serialized and exposed read-only. The quest keeps no progress
 * itself. Completion is judged against a MissionSave passed in, by comparing its Progress with
 * TargetAmount, and subclasses can override the virtual checks.
 */
using System;
using UnityEngine;

/// <summary>
/// Base class for mission quests
/// </summary>
[CreateAssetMenu(menuName = "Desc/Missions/Quests/Generic")]
public class MissionQuestDesc : Desc
{
    [SerializeField]
    protected EMissionQuestType m_questType;
    [SerializeField]
    protected EMissionQuestSubType m_questSubType;

    [SerializeField]
    [ResourcePathString]
    protected string m_questIcon;

    /// <summary>
    /// Progress needed to complete; with the default of 1, any Progress of 1 or more counts as
    /// done.
    /// </summary>
    [SerializeField]
    protected int m_targetAmount = 1;

    [SerializeField]
    protected string m_questNameID = "Quest";
    [SerializeField]
    protected string m_questDescriptionID = "QuestDesc";

    [SerializeField]
    protected bool m_resetAtStart;

    [SerializeField]
    protected bool m_canSkip;
    [SerializeField]
    protected int m_skipCost = 1000;
	
	
	public MissionQuestDesc()
	{
	}

    public EMissionQuestType QuestType
    {
        get { return m_questType; }
    }

    public EMissionQuestSubType QuestSubType
    {
        get { return m_questSubType; }
    }

    public int TargetAmount
    {
        get { return m_targetAmount; }
    }

    public string QuestNameID
    {
        get { return m_questNameID; }
    }

    public string QuestDescriptionID
    {
        get { return m_questDescriptionID; }
    }

    public string QuestIcon
    {
        get { return m_questIcon; }
    }

    public bool ResetAtStart
    {
        get { return m_resetAtStart; }
    }

    public bool CanSkip
    {
        get { return m_canSkip; }
    }

    public int SkipCost
    {
        get { return m_skipCost; }
    }

    /// <summary>
    /// Same test as the base CheckIfComplete, but as a bool and not virtual, so subclass overrides
    /// don't change it; e.g. target 5 with Progress 5 gives true, Progress 4 gives false.
    /// </summary>
    public bool IsComplete(MissionSave saveData)
    {
        if (saveData.Progress >= TargetAmount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks if complete.
    /// </summary>
    /// <returns><c>true</c>, if the quest is complete, <c>false</c> otherwise.</returns>
    /// <param name="saveData">Save data.</param>
    public virtual EMissionQuestStatus CheckIfComplete(MissionSave saveData)
    {
        if (saveData.Progress >= TargetAmount)
        {
            return EMissionQuestStatus.Complete;
        }

        return EMissionQuestStatus.NotComplete;
    }

    /// <summary>
    /// The base version always reports NotComplete and never reads saveData.
    /// </summary>
    public virtual EMissionQuestStatus UpdateCompletionStatus(MissionSave saveData)
    {
        return EMissionQuestStatus.NotComplete;
    }

    /// <summary>
    /// Sets Progress to exactly TargetAmount, so IsComplete and the base CheckIfComplete then
    /// report the quest as complete.
    /// </summary>
    public virtual void SetCompleted(MissionSave saveData)
    {
        saveData.Progress = TargetAmount;
    }
}
