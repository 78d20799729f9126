/*
 * Holds the game's runtime options and tells listeners when they change. Most setters raise
 * OnOptionsChanged, while the graphics level raises its own OnGraphicsOptionsChanged event. The
 * graphics level is the only option saved, under the PlayerPrefs key "GraphicsLevel": LoadOptions
 * reads it and SaveOptions writes it and flushes it to disk. CheckGraphicsLevel uses a second flag
 * key to set the saved level to 0 once; calling it before LoadOptions means that first load sees
 * level 0.
 */
using System;
using UnityEngine;

public class GameOptions
{
	private bool m_unlimitedGrabBags = false;
	private bool m_godMode = false;
	private bool m_unlimitedAmmo = false;
	private bool m_fpsDisplay = false;
	private bool m_intensityDisplay = false;
	private bool m_hideHud = false;
	private bool m_moveStateDisplay = false;
	private bool m_spawnInfoDisplay = false;

	private int m_maxGrabBagLosses = 1;
	private bool m_struggle = true;
	private bool m_infected_blood_struggle = false;
	private bool m_rage_godMode = false;
    private bool m_checkPointDisplay = true;
    private float m_multiplierValue = 0.5f; 
    /// <summary>
    /// Both defaults take the screen size at the moment the instance is built; later screen changes
    /// do not update them, and their setters raise no event.
    /// </summary>
    private float m_defaultscreenWidth = Screen.width;
    private float m_defaultscreenHeight = Screen.height;
    private bool m_awarenessInfoDisplay= true;

    public int _GraphicsLevel = 1;  // Current Graphics level, read from PlayerPrefs. 
	
	public event System.Action OnOptionsChanged;
	public event System.Action OnGraphicsOptionsChanged;
	
	/// <summary>
	/// This setter does not notify listeners, unlike most of the option setters.
	/// </summary>
	public int MaxGrabBagLosses
	{
		get	{   return m_maxGrabBagLosses;  }
		set	{	m_maxGrabBagLosses = value;	}
	}
	
	public bool UnlimitedGrabBags
	{
		get	{	return false;	}
		set	{	m_unlimitedGrabBags = value; NotifyOptionsChanged(); }
	}
	
	public bool GodMode
	{
		get	{	return false;	}
		set	{	m_godMode = value; NotifyOptionsChanged(); }
	}

	/// <summary>
	/// The rage and infected-blood flags change without raising any event.
	/// </summary>
	public bool Rage_GodMode
	{
		get	{	return m_rage_godMode;	}
		set	{	m_rage_godMode = value; }
	}
	
	public bool Struggle
	{
		get	{	return true;	}
		set	{	m_struggle = value; NotifyOptionsChanged(); }
	}
	
	public bool InfectedBlood_Struggle
	{
		get	{	return m_infected_blood_struggle;	}
		set	{	m_infected_blood_struggle = value; }	
	}
	
	public bool UnlimitedAmmo
	{
		get	{ return false;	}
		set	{ m_unlimitedAmmo = value; NotifyOptionsChanged(); }	
	}
	
	public bool FPSDisplay
	{
		get	{	return m_fpsDisplay;	}
		set	{	m_fpsDisplay = value; NotifyOptionsChanged(); }
	}
	
	public bool IntensityDisplay
	{
		get	{	return m_intensityDisplay;	}		
		set	{	m_intensityDisplay = value; NotifyOptionsChanged();	}
	}
   
    public bool CheckPointDisplay
    {
        get { return m_checkPointDisplay; }
        set { m_checkPointDisplay = value; NotifyOptionsChanged(); }
    }
	public bool HideHud
	{
		get	{	return m_hideHud; }		
		set	{ m_hideHud = value; NotifyOptionsChanged(); }
	}
	
	public bool MoveStateDisplay
	{
		get {	return m_moveStateDisplay;	}		
		set {	m_moveStateDisplay = value; NotifyOptionsChanged(); }
	}
	
	public bool SpawnInfoDisplay
	{
		get {	return m_spawnInfoDisplay;	}		
		set {	m_spawnInfoDisplay = value; NotifyOptionsChanged(); }
	}

    public bool AwarenessInfoDisplay
    {
        get { return m_awarenessInfoDisplay; }
        set { m_awarenessInfoDisplay = value; NotifyOptionsChanged(); }
    }


    /// <summary>
    /// Defaults to 0.5; changes raise the general options event, not the graphics one.
    /// </summary>
    public float ResolutionMultiplier
    {
        get { return m_multiplierValue; }
        set { m_multiplierValue = value; NotifyOptionsChanged(); }
    }

    public float DefaultScreenWidth
    {
        get { return m_defaultscreenWidth;}
        set { m_defaultscreenWidth = value; }
    }

    public float DefaultScreenHeight
    {
        get { return m_defaultscreenHeight; }
        set { m_defaultscreenHeight = value; }
    }

    /// <summary>
    /// This is the only setter that raises OnGraphicsOptionsChanged instead of OnOptionsChanged.
    /// </summary>
    public int GraphicsLevel
    {
        get { return _GraphicsLevel; }
        set { _GraphicsLevel = value; NotifyGraphicsOptionsChanged(); }
    }

    /// <summary>
    /// defaultVal is returned when the key has never been stored.
    /// </summary>
    public static int GetGraphicsPref(int defaultVal)
    {
        return PlayerPrefs.GetInt("GraphicsLevel", defaultVal);
    }

    public static void SetGraphicsPref(int val)
    {
        PlayerPrefs.SetInt("GraphicsLevel", val);
    }

    /// <summary>
    /// Returns 0 until SetGraphicsLevelCheckPref has stored 1, which marks the one-time reset as
    /// done.
    /// </summary>
    public static int GetGraphicsLevelCheckPref()
    {
        return PlayerPrefs.GetInt("GraphicsLevelCheck", 0);
    }

    public static void SetGraphicsLevelCheckPref()
    {
        PlayerPrefs.SetInt("GraphicsLevelCheck", 1);
    }

    protected void NotifyGraphicsOptionsChanged()
    {
        // The null check skips raising the event when nobody is subscribed.
        if (OnGraphicsOptionsChanged != null)
            OnGraphicsOptionsChanged();
    }

    protected void NotifyOptionsChanged() 
	{
        if (OnOptionsChanged != null)
            OnOptionsChanged();
	}

    public void LoadOptions()
    {
        // The current level is the fallback, so with nothing stored the level stays 1, the field
        // default, yet the setter still raises the graphics event.
        GraphicsLevel = GetGraphicsPref(GraphicsLevel);
    }

    public void SaveOptions()
    {
        SetGraphicsPref(GraphicsLevel);
        // SetInt may keep the value only in memory; Save writes the preferences to disk.
        PlayerPrefs.Save();
    }

    public static void CheckGraphicsLevel()
    {
        // The body runs once: while the flag is 0 the stored level is set to 0, then the flag
        // becomes 1.
        if (GetGraphicsLevelCheckPref() == 0)
        {
            int graphicsLevel = 0;
            SetGraphicsPref(graphicsLevel);
            SetGraphicsLevelCheckPref();
        }
    }
}
