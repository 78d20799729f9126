using System;
using System.Collections;
using UnityEngine;

namespace CYRETIX
{
    //Handles the Online Service instances, sketches and data.
    [AddComponentMenu("Achievement Manager/Achievement Service Manager")]
    public sealed class AchievementsServiceManager : MonoBehaviour
    {
        // Singleton
        static AchievementsServiceManager _instance = null;

        // Achievements will sign in to the currently active service
        public static Hashtable Achievements { get; private set; }

        // Leaderbors will sign in to the currently active service
        public static Hashtable Leaderboards { get; private set; }

        // Current Online Service attached to the AchievementsServiceManager GameObject
        public static AchievementServicePlatform CurrentOnlineService { get; private set; }

        /// <summary>
        /// When set, this field is never read in the code shown; the service is always chosen by
        /// matching Application.platform.
        /// </summary>
        public AchievementServicePlatform EditorServicePlatformOverride;

        // Sign-in on start
        public bool autoSingIn = true;

        // Singelton
        public static AchievementsServiceManager Instance { get { return _instance; } }

        /// <summary>
        /// Runs before any Start, so Instance is already set when owner components call into it
        /// from Start.
        /// </summary>
        void Awake()
        {
            //Makes this GameObject persistent across scenes.
            DontDestroyOnLoad(gameObject);

            // FindObjectsOfType also counts this object, so a second manager loaded in a later
            // scene sees two and destroys itself, leaving the first one as the singleton.
            if (HasMultipleInstances())
            {
                // The short delay lets this frame finish before the duplicate goes away; _instance
                // is not touched, so the earlier manager stays active.
                Destroy(gameObject, 0.15f);
            }
            else
            {
                //Set this instance as a singleton.
                _instance = this;

                //Load Online services
                LoadAttachedOnlineServices();

                // Load
                Load();

                // Sign-in is delayed by 0.25 s, so the sync below runs while the service is still
                // unauthenticated.
                if (autoSingIn) Invoke("SignIn", 0.25f);

                // Sync
                SyncWithLocalData();
            }
        }

        //Manually signs in to Online services. Only needed
        //if autosigning in was turned off.
        public void SignIn()
        {
            // The lookup runs again here so a manual call still finds a service; an earlier match
            // is kept when nothing matches.
            LoadAttachedOnlineServices();
            if (CurrentOnlineService)
            {
                try
                {
                    CurrentOnlineService.Authenticate();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            else
            {
                Debug.LogWarning("No Online Service Found");
            }
        }

        //Loads Achievements and Leaderboards
        public void Load()
        {
            // Achievements
            LoadAchievements();

            // Leaderboards
            LoadLeaderboards();
        }

        //Loads Achievements from child GameObjects.
        private void LoadAchievements()
        {
            // Locates all Achievements from child game objects.
            var achievements = GetComponentsInChildren<Achievement>();

            // Cache the Achievements in a hastable for faster access
            if (Achievements != null)
            {
                // The tables are static and outlive scenes, so they are cleared rather than
                // replaced, keeping any reference held elsewhere valid.
                Achievements.Clear();
            }
            else
            {
                Achievements = new Hashtable();
            }

            // Achievements are keyed by ID; a duplicate ID throws in Add, is caught, and the first
            // one found wins.
            foreach (var achievement in achievements)
            {
                try
                {
                    Achievements.Add(achievement.ID, achievement);
                }
                catch
                {
                    if (Application.isPlaying)
                    {
                        // Repeated achievements(based on AchievementID) can cause 
                        // a lot of errors, so the errors will show up only in
                        // playmode, but not when the game is running
                        Debug.LogError("Already contains achievement: " + achievement.ID);
                    }
                }
            }
        }

        //Loads Leaderboards attached to this GameObject.
        private void LoadLeaderboards()
        {
            // Locates all Leaderboards attached to this game object.
            var leaderbords = GetComponents<Leaderboard>();

            // Cache the Leaderboards in a hastable for faster access
            if (Leaderboards != null)
            {
                Leaderboards.Clear();
            }
            else
            {
                Leaderboards = new Hashtable();
            }

            foreach (Leaderboard leaderbord in leaderbords)
            {
                // No guard here: two Leaderboard components with the same ID make Add throw and
                // stop the load.
                Leaderboards.Add(leaderbord.ID, leaderbord);
            }
        }

        //Checks whether all Leaderboards have been loaded
        public bool LeaderboardsReady()
        {
            var leaderbords = GetComponents<Leaderboard>();

            // With no Leaderboard components this returns false, so a wait on it never ends when
            // none are attached.
            if (leaderbords.Length > 0)
            {
                foreach (var leaderbord in leaderbords)
                {
                    if (!leaderbord.Loaded)
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        //Syncs Leaderboards Alone
        public void SyncLeaderboards()
        {
            try
            {
                // This throws a NullReferenceException when no service matched the platform; the
                // exception is logged and not rethrown.
                CurrentOnlineService.SyncLeaderboards(Leaderboards);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        // Syncs Achievements and Leaderboards with the
        // state of the Online Service, after service was
        // attached.
        private void SyncWithLocalData()
        {
            try
            {
                // Achievements are synced before leaderboards; if Sync throws, SyncLeaderboards is
                // skipped as well.
                CurrentOnlineService.Sync(Achievements);
                CurrentOnlineService.SyncLeaderboards(Leaderboards);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        //Resets achievement progress.
        public void Reset()
        {
            if (CurrentOnlineService != null)
            {
                //Tell the attached Online Service to reset all achievements.
                CurrentOnlineService.Reset();
            }

            //Reset all children Achievements. Reloads achievements back to default.
            LoadAchievements();

            //Reloads leaderboards back to default.
            LoadLeaderboards();
        }

        //Load,Searches and caches Online Service.
        private void LoadAttachedOnlineServices()
        {
            var services = GetComponents<AchievementServicePlatform>();

            for (int i = 0; i < services.Length; i++)
            {
                // The first attached service whose TargetPlatform equals the running platform
                // wins, so component order decides between two Windows services.
                if (services[i].TargetPlatform == Application.platform)
                {
                    Debug.Log("Got Platfom: " + services[i].TargetPlatform);

                    CurrentOnlineService = services[i];
                    break;
                }
            }
        }

        //Makes sure there is only one instance.
        private bool HasMultipleInstances()
        {
            AchievementsServiceManager[] array = (AchievementsServiceManager[])FindObjectsOfType(typeof(AchievementsServiceManager));
            if (array.Length > 1)
            {
                Debug.LogError("Only one instance of Achievement Manager must exist. Please delete any additional instances.");
                return true;
            }

            return false;
        }

        // Reports achievement progress to the attached Online Service
        public void ReportProgress(Achievement achievement)
        {
            // With no matching service the report is skipped. Reports made before sign-in
            // finishes are dropped, not queued.
            if (CurrentOnlineService != null && CurrentOnlineService.IsAuthenticated)
            {
                CurrentOnlineService.ReportAchievement(achievement);
            }
        }

        // Reports score to the attached Online Service
        public void ReportScore(Leaderboard leaderboard)
        {
            if (CurrentOnlineService != null && CurrentOnlineService.IsAuthenticated)
            {
                CurrentOnlineService.ReportScore(leaderboard);
            }
        }

        // Assigns an Achievement to an object.
        // obsolete use Achievement.Owner instead
        public void SetAchievementOwnership(string id, GameObject requester)
        {
            // Hashtable returns null for a missing key, so an unknown id gives null and reaches
            // the warning branch.
            Achievement achievement = (Achievement)Achievements[id];
            if (achievement)
            {
                achievement.Owner = requester;
            }
            else
            {
                Debug.LogWarning("Achievement not found: " + id);
            }
        }

        // Assigns a Leaderboard to an object.
        // obsolete use  Leaderboard.Owner instead
        public void SetLeaderboardOwnership(string id, GameObject requester)
        {
            Leaderboard achievement = (Leaderboard)Leaderboards[id];
            // Unlike achievements, an unknown leaderboard id is ignored silently.
            if (achievement)
            {
                achievement.Owner = requester;
            }
        }
    }
}
