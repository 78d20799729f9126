/*
 * Replaces this button's click listeners with one that finds the store screen and sets its
 * category filter from SeasonToOpen by enum name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIScreen_StoreItemSeason : MonoBehaviour
{
	public string SeasonToOpen;

	private void OnEnable()
	{
		Debug.Log("Season1 button");
		gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
		gameObject.GetComponent<Button>().onClick.AddListener(() => {
			UIScreen_Store store = (UIScreen_Store)FindObjectOfType(typeof(UIScreen_Store));
			store.OnSetFilter(SeasonToOpen);
		});
	}
}
