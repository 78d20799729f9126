/*
 * Groups missions into a set asset with an icon and name and description IDs. Missions starts as
 * an empty array, so an unfilled set yields no missions when looped over.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Missions/MissionSet")]
public class MissionSetDesc : Desc 
{
	[ResourcePathString]
	public string MissionSetIcon;
	
    public string MissionSetNameID = "MissionSet";
    public string MissionSetDescriptionID = "MissionSetDesc";

	public MissionDesc[] Missions = new MissionDesc[0];
}
