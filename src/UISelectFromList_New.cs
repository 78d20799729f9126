using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Inspector data for one list entry.
/// </summary>
[System.Serializable]
public class UIEntryData
{
	[ResourcePathString]
	public string Label;
	[ResourcePathString]
	public string Sprite;
	public bool DefaultSelected;
	public bool Locked;
}

/// <summary>
/// A list of selectable buttons laid out under a GridLayoutGroup child. The button lists are
/// rebuilt from the grid's children.
/// </summary>
public class UISelectFromList_New : MonoBehaviour
{
	/// <summary>
	/// Text regarding the choice selected
	/// </summary>
	public Text Label;

	/// <summary>
	/// Find the grid layout used to display the buttons
	/// </summary>
	void Awake()
	{
		// GridObject must exist before Start and AddButtonToList use it. Items added before Awake
		// would find it null.
		GridObject = GetComponentInChildren<GridLayoutGroup>();
	}

	/// <summary>
	/// STart displaying and running the UI from the list
	/// </summary>
	void Start()
	{
		RefreshData();
	}

	/// <summary>
	/// Create a new view screen using a previously created object.
	/// </summary>
	/// <param name="Name"></param>
	/// <param name="ViewSample"></param>
	/// <returns></returns>
	public static UISelectFromList_New CreateView(string Name, UISelectFromList_New ViewSample)
	{
		UISelectFromList_New NewView = (UISelectFromList_New)GameObject.Instantiate(ViewSample);
		NewView.gameObject.SetActive(true);
		NewView.transform.SetParent(ViewSample.transform.parent);
		NewView.transform.localPosition = ViewSample.transform.localPosition;
		NewView.transform.localScale = ViewSample.transform.localScale;
		NewView.name = Name;
		// Views are returned inactive, so the caller decides when to show them.
		NewView.gameObject.SetActive(false);
		return NewView;
	}

	/// <summary>
	/// Create a new view screen using a previously created object.
	/// </summary>
	/// <param name="Name"></param>
	/// <param name="ViewSample"></param>
	/// <returns></returns>
	public static UISelectFromList_New CreateView(string Name, UISelectFromList_New ViewSample, UISelectFromListItem_New ItemSample, ItemAdapter[] items)
	{
		UISelectFromList_New NewView = (UISelectFromList_New)GameObject.Instantiate(ViewSample);
		NewView.gameObject.SetActive(true);
		// Setting parent directly keeps world position, unlike the SetParent call in the other
		// overload. The local position and scale are then overwritten anyway.
		NewView.transform.parent = ViewSample.transform.parent;
		NewView.transform.localPosition = ViewSample.transform.localPosition;
		NewView.transform.localScale = ViewSample.transform.localScale;
		NewView.name = Name;

		for (int i = 0; i < items.Length; ++i) {
			UISelectFromListItem_New.CreateItem(ItemSample, items[i], NewView);
		}
	
		NewView.gameObject.SetActive(false);
		return NewView;
	}


	/// <summary>
	/// The current number of options in the list
	/// </summary>
	public int EntryCount { get { return (ButtonTransforms==null) ? 0 : ButtonTransforms.Count; } }

	/// <summary>
	/// Clear all the entries in the list.
	/// </summary>
	public void ClearEntries()
	{
		if (ButtonTransforms != null) {
			foreach (Transform Entry in ButtonTransforms) {
				// DestroyImmediate removes the children at once, so the RefreshData call that
				// follows no longer counts them.
				DestroyImmediate(Entry.gameObject);
			}
			RefreshData();
		}
	}

	public void Populate(UISelectFromListItem_New itemTemplate, List<ItemAdapter> items)
	{
		foreach(ItemAdapter adapter in items)
		{
			UISelectFromListItem_New.CreateItem(itemTemplate, adapter, this);
		}
	}

	/// <summary>
	/// Add a button to the current list.  Does not change the current selection, to maintain context when adding more than one
	/// </summary>
	/// <param name="ObjectToAdd"></param>
	public void AddButtonToList(UISelectFromListItem_New ObjectToAdd)
	{
		Vector3 StartTransform = Vector3.zero;
		if (ButtonTransforms != null && ButtonTransforms.Count > 0) {
			StartTransform = ButtonTransforms[0].localPosition;
		}

		ObjectToAdd.transform.SetParent(GridObject.transform);

		if (GridObject.startAxis == GridLayoutGroup.Axis.Horizontal) {
			// Offsets by one unit from the first entry. With the grid enabled, the layout then
			// places the item.
			ObjectToAdd.transform.localPosition = StartTransform + Vector3.right;
		} else if (GridObject.startAxis == GridLayoutGroup.Axis.Vertical) {
			ObjectToAdd.transform.localPosition = StartTransform + Vector3.down;
		}
		GridObject.enabled = true;
		RefreshData();
	}

	/// <summary>
	/// Called when the user clicks one of the available buttons
	/// </summary>
	/// <param name="ButtonDef"></param>
	public void OnClick(UISelectFromListItem_New ButtonDef)
	{
		// ButtonDefs is rebuilt by RefreshData, so a stale item that is no longer under the grid
		// gives -1 and is ignored.
		int Index = ButtonDefs.IndexOf(ButtonDef);

		if (0 <= Index && Index < ButtonDefs.Count) {
			SelectEvent(Index);
		}
	}

	/// <summary>
	/// Called when the user has selected the button label on the UI
	/// </summary>
	/// <param name="Index"></param>
	public virtual void SelectEvent(int Index)
	{
		// OnSelectEvent fires before OnClickEvent, and both fire even when the same index is
		// clicked again.
		CurrentlySelected = Index;
		UpdateSelected(Index);
	
		if (OnSelectEvent != null) {
			OnSelectEvent();
		}
		if (OnClickEvent != null) {
			OnClickEvent();
		}
	}


	// UISelectFromList
	protected int CurrentlySelected = -1;
	List<Button> Buttons = new List<Button>();
	public int SelectedIndex { get { return CurrentlySelected; } }
	public List<UISelectFromListItem_New> ButtonDefinitions { get { return ButtonDefs; } }

	/// <summary>
	/// Used to keep track of what's already been selected
	/// </summary>
	/// <param name="Index"></param>
	protected void UpdateSelected(int Index)
	{
		// Loops over Buttons.Count. ButtonDefs is filled in step with it, so both lists have the
		// same length.
		for (int i=0; i<Buttons.Count; ++i) {
			ButtonDefs[i].Select(i == Index);
		}

	}

	/// <summary>
	/// A child without its own Button contributes every Button beneath it. ButtonDefs may then hold
	/// null for buttons that lack the item component.
	/// </summary>
	protected void RefreshData()
	{
		ButtonTransforms = GetChildList ();
		Buttons = new List<Button> ();
		ButtonDefs = new List<UISelectFromListItem_New>();
		for (int i = 0; i < ButtonTransforms.Count; ++i) {
			Button ChildButton = (Button)ButtonTransforms [i].GetComponent<Button> ();
			if (ChildButton != null) {
				Buttons.Add (ChildButton);
				ButtonDefs.Add(ChildButton.GetComponent<UISelectFromListItem_New>());
			} else {
				Button[] ChildButtons = ButtonTransforms[i].GetComponentsInChildren<Button>();
				for (int j = 0; j < ChildButtons.Length; ++j) {
					Buttons.Add(ChildButtons[j]);
					ButtonDefs.Add(ChildButtons[j].GetComponent<UISelectFromListItem_New>());
				}
			}
		}

	}


	/// <summary>
	/// Used to get a list of transforms that are located in the button scroll region
	/// </summary>
	/// <returns></returns>
	public List<Transform> GetChildList()
	{
		Transform myTransform = GridObject.transform;
		List<Transform> buttonTransforms = new List<Transform> ();
		for (int i = 0; i < myTransform.childCount; ++i) {
			Transform ChildTransform = myTransform.GetChild (i);
			buttonTransforms.Add (ChildTransform);
		}
		return buttonTransforms;
	}

	[HideInInspector]
	public GridLayoutGroup GridObject;				// Main gridlayout used in displaying the buttons
	List<Transform> ButtonTransforms;		// Buttons to use to show the list
	List<UISelectFromListItem_New> ButtonDefs = new List<UISelectFromListItem_New>();			// Actual definitions for each button

	public System.Action OnSelectEvent;		// OnSelectEvent - notify sender when item was selected
	public System.Action OnClickEvent;		// OnClickEvent - notify sender when item was clicked
}
