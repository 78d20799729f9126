/*
 * Shows a store pack's title and results. It hides the navigation arrows when the pack has exactly
 * one result, waits until the player inventory has loaded, and then refreshes the item info.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIScreen_StorePackDetails : Rust.UI.UIScreen 
{
	public UIStoreItemInfo Info;
	public Text PackTitle;
	public GameObject LeftArrow;
	public GameObject RightArrow;

	public SurvivalDesc SurvivalDesc
	{
		get { return SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc; }
	}

	protected override IEnumerator Start()
	{
		base.Start();

		PackTitle.text = Info.PackInventory.m_title;

		Info.PopulateResults();
		if (Info.Results.Count == 1)
		{
			LeftArrow.SetActive(false);
			RightArrow.SetActive(false);
		}

		yield return new WaitForPlayerInventoryLoaded();
		Refresh();
	}

	/// <summary>
	/// Passing reset on to Info.Refresh, and then re-reading the title, keeps the title in step
	/// with whatever pack Info now holds.
	/// </summary>
	public void Refresh(bool reset = false)
	{
		if (Info != null)
		{
			Info.Refresh(reset);
			PackTitle.text = Info.PackInventory.m_title;
		}
	}
}
