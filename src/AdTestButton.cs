/*
 * Button handlers that ask the AdManager singleton to cache or show an ad, and load another scene
 * by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AdTestButton : MonoBehaviour {

void Start () {
}


void Update() {
}

public void OnRequestAdInstance(){
}

public void OnCacheAd(){
        AdManager.Instance.Cache();
}

public void OnShowAd(){
        AdManager.Instance.ShowVideo();
}

public void GoToOtherScene(){
	//Load the  other scene
	SceneManager.LoadScene("SampleScene1");
}
}
