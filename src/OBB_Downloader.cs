/*
 * Every frame, the code checks whether the main Android expansion (OBB) file is present and then
 * loads the scene named in NextLevelToLoad after one second. On Android, it deletes old main OBBs
 * once and starts the Google Play download once if no main OBB is found, logging on later frames
 * until the file appears. Off Android, the download counts as complete at once. Errors from the
 * delete and fetch calls are logged and not retried, because their flags are set before each call.
 */
using UnityEngine;
using System.Collections;

public class OBB_Downloader : MonoBehaviour 
{
    string m_expansionFilePath;
    public bool DeletedOldOBBs { get; private set; }
    public bool DownloadStarted { get; private set; }
    public bool DownloadComplete { get; private set; }
    public bool LoadingNextLevel { get; private set; }
    public string ExpansionFilePath
    {
        get
        {
            // Only a non-null path is cached, so a failed lookup is repeated on each read until it
            // returns a path.
            if (this.m_expansionFilePath == null)
            {
                this.m_expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
            }
            return this.m_expansionFilePath;
        }
    }
    public string NextLevelToLoad;

    void Update()
    {
        if (GooglePlayDownloader.RunningOnAndroid() && this.DownloadComplete == false)
        {
            
            string expPath = GooglePlayDownloader.GetExpansionFilePath();
            if (this.ExpansionFilePath == null)
            {
                print("No appropriate expansion file path found");
            }
            else
            {   
                if (this.DeletedOldOBBs == false)
                {
                    this.DeletedOldOBBs = true;
                    try
                    {
                        GooglePlayDownloader.DeleteOldMainOBBs(this.ExpansionFilePath);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex, this);
                    }
                }

                string mainPath = GooglePlayDownloader.GetMainOBBPath(this.ExpansionFilePath);
                if (mainPath == null)
                {
                    print("Main OBB is not installed");
                    if (this.DownloadStarted == false)
                    {
                        this.DownloadStarted = true; 
                        try
                        {
                            GooglePlayDownloader.FetchOBB();
                        }
                        catch (System.Exception ex)
                        {
                            Debug.LogException(ex, this);
                        }
                    }
                    else
                    {
                        print("Download in progress");
                    }
                }
                else
                {
                    print("Main OBB Path: " + mainPath);
                    // Once set, the Android branch is skipped on every later frame.
                    this.DownloadComplete = true;
                }
                
            }
        }
        else
        {
            this.DownloadComplete = true;
        }

        if (this.DownloadComplete == true)
        {
            // LoadingNextLevel is set in the coroutine's first step, which runs inside
            // StartCoroutine, so only one load starts.
            if (this.LoadingNextLevel == false)
            {
                if (string.IsNullOrEmpty(this.NextLevelToLoad) == false)
                {
                    // The coroutine is started by its name string, so renaming LoadNextLevel would
                    // break this call.
                    this.StartCoroutine("LoadNextLevel");
                }
            }
        }
    }
    IEnumerator LoadNextLevel()
    {
        this.LoadingNextLevel = true;
        yield return new WaitForSeconds(1.0f);
        Application.LoadLevel(this.NextLevelToLoad);
    }
}
