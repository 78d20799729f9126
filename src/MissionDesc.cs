/*
 * Mission asset that extends RewardDesc with an icon path, name and description IDs, and an
 * ordered, serialized list of quests. The list is read-only from outside, through QuestCount and
 * an index valid from 0 to QuestCount - 1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Missions/Mission")]
public class MissionDesc : RewardDesc 
{
	[ResourcePathString]
	public string MissionIcon;

    public string MissionNameID = "Mission";
    public string MissionDescriptionID = "MissionDesc";

    [SerializeField]
    protected List<MissionQuestDesc> m_quests = new List<MissionQuestDesc>();
	
	public int QuestCount
	{
		get
		{
            return m_quests.Count;
		}
	}
	
	public MissionQuestDesc this[int idx]
	{
		get
		{
			return m_quests[idx];
		}
	}
}
