/// <summary>
/// The survival run's encounter intensity: EnvironmentManager sets it at the start and raises it as
/// chunks are passed; OverrideIntensity replaces it while the intensity display option is on.
/// </summary>
public static class EncounterManager
{
	public static int Intensity = 1;
	public static int OverrideIntensity = 1;
}
