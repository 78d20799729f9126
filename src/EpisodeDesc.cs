/*
 * Describes one episode as a reward asset that can be created from Unity's asset menu, holding
 * icon resource paths, display text, a level name, a purchase name and an unlock preference key.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Season/Episode")]
public class EpisodeDesc : RewardDesc
{
    /// <summary>
    /// Marked as a resource path, like the cash and experience icon fields below.
    /// </summary>
    [ResourcePathString]
    public string m_iconPath;
    public string nameLoc = "Episode 1";
    public string shortDescLoc = "Escape the zombies";
    public string longDescLoc = "You have to escape the zombies because they will kill you.";
    public string levelName = "Episode5";

    public string iapName = string.Empty;

    [ResourcePathString]
    public string CashIcon = string.Empty;

    [ResourcePathString]
    public string ExperienceIcon = string.Empty;

    public string UnlockPrefString = string.Empty;

}
