/*
 * Animates earned ammo being loaded onto a button. AddAmmo stacks one icon per unit above the
 * panel. Update removes the top icon every m_ammoTime seconds, plays a reload clip when sound is
 * enabled, and sends an IncreaseAmmo event for that single unit. Two stacks kept in step pair each
 * icon with the Reserve flag of the event that created it.
 */
using System.Collections.Generic;
using Rust;
using UnityEngine;
using UnityEngine.UI;

public class UIPanel_AmmoLoading : Rust.UI.UIPanel
{
	[SerializeField]
	protected float m_ammoTime = 0.5f;
	[SerializeField]
	protected GameObject m_ammoPrefab;

	protected Stack<GameObject> m_ammoStack = new Stack<GameObject>();
	/// <summary>
	/// Pushed and popped together with m_ammoStack, so the flag popped always belongs to the icon
	/// just removed.
	/// </summary>
	protected Stack<bool> m_placementStack = new Stack<bool>();
	protected float m_ammoTimer;
	[SerializeField]
	protected List<AudioClip> m_reloadClips;
	protected AudioSource m_audio;

	public Item Item { get; set; }

	protected RectTransform SelfRectTransform
	{
		get { return GetComponent<RectTransform>(); }
	}
	protected RectTransform AmmoRectTransform
	{
		get { return m_ammoPrefab.GetComponent<RectTransform>(); }
	}
	protected float StackHeight
	{
		// Height of the icons already stacked, used as the y of the next icon: with
		// m_ammoIconStack 4 and two icons present, the next goes at y 8.
		get { return Item.Desc.m_ammoIconStack * m_ammoStack.Count; }
	}
	protected float StackWidth
	{
		get { return Item.Desc.m_ammoIconWidth; }
	}
	protected AudioSource Audio
	{
		get
		{
			m_audio = m_audio ?? GetComponent<AudioSource>();
			return m_audio;
		}
	}

	protected override void Update()
	{
		base.Update();

		if (m_ammoStack.Count > 0)
		{
			m_ammoTimer -= Time.deltaTime;
			if (m_ammoTimer <= 0)
			{
				// Icons leave in reverse order of creation, top of the stack first.
				GameObject ammo = m_ammoStack.Pop();
				Destroy(ammo);

				m_ammoTimer = m_ammoTime;

				if (AudioManager.GetPrefSoundEnabled())
				{
					// Play a random reload audio clip
					int clipindex = Random.Range(0, m_reloadClips.Count);
					// Count is tested first, so an empty clip list never indexes; Play then reuses
					// whatever clip the AudioSource already has.
					if (m_reloadClips.Count > 0 && m_reloadClips[clipindex] != null)
					{
						Audio.clip = m_reloadClips[clipindex];
					}
					Audio.Play();
				}

				// Send message to update ammo text
				bool reserve = m_placementStack.Pop();
				ItemAmountEvent eventData = new ItemAmountEvent();
				eventData.Item = Item;
				eventData.Amount = 1;
				eventData.Reserve = reserve;
				SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.IncreaseAmmo, eventData);
			}
		}
	}

	public void AddAmmo(ItemAmountEvent ammoEvent)
	{
		// An amount of 500 skips the animation and is forwarded at once as a single IncreaseAmmo
		// event marked as reserve.
		if (ammoEvent.Amount == 500)
		{
			// Don't load this ammo
			ItemAmountEvent eventData = new ItemAmountEvent();
			eventData.Item = Item;
			eventData.Amount = ammoEvent.Amount;
			eventData.Reserve = true;
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.IncreaseAmmo, eventData);
		}
		else
		{
			for (int i = 0; i < ammoEvent.Amount; ++i)
			{
				GameObject ammo = Instantiate(m_ammoPrefab);
				if (ammo != null)
				{
					RectTransform rt = ammo.GetComponent<RectTransform>();
					rt.SetParent(SelfRectTransform, false);  // NOTE: This overrides scaling

					Vector2 pos = rt.anchoredPosition;
					pos.y = StackHeight;
					rt.anchoredPosition = pos;

					rt.sizeDelta = new Vector2(Item.Desc.m_ammoIconWidth, Item.Desc.m_ammoIconHeight);

					// Update sprite
					Image image = ammo.GetComponent<Image>();
					if (Item.Desc != null && image != null)
					{
						Sprite sprite = Resources.Load<Sprite>(Item.Desc.m_ammoIconPath);
						image.sprite = sprite;
					}

					m_ammoStack.Push(ammo);
					m_placementStack.Push(ammoEvent.Reserve);
				}
			}

			// Restarting the timer here means the next icon is removed a full m_ammoTime after the
			// latest AddAmmo, even if a countdown was already under way; a zero amount still
			// restarts it.
			m_ammoTimer = m_ammoTime;
		}
	}
}
