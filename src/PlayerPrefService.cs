/*
 * Keeps achievement progress and leaderboard scores on the local machine in PlayerPrefs, as JSON
 * strings under two keys. ReadPrefsToCache decodes both strings into in-memory dictionaries, and
 * WriteCacheToPrefs encodes them back and saves. The sync methods load the caches on first use,
 * add IDs seen for the first time and copy stored values onto the components. Reports update the
 * caches and write at once, and the local player is identified by the OS user name. Like
 * DefaultGameService, it targets the Windows player; the manager takes the first matching
 * component, so component order decides which one runs.
 */
using System;
using CYRETIX;
using AmazonCommon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlayerPrefService : AchievementServicePlatform
{

    /// <summary>
    /// Maps achievement ID to stored progress. It stays null until the first read from PlayerPrefs,
    /// and ReportAchievement drops reports while it is null.
    /// </summary>
    Dictionary<string, double> m_AchCache;
    /// <summary>
    /// Maps leaderboard ID to name and score pairs. After a write, the lists are sorted with the
    /// highest score first, but they keep every entry; only the saved copy is trimmed.
    /// </summary>
    Dictionary<string, List<KeyValuePair<string, long>>> m_LeaderCache;

    /// <summary>
    /// How many top scores are written per board. The local user's best entry may be added after
    /// them as one extra.
    /// </summary>
    public int MaxLeaderBoardSize = 10;

    //Authenticate the user.
    public override void Authenticate()
    {
        //Check if user is already authenticated,
        //If not athenticate the user.
        Social.localUser.Authenticate(delegate (bool authenticated)
        {
            // Authentication indicates if the action succeded or failed.
            IsAuthenticated = authenticated;
        });
    }

    //Sync achievements
    public override void Sync(Hashtable achievements)
    {
        // Cache if not cached
        if (m_AchCache == null)
        {
            // ReadPrefsToCache rebuilds both caches, so a later SyncLeaderboards finds its cache
            // ready and skips reading.
            ReadPrefsToCache();
        }

       

        bool forceUpdate = false;
        foreach (DictionaryEntry entry in achievements)
        {
            Achievement achievement = entry.Value as Achievement;

            if (achievement == null)
                continue;

            // A new ID is stored with progress 0 and forces a write; a known ID copies its stored
            // progress onto the component.
            if (!m_AchCache.ContainsKey(achievement.ID))
            {
                m_AchCache.Add(achievement.ID, 0);
                forceUpdate = true;
            }
            else
            {
                achievement.PercentCompleted = m_AchCache[achievement.ID];
                if (achievement.ProgressChanged)
                {
                }

            }
        }

        if (forceUpdate)
        {
            WriteCacheToPrefs();
        }
    }

    //Sync leaderboards
    public override void SyncLeaderboards(Hashtable leaderboards)
    {
        // Cache if not cached
        if (m_LeaderCache == null)
        {
            ReadPrefsToCache();
        }

        bool forceCache = false;

        foreach (DictionaryEntry entry in leaderboards)
        {
            Leaderboard Leaderboard = entry.Value as Leaderboard;

            if (Leaderboard == null)
                continue;

            // The |= keeps the flag set once any board asks for a write, so every board is synced
            // before a single save.
            forceCache |= SyncLeaderboard(Leaderboard);
        }

        if (forceCache)
        {
            WriteCacheToPrefs();
        }
    }

    /// <summary>
    /// Returns true when the board is new and was seeded from OfflineEntries; in that case its
    /// Entries aren't filled on this call. A known board gets Entries copied from the cache in list
    /// order. Loaded is set on both paths.
    /// </summary>
    private bool SyncLeaderboard(Leaderboard l)
    {
        bool forceCache = false;

        if (!m_LeaderCache.ContainsKey(l.ID))
        {
            m_LeaderCache.Add(l.ID, new List<KeyValuePair<string, long>>());
            foreach (Leaderboard.LeaderboardEntry entry in l.OfflineEntries)
            {
                m_LeaderCache[l.ID].Add(new KeyValuePair<string, long>(entry.Name, entry.Score));
            }
            forceCache = true;
        }
        else
        {
            l.FirstEntry = 0;
            l.Entries = new Leaderboard.LeaderboardEntry[m_LeaderCache[l.ID].Count];

            for (int i = 0; i < m_LeaderCache[l.ID].Count; i++)
            {
                var boardEntry = m_LeaderCache[l.ID][i];
                l.Entries[i].Name = boardEntry.Key;
                l.Entries[i].Score = boardEntry.Value;

                // The local player is matched by OS user name, and PlayerRank is the zero-based
                // list index: with [(other, 500), (user, 300)] it becomes 1. If several entries
                // match, the last one wins.
                if (boardEntry.Key == Environment.UserName)
                {
                    l.PlayerRank = i;
                    l.PlayerEntry.Name = boardEntry.Key;
                    l.PlayerEntry.Score = boardEntry.Value;
                }


            }

        }

        l.Loaded = true;
        return forceCache;
    }

    //Reset all achievements
    public override void Reset()
    {
        // Both stored strings are cleared and the caches are rebuilt from them before Save writes
        // to disk.
        PlayerPrefs.SetString("Achievements", string.Empty);
        PlayerPrefs.SetString("Leaderboard", string.Empty);

        ReadPrefsToCache();

        PlayerPrefs.Save();
    }

    //Reports progress made against an achievement.
    public override void ReportAchievement(Achievement achievement)
    {
        if (m_AchCache == null)
        {
            // Not loaded yet.
            return;
        }

        if (m_AchCache.ContainsKey(achievement.ID))
        {
            // Progress never goes down: with 40 stored, a report of 25 keeps 40. IDs not in the
            // cache are not added, but the caches are still written.
            m_AchCache[achievement.ID] = Math.Max(m_AchCache[achievement.ID], achievement.PercentCompleted);
        }

        WriteCacheToPrefs();
    }

    //Reports score made agains leaderboard.
    public override void ReportScore(Leaderboard leaderboard)
    {
        if (m_LeaderCache.ContainsKey(leaderboard.ID))
        {
            // Each report appends a new pair, so one user can hold several entries; the write then
            // sorts them and trims the saved copy.
            m_LeaderCache[leaderboard.ID].Add(new KeyValuePair<string, long>(Environment.UserName, leaderboard.Score));
        }

        // SyncLeaderboard refreshes the component's Entries and PlayerRank from the cache, then
        // the write sorts, trims and saves.
        SyncLeaderboard(leaderboard);
        WriteCacheToPrefs();
    }

    //The platform this achievement service targets.
    public override RuntimePlatform TargetPlatform { get { return RuntimePlatform.WindowsPlayer; } }


    /// <summary>
    /// Expects Achievements as a JSON array of objects with name and progress. Leaderboard is an
    /// array of objects with a name and a scores array of name and score objects. Numbers are
    /// stored as strings, and items that aren't objects or lack the keys are skipped.
    /// </summary>
    void ReadPrefsToCache()
    {
        var json = PlayerPrefs.GetString("Achievements", string.Empty);
        ArrayList achList = MiniJSON.jsonDecode(json) as ArrayList;
        m_AchCache = new Dictionary<string, double>();
        if (achList != null)
        {
            foreach (var item in achList)
            {
                Hashtable h = item as Hashtable;
                if (h != null)
                {
                    if (h.ContainsKey("name") && h.ContainsKey("progress"))
                    {
                        var achName = h["name"] as string;
                        var achProgress = h["progress"] as string;
                        // double.Parse throws on a progress string it can't parse, and Add throws
                        // on a duplicate achievement name. Either exception leaves the method.
                        m_AchCache.Add(achName, double.Parse(achProgress));
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        var leaderjson = PlayerPrefs.GetString("Leaderboard", string.Empty);
        ArrayList leadersList = MiniJSON.jsonDecode(leaderjson) as ArrayList;
        m_LeaderCache = new Dictionary<string, List<KeyValuePair<string, long>>>();
        if (leadersList != null)
        {
            foreach (var item in leadersList)
            {
                Hashtable h = item as Hashtable;
                if (h != null)
                {
                    if (h.ContainsKey("name") && h.ContainsKey("scores"))
                    {
                        var leaderName = h["name"] as string;
                        var leaderScoresHashtableList = h["scores"] as ArrayList;
                        // Boards stored more than once under the same name are merged into one
                        // list.
                        if (!m_LeaderCache.ContainsKey(leaderName))
                        {
                            m_LeaderCache.Add(leaderName, new List<KeyValuePair<string, long>>());
                        }
                        foreach (var leaderScore in leaderScoresHashtableList)
                        {
                            Hashtable leaderScoreHash = leaderScore as Hashtable;
                            if (leaderScoreHash != null)
                            {
                                if (leaderScoreHash.ContainsKey("name") && leaderScoreHash.ContainsKey("score"))
                                {
                                    var leaderScoreName = leaderScoreHash["name"] as string;
                                    var leaderScoreScore = leaderScoreHash["score"] as string;
                                    m_LeaderCache[leaderName].Add(new KeyValuePair<string, long>(leaderScoreName, long.Parse(leaderScoreScore)));
                                }
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
    }

    void WriteCacheToPrefs()
    {
        ArrayList achList = new ArrayList();
        foreach (var ach in m_AchCache)
        {
            Hashtable hAch = new Hashtable();
            hAch.Add("name", ach.Key);
            hAch.Add("progress", ach.Value.ToString());
            achList.Add(hAch);
        }
        var json = MiniJSON.jsonEncode(achList);

        PlayerPrefs.SetString("Achievements", json);

        ArrayList leadersList = new ArrayList();
        foreach (KeyValuePair<string, List<KeyValuePair<string, long>>> item in m_LeaderCache)
        {
            item.Value.Sort(delegate (KeyValuePair<string, long> l1, KeyValuePair<string, long> l2)
            {
                // Negating the comparison sorts the highest score first: 300, 500, 100 becomes
                // 500, 300, 100. The sort is in place, so the cache lists are reordered too.
                return l1.Value.CompareTo(l2.Value) * -1;
            });

            Hashtable h = new Hashtable();
            h.Add("name", item.Key);
            int i = 0;
            bool hasUser = false;

            ArrayList leaderList = new ArrayList();
            for (i = 0; i < MaxLeaderBoardSize && i < item.Value.Count; i++)
            {
                var ach = item.Value[i];
                Hashtable hAch = new Hashtable();
                hAch.Add("name", ach.Key);
                hAch.Add("score", ach.Value.ToString());
                leaderList.Add(hAch);
                if (ach.Key == Environment.UserName)
                {
                    hasUser = true;
                }
            }
            // If the user isn't among the top entries, their first match after sorting, which is
            // their best score, is added at the end. With MaxLeaderBoardSize 10 and the user in
            // 14th place, eleven entries are saved.
            if (!hasUser)
            {
                for (i = 0; i < item.Value.Count; i++)
                {
                    var ach = item.Value[i];
                    if (ach.Key == Environment.UserName)
                    {
                        Hashtable leaderScore = new Hashtable();
                        leaderScore.Add("name", ach.Key);
                        leaderScore.Add("score", ach.Value.ToString());
                        leaderList.Add(leaderScore);
                        break;
                    }
                }

            }
            h.Add("scores", leaderList);
            leadersList.Add(h);
        }

        var leaderJson = MiniJSON.jsonEncode(leadersList);

        PlayerPrefs.SetString("Leaderboard", leaderJson);

        // Save writes PlayerPrefs to disk after both keys are set.
        PlayerPrefs.Save();
    }
}
