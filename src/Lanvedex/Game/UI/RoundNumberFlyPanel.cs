/*
 * A round banner panel that must be shown through the three-argument ShowAndHide, which fills in
 * the round number and final marker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Game.UI
{
	public class RoundNumberFlyPanel : FlyPanel
	{
		[SerializeField] private Text numberText;
		[SerializeField] private Text finalText;



		/// <summary>
		/// Both plain entry points only log a warning.
		/// </summary>
		public override void Show() { Debug.LogWarning("Use another ShowAndHide"); }
		public override void ShowAndHide(float wait) { Debug.LogWarning("Use another ShowAndHide"); }
		public void ShowAndHide(int roundNumber, bool isFinal, float wait)
		{
			this.numberText.text = Singleton<Localization>.Instance.Get("game_round_number", roundNumber);
			this.finalText.gameObject.SetActive(isFinal);

			// Runs the base show, wait and hide sequence.
			base.ShowAndHide(wait);
		}
	}
}
