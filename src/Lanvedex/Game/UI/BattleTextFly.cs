/*
 * Shows floating battle text by restarting its show animation, and returns its object to the pool
 * once OnEndAnimation runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Game.UI
{
	public class BattleTextFly : MonoBehaviour
	{
		private int showHash = Animator.StringToHash("ShowAnimation");

		[SerializeField] private Animator animator;
		[SerializeField] private Text text;
		


		public void Show(string text)
		{
			this.text.text = text;
			this.animator.Play(this.showHash, -1, 0);
			// Update(0) applies the first animation frame immediately.
			this.animator.Update(0);
		}

		private void OnEndAnimation()
		{
			ObjectPool.Recycle(this.gameObject);
		}
	}
}
