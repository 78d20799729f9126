/*
 * Builds an end-of-game statistics list by reflection. Refresh scans the public fields of Game for
 * a GameStat attribute and passes each tagged field, along with the Game instance, to
 * DisplayField. DisplayField formats ints, floats and arrays of string/int pairs into one or more
 * rows, and CreateStatLine clones alternating row templates into the grid. While the screen is
 * shown, Update fades the audio volume down. OnDisable restores the volume, and the Android back
 * button moves on to the game-over screen.
 */
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIScreen_Stats : Rust.UI.UIScreen 
{
	public GridLayoutGroup Grid;

	/// <summary>
	/// This counts only rows that received a UIStatLinePanel, and it picks which of the two
	/// templates the next row uses.
	/// </summary>
	int statCount;

	public GameObject[] lineTemplates = new GameObject[2];

	protected override IEnumerator Start()
	{
		// The templates are hidden so that only their clones appear. Each clone is made active in
		// CreateStatLine.
		foreach (GameObject o in lineTemplates)
		{
			o.SetActive(false);
		}
		yield return base.Start();
		Refresh();
	}

	protected void CreateStatLine(string desc, string value)
	{
		// Rows alternate between templates by even or odd count: the first row uses template 0,
		// the second uses template 1, and so on. A clone without a UIStatLinePanel does not
		// advance the count, so the next row reuses the same template.
		GameObject go = Instantiate(lineTemplates[statCount % 2]);
		if (go != null)
		{
			if (Grid != null)
			{
				// Zeroing the local position and rotation and setting unit scale undoes any offset
				// picked up when the clone is reparented, so the grid layout controls where it
				// sits.
				go.transform.SetParent(Grid.transform);
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
			}
			go.SetActive(true);
			UIStatLinePanel linePanel = go.GetComponent<UIStatLinePanel>();
			if (linePanel != null)
			{
				linePanel.Set(desc.ToUpper(), value);
				statCount++;
			}
		}
	}

	protected void DisplayField(FieldInfo field, string statName, object data)
	{
		string valStr = string.Empty;
		// A field whose GameStat name is empty produces no rows.
		if (statName != string.Empty)
		{
			object val = field.GetValue(data);
			if (val is int)
			{
				valStr = ((int) val).ToString();
				CreateStatLine(statName, valStr);
			}
			if (val is float)
			{
				// Floats show two decimals, so 3.14159 displays as "3.14".
				valStr = ((float) val).ToString("F2");
				CreateStatLine(statName, valStr);
			}
			if (val is System.Array)
			{
				System.Array stats = (System.Array) val;
				for (int i = 0; i < stats.Length; i++)
				{
					object stat = stats.GetValue(i);
					// Array elements of any other type are skipped. Each pair becomes its own row,
					// labelled with the stat name followed by the item's display name when its
					// descriptor loads, or by the raw key otherwise.
					if (stat is KeyValuePair<string, int>)
					{
						KeyValuePair<string, int> pair = (KeyValuePair<string, int>) stat;
						ItemDesc itemDesc = DescLoader.LoadDesc<ItemDesc>(pair.Key);
						if (itemDesc != null)
						{
							CreateStatLine(statName + itemDesc.m_name, pair.Value.ToString());
						}
						else
						{
							CreateStatLine(statName + pair.Key, pair.Value.ToString());
						}
					}
				}
			}
		}
	}

	protected virtual void Refresh()
	{
		FieldInfo[] fields = typeof(Game).GetFields();
		foreach (FieldInfo field in fields)
		{
			object[] attribs = field.GetCustomAttributes(false);
			foreach (object attrib in attribs)
			{
				if (attrib is GameStat)
				{
					DisplayField(field, (attrib as GameStat).name, Game.Instance());
					// Only the first GameStat attribute on a field is used, so a field yields rows
					// once at most.
					break;
				}
			}
		}
	}

	public virtual void HandleNextButton()
	{
		UIManager iManager = Game.Instance().InterfaceManager;
		iManager.TransitionScreen(iManager.m_screenList.m_gameOverScreenPath);
	}

	protected override void Update()
	{
		base.Update();
		
		// The volume drops by 0.5 per second and stops at 0.3, so a volume of 1.0 bottoms out
		// after 1.4 seconds.
		AudioListener.volume = Mathf.Clamp(AudioListener.volume - Time.deltaTime / 2.0F, 0.3f, 1.0f);
	}

	private void OnEnable()
	{
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			// Removing the handler before adding it keeps repeated enables from subscribing
			// OnGameEvent twice.
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= new System.Action<GameEvent>(OnGameEvent);
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += new System.Action<GameEvent>(OnGameEvent);
		}
	}

	private void OnDisable()
	{
		// This undoes the fade from Update, so leaving the screen restores full volume.
		AudioListener.volume = 1.0f;
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= new System.Action<GameEvent>(OnGameEvent);
		}
	}

	private void OnGameEvent(GameEvent gameEvent)
	{
		switch (gameEvent.EventType)
		{
			case GameEventType.AndroidBackButtonPressed:
				{
					HandleNextButton();
					break;
				}
			default:
				{
					break;
				}
		}
	}
}
