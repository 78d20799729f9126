// Stand-in for the Unity engine (UnityEngine.UI and CanvasGroup): the uGUI widgets the scripts use.
// Plain: nothing is drawn or laid out and no pointer reaches them; they hold their values, Slider clamps
// its value to Unity's default range (0 to 1), and Button.onClick.Invoke() calls its listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Math.Clamp(value, 0f, 1f); } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] private bool m_RichText = true;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Math.Clamp(value, 0f, 1f); } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Slider : Selectable
	{
		[SerializeField] protected float m_Value;

		/// <summary>
		/// Unity's Slider clamps to its minValue and maxValue and rounds when wholeNumbers is on,
		/// but this stub has neither, so no value outside 0 to 1 can be kept.
		/// </summary>
		public virtual float value { get { return m_Value; } set { m_Value = Math.Clamp(value, 0f, 1f); } }
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		[SerializeField] protected Axis m_StartAxis = Axis.Horizontal;

		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
	}
}
