namespace Lanvedex
{
	using System;
	using UnityEngine;

	public class AnimationHelper : MonoBehaviour
	{
		public Action onAnimationEnded;

		private void Destroy()
		{
			OnAnimationEnd();

			Destroy(gameObject);
		}

		private void Recycle()
		{
			OnAnimationEnd();

			ObjectPool.Recycle(gameObject);
		}

		private void Disable()
		{
			OnAnimationEnd();

			gameObject.SetActive(false);
		}

		private void OnAnimationEnd()
		{
			if (onAnimationEnded != null)
			{
				onAnimationEnded();
			}
		}
	}
}
