/*
 * Flies a trail effect from one point to another in half a real-time second, tints the trail from
 * a chosen gradient, and fires onTrackEnded on arrival. It waits for the trail to fade before
 * returning the object to the pool.
 */
using System;
using System.Collections;

using UnityEngine;

namespace Lanvedex.Game.UI
{
	public class CollectionEffect : MonoBehaviour
	{
		[SerializeField] private TrailRenderer trailRenderer;
		[SerializeField] private AnimationCurve animationCurve;
		[SerializeField] private Gradient[] gradients;

		private Vector3 startPosition;
		private Vector3 endPosition;
		private Vector3 currPosition;

		public Action onTrackEnded;



		public void Show(Vector3 startPosition, Vector3 endPosition, int gradientIndex)
		{
			this.transform.position = startPosition;
			this.gameObject.SetActive(true);
			this.startPosition = startPosition;
			this.endPosition = endPosition;
			// gradientIndex must be a valid index into gradients.
			this.trailRenderer.colorGradient = this.gradients[gradientIndex];
			this.StartCoroutine(this.TrackCoroutine());
		}

		private IEnumerator TrackCoroutine()
		{
			float factor = 0f;

			while(factor < 1)
			{
				// Real time at double rate: the flight lasts 0.5 s even when the game is paused or
				// slowed.
				factor += Time.unscaledDeltaTime * 2f;

				if(factor > 1) factor = 1;

				this.currPosition = Vector3.Slerp(this.startPosition, this.endPosition, factor);
				this.transform.position = this.currPosition;

				yield return null;
			}

			if(this.onTrackEnded != null) this.onTrackEnded();

			// Lets the last trail segments fade out before the object is reused.
			yield return new WaitForSecondsRealtime(this.trailRenderer.time);
			
			ObjectPool.Recycle(this.gameObject);
		}
	}
}
