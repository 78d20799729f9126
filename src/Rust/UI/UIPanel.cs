using UnityEngine;

namespace Rust.UI
{
	/// <summary>
	/// A part of the UI that shows and hides by fading its CanvasGroup over m_transitionTime seconds of
	/// unscaled time. Unhide starts from Inactive or a fade out and Hide from Active (Hide(true) from any
	/// shown state, at once). A transition completes once the fade is done and no child panel is still
	/// transitioning; OnTransitionComplete then runs while the state still names the transition, and sets
	/// the end state.
	/// A panel starts Active unless its CanvasGroup starts at alpha 0.
	/// </summary>
	public class UIPanel : UIElement
	{
		public enum State
		{
			Inactive,
			TransitioningIn,
			Active,
			TransitioningOut
		}

		[SerializeField]
		protected float m_transitionTime = 0.25f;

		protected State m_currentState = State.Active;
		private float m_transitionTimer;
		private CanvasGroup m_canvasGroup;

		protected bool IsTransitioning
		{
			get { return m_currentState == State.TransitioningIn || m_currentState == State.TransitioningOut; }
		}

		protected virtual void Awake()
		{
			m_canvasGroup = GetComponent<CanvasGroup>();
			m_currentState = (m_canvasGroup != null && m_canvasGroup.alpha <= 0f) ? State.Inactive : State.Active;
		}

		protected virtual void Update()
		{
			if (IsTransitioning)
			{
				m_transitionTimer += Time.unscaledDeltaTime;
				float t = m_transitionTime > 0f ? Mathf.Clamp01(m_transitionTimer / m_transitionTime) : 1f;
				SetAlpha(m_currentState == State.TransitioningIn ? t : 1f - t);
			}

			UpdateWaitingForChildren();
		}

		protected virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Completes the current transition once its fade is done and every active child panel has
		/// finished its own.
		/// </summary>
		protected virtual void UpdateWaitingForChildren()
		{
			if (!IsTransitioning || m_transitionTimer < m_transitionTime)
			{
				return;
			}

			foreach (UIPanel child in GetComponentsInChildren<UIPanel>())
			{
				if (child != this && child.IsTransitioning)
				{
					return;
				}
			}

			OnTransitionComplete();
		}

		protected virtual void OnTransitionComplete()
		{
			if (m_currentState == State.TransitioningIn)
			{
				SetAlpha(1f);
				m_currentState = State.Active;
			}
			else if (m_currentState == State.TransitioningOut)
			{
				SetAlpha(0f);
				m_currentState = State.Inactive;
			}
		}

		public virtual void Hide(bool immediate = false)
		{
			if (m_currentState == State.Active || (immediate && m_currentState == State.TransitioningIn))
			{
				BeginTransition(State.TransitioningOut);
				if (immediate)
				{
					OnTransitionComplete();
				}
			}
		}

		public virtual void Unhide()
		{
			if (m_currentState == State.Inactive || m_currentState == State.TransitioningOut)
			{
				BeginTransition(State.TransitioningIn);
			}
		}

		private void BeginTransition(State state)
		{
			m_currentState = state;
			m_transitionTimer = 0f;
		}

		private void SetAlpha(float alpha)
		{
			if (m_canvasGroup != null)
			{
				m_canvasGroup.alpha = alpha;
				m_canvasGroup.blocksRaycasts = alpha > 0f;
			}
		}
	}
}
