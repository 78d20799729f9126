/// <summary>
/// String constants holding scene names for the main menu, episodes 1, 2 and 5, and a survival
/// prototype.
/// </summary>
public static class SceneNames
{
    public const string MAIN_MENU_SCENE = "SurvivalLevel_GD_All";
    public const string EPISODE1 = "Episode_1";
    public const string EPISODE2 = "Episode_2";
    public const string EPISODE5 = "Episode_5";
    public const string SURVIVAL_PROTOTYPE = "SurvivalLevel";
}
