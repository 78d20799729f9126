/*
 * One live UI screen is held, and game notifications are relayed to subscribers. TransitionScreen
 * instantiates a screen prefab from Resources by path and destroys the previous screen, except
 * when the new path is the loading screen. In that case, the old screen is left in place and its
 * reference is replaced. The Update methods raise their event or action only when something is
 * subscribed. Start wires ContinueToRunEvent to open the continue-to-run screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIManager : MonoBehaviour 
{
    public UIScreenList m_screenList;

    public delegate void OnPlayerStateChanged(string stateName);
    public delegate void OnWeaponChanged(EWeaponType weaponType);

    public event OnWeaponChanged WeaponChanged;
    public event OnPlayerStateChanged PlayerStateChanged;
    /// <summary>
    /// This is a public field, so assigning it with = elsewhere replaces the transition that Start
    /// adds.
    /// </summary>
    public Action ContinueToRunEvent;
    public Action GameOverEvent;
    public Action LevelCompleteEvent;
    public Action FadeInScreenEvent;
    public Action FadeOutScreenEvent;
       
    public string CurrentPath { get; protected set; }
    GameObject m_currentScreen;

    void Start()
    {
        ContinueToRunEvent += () => TransitionScreen(m_screenList.m_continueToRunScreenPath);
    }
    public void SpawnMainMenu()
    {
        this.TransitionScreen(m_screenList.m_mainMenuScreenPath);
    }
    

    public void FadeOutScreen()
    {
        this.FadeScreen(false);
        if (this.FadeOutScreenEvent != null)
        {
            this.FadeOutScreenEvent();
        }
    }
    public void FadeInScreen()
    {
        this.FadeScreen(true);
        if (this.FadeInScreenEvent != null)
        {
            this.FadeInScreenEvent();
        }
    }
    void FadeScreen(bool FadeIn)
    {        
        // Fading is an on/off toggle of the current screen and needs a screen already created by
        // TransitionScreen.
        m_currentScreen.SetActive(FadeIn);
    }
    public void TransitionScreen(string screenPath)
    {   
        // An empty path still destroys the current screen but creates none and leaves CurrentPath
        // unchanged.
        if (m_currentScreen != null && screenPath != m_screenList.m_loadingScreenPath)
        {
            GameObject.Destroy(m_currentScreen);
        }
        if (!string.IsNullOrEmpty(screenPath))
        {
            CurrentPath = screenPath;
            // Resources.Load returns null for a path with no matching asset, so the path must name
            // a GameObject prefab under Resources.
            m_currentScreen = GameObject.Instantiate(Resources.Load(screenPath, typeof(GameObject))) as GameObject;
        }
    }
  
    public void UpdatePlayerStateDisplay(string stateName)
    {
        if (this.PlayerStateChanged != null)
        {
            this.PlayerStateChanged(stateName);
        }
    }
    public void UpdateWeapon(EWeaponType weaponType)
    {
        if (this.WeaponChanged != null)
        {
            this.WeaponChanged(weaponType);
        }
    }
    public void UpdateOnGameOver()
    {
        if (this.GameOverEvent != null)
        {
            this.GameOverEvent();
        }
    }
    public void UpdateOnContinueToRun()
    {
        if (this.ContinueToRunEvent != null)
        {
            this.ContinueToRunEvent();
        }        
    }
    public void UpdateOnLevelComplete()
    {
        if (this.LevelCompleteEvent != null)
        {
            this.LevelCompleteEvent();
        }        
    }
}
