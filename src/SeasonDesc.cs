using UnityEngine;

/// <summary>
/// build the 'Seasons' as assetbundles, or as resources. So they are completely indepedent from one another
/// </summary>
[CreateAssetMenu(menuName="Desc/Season/Season")]
public class SeasonDesc : Desc 
{
	/// <summary>
	/// These defaults apply only to newly created assets. Existing assets keep their own serialized
	/// values.
	/// </summary>
	public string SeasonNameLoc		= "Season 1";
	public string SeasonDescLoc		= "This is a season full of episodes about escaping the zombie horde";
	public string AssetBundleURL	= string.Empty;
	public string SeasonIAPName		= string.Empty;

	/// <summary>
	/// Starts as an empty array so loops over it need no null check.
	/// </summary>
	public EpisodeDesc[] Episodes 	= new EpisodeDesc[0];
}
