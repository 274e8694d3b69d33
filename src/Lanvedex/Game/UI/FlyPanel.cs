/*
 * Slides a panel in and out with animator states. End-of-animation handlers disable the animator,
 * snap or deactivate the panel, and fire one-shot callbacks. ShowAndHide relies on the animator
 * being disabled to know that the show animation has finished.
 */
using System;
using System.Collections;

using UnityEngine;

namespace Lanvedex.Game.UI
{
	public class FlyPanel : MonoBehaviour
	{
		public Action onEndShowAnimation;
		public Action onEndHideAnimation;

		private int showHash = Animator.StringToHash("ShowAnimation");
		private int hideHash = Animator.StringToHash("HideAnimation");

		[SerializeField] private Animator animator;
		[SerializeField] private RectTransform rectTransform;
		[SerializeField] private Vector2 position;

		/// <summary>
		/// A panel counts as shown while its GameObject is active, even during the hide animation.
		/// </summary>
		public bool IsShow { get { return this.gameObject.activeSelf; } }

	

		public virtual void Show()
		{
			this.gameObject.SetActive(true);
			this.animator.enabled = true;

			this.animator.Play(this.showHash, -1, 0);
			this.animator.Update(0);
		}

		public virtual void ShowAndHide(float wait)
		{
			this.gameObject.SetActive(true);
			this.animator.enabled = true;

			this.animator.Play(this.showHash, -1, 0);
			this.animator.Update(0);

			this.StartCoroutine(this.ShowAndHideCoroutine(wait));
		}

		private IEnumerator ShowAndHideCoroutine(float wait)
		{
			// OnEndShowAnimation disables the animator, which ends this wait.
			while(this.animator.enabled)
				yield return null;

			yield return new WaitForSecondsRealtime(wait);

			this.Hide();
		}

		public virtual void Hide()
		{
			this.animator.enabled = true;
			this.animator.Play(this.hideHash, -1, 0);
			this.animator.Update(0);
		}

		protected virtual void OnEndShowAnimation()
		{
			// Snaps to the exact resting position after the slide.
			this.rectTransform.anchoredPosition = this.position;
			this.animator.enabled = false;
			
			if(this.onEndShowAnimation != null) this.onEndShowAnimation();
			// Callbacks fire once; set them again before each show or hide.
			this.onEndShowAnimation = null;
		}

		protected virtual void OnEndHideAnimation()
		{
			this.animator.enabled = false;
			// Deactivating the object also stops any running coroutine.
			this.gameObject.SetActive(false);
			
			if(this.onEndHideAnimation != null) this.onEndHideAnimation();
			this.onEndHideAnimation = null;
		}
	}
}
