/*
 * Expires episodes that were unlocked by watching ads. Each frame, unless the player owns the
 * remove-ads purchase, it checks seven episodes. An episode is expired when its own purchase flag
 * is not 1 and its stored ad-watch timestamp is earlier than the current local time. Expiring
 * deletes the ad-granted purchase key, sets the episode's script save value to 0, sets a per-level
 * removeFromChunk flag and saves the game data.
 */
using UnityEngine;
using System;

public class EpisodesAdsManager : MonoBehaviour {

    /// <summary>
    /// Episode descriptors, one per ad-unlockable episode: DescID builds the EPISODE_ save key and
    /// levelName builds the removeFromChunk key.
    /// </summary>
    public EpisodeDesc GiveEpisodeS02E01;
    public EpisodeDesc GiveEpisodeS02E02;
    public EpisodeDesc GiveEpisodeS02E03;
    public EpisodeDesc GiveEpisodeS02E04;
    public EpisodeDesc GiveEpisodeS02E05;
    public EpisodeDesc GiveEpisodeS01E02;
    public EpisodeDesc GiveEpisodeS01E03;
    /// <summary>
    /// Suffixes of the per-player purchase keys that record an ad unlock; each must match the
    /// EpisodeDesc field of the same episode, since both are used together when that episode
    /// expires.
    /// </summary>
    public string AdEpisodeKeyS02E1;
    public string AdEpisodeKeyS02E2;
    public string AdEpisodeKeyS02E3;
    public string AdEpisodeKeyS02E4;
    public string AdEpisodeKeyS02E5;
    public string AdEpisodeKeyS01E2;
    public string AdEpisodeKeyS01E3;

    void Start () {
	    
    }
	
    // Update is called once per frame
    void Update () {
        // Runs every frame, so the checks repeat for as long as their conditions hold.
        CheckIfNeedReWatch();
    }

    private void CheckIfNeedReWatch()
    {
        // Purchase keys are scoped per player as SpecialUniqueID + "-Purchased-" + product key,
        // and GetInt returns 0 for a missing key, so only a stored 1 counts as bought; owning
        // remove-ads skips every expiry check below.
        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
        {
            return;
        }

        // Cached only for reading the timestamps; the writes still go through
        // GameData.Instance.PlayerData.
        PlayerSaveData playerData = GameData.Instance.PlayerData;
 
        // Expires only if the episode was not bought outright and its timestamp has passed: with a
        // timestamp of 10:00 the block runs at 10:05 and is skipped at 9:55.
        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e01") != 1 && playerData.WatchAdsEpisodeTimeStamp_S02_E01 < DateTime.Now)
        {           
            // The deleted key, the zeroed EPISODE_ value and the removeFromChunk flag are all
            // persisted together by the Save call that ends each block.
            PlayerPrefs.DeleteKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKeyS02E1);
            GameData.Instance.PlayerData.SetScriptSaveValue("EPISODE_" + GiveEpisodeS02E01.DescID, 0);
            PlayerPrefs.SetInt(GiveEpisodeS02E01.levelName + "removeFromChunk", 1);
            GameData.Instance.Save();
        }
        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e02") != 1  && playerData.WatchAdsEpisodeTimeStamp_S02_E02 < DateTime.Now)
        {            
            PlayerPrefs.DeleteKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKeyS02E2);
            GameData.Instance.PlayerData.SetScriptSaveValue("EPISODE_" + GiveEpisodeS02E02.DescID, 0);
            PlayerPrefs.SetInt(GiveEpisodeS02E02.levelName + "removeFromChunk", 1);
            GameData.Instance.Save();
        }

        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e03") != 1  && playerData.WatchAdsEpisodeTimeStamp_S02_E03 < DateTime.Now)
        {           
            PlayerPrefs.DeleteKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKeyS02E3);
            GameData.Instance.PlayerData.SetScriptSaveValue("EPISODE_" + GiveEpisodeS02E03.DescID, 0);
            PlayerPrefs.SetInt(GiveEpisodeS02E03.levelName + "removeFromChunk", 1);
            GameData.Instance.Save();
        }

        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e04") != 1  && playerData.WatchAdsEpisodeTimeStamp_S02_E04 < DateTime.Now)
        {            
            PlayerPrefs.DeleteKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKeyS02E4);
            GameData.Instance.PlayerData.SetScriptSaveValue("EPISODE_" + GiveEpisodeS02E04.DescID, 0);
            PlayerPrefs.SetInt(GiveEpisodeS02E04.levelName + "removeFromChunk", 1);
            GameData.Instance.Save();
        }

        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e05") != 1  && playerData.WatchAdsEpisodeTimeStamp_S02_E05 < DateTime.Now)
        {            
            PlayerPrefs.DeleteKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKeyS02E5);
            GameData.Instance.PlayerData.SetScriptSaveValue("EPISODE_" + GiveEpisodeS02E05.DescID, 0);
            PlayerPrefs.SetInt(GiveEpisodeS02E05.levelName + "removeFromChunk", 1);
            GameData.Instance.Save();
        }

        // The season-one episodes follow the same pattern but check product keys with a different
        // naming form.
        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.episode2") != 1  && playerData.WatchAdsEpisodeTimeStamp_S01_E02 < DateTime.Now)
        {            
            PlayerPrefs.DeleteKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKeyS01E2);
            GameData.Instance.PlayerData.SetScriptSaveValue("EPISODE_" + GiveEpisodeS01E02.DescID, 0);
            PlayerPrefs.SetInt(GiveEpisodeS01E02.levelName + "removeFromChunk", 1);
            GameData.Instance.Save();
        }

        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.episode3") != 1  && playerData.WatchAdsEpisodeTimeStamp_S01_E03 < DateTime.Now)
        {
            
            PlayerPrefs.DeleteKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKeyS01E3);
            GameData.Instance.PlayerData.SetScriptSaveValue("EPISODE_" + GiveEpisodeS01E03.DescID, 0);
            PlayerPrefs.SetInt(GiveEpisodeS01E03.levelName + "removeFromChunk", 1);
            GameData.Instance.Save();
        }
    }
}
