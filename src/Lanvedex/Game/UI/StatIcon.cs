/*
 * Plays one of two pulse animations on a stat icon and keeps the animator off while idle.
 */
using UnityEngine;

namespace Lanvedex.Game.UI
{
	public class StatIcon : MonoBehaviour
	{
		private int playHash = Animator.StringToHash("PlayAnimation");
		private int playSingleHash = Animator.StringToHash("PlaySingleAnimation");

		[SerializeField] private Animator animator;



		private void Start()
		{
			// Keeps the icon still until Play or PlaySingle is called.
			this.animator.enabled = false;
		}

		public void Play()
		{
			this.animator.enabled = true;
			this.animator.Play(this.playHash, -1, 0);
			this.animator.Update(0);
		}
	
		public void PlaySingle()
		{
			this.animator.enabled = true;
			this.animator.Play(this.playSingleHash, -1, 0);
			this.animator.Update(0);
		}

		private void OnEndAnimation()
		{
			// Turns the animator off at the end of the clip, so the next Play starts clean.
			this.animator.enabled = false;
		}
	}
}
