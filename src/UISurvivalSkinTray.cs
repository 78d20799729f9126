/*
 * Keeps a list of cloned panel objects placed in a grid, and shows or hides its UI panel depending
 * on whether that list is empty. Refresh only destroys the current clones and empties the list.
 */
using UnityEngine;
using System;
using Rust;
using Rust.UI;
using System.Collections.Generic;
using UnityEngine.UI;

[Obsolete("Class is obsolete")]
public class UISurvivalSkinTray : MonoBehaviour
{
	[SerializeField] private EEquipmentSlot		        SlotFilter;
	[SerializeField] private UISurvivalItemPanel 	    ButtonTemplate;
	[SerializeField] private GridLayoutGroup			GridTray;
    [SerializeField] private UIScreen_Survival          m_survivalScreen;

    public SurvivalDesc                                 SurvivalDesc { get; set; }

	private bool										Showing 	= false;
    private Rust.UI.UIPanel                             m_panel;
    
    public Rust.UI.UIPanel Panel
    {
        get {
            // The panel is looked up on first use and cached.
            m_panel = m_panel ?? GetComponent<Rust.UI.UIPanel>();
            return m_panel;
        }
    }

    List<GameObject> Buttons 					                = new List<GameObject>();
		
	public void ShowConditional() {
		// With no buttons, the panel is hidden immediately.
		if (Buttons.Count > 0) {
			Show();
		} else {
			Hide(true);
		}
	}
	
	public void Show() {
        if (Panel != null) {
            Panel.Unhide();
        }
	}
	
	public void Hide(bool immediate = false) {
        if (Panel != null) {
            Panel.Hide(immediate);
        }
	}
	
	public void Clear() {
		foreach (GameObject go in Buttons) {
			Destroy(go);
		}
		Buttons.Clear();
	}
	
	public void Refresh() {
		Clear();
	}
	
	private void CreateButton(SkinDesc characterDesc, bool selected) {
		GameObject go   			  = GameObject.Instantiate(ButtonTemplate.gameObject);
		if (go != null) {
			// Passing false keeps the clone's local layout values instead of preserving its world
			// position under the grid.
			go.GetComponent<RectTransform>().SetParent(GridTray.transform, false);
			UISurvivalItemPanel panel = go.GetComponent<UISurvivalItemPanel>();
			if (panel != null) {
				if (selected) {
					panel.OnSelect();
				}
                // Clicks on the panel send their messages to the survival screen object.
                panel.MessageReciever = m_survivalScreen.gameObject;
			}
			Button b = go.GetComponent<Button>();
			if (b != null) {
				b.interactable = true;
			}
				
			Buttons.Add (go);
		}
	}
}
