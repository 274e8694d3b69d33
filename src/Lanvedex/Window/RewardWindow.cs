/*
 * Shows a reward popup. The three-argument Show fills the title and message and passes the
 * received item to its view. When the show animation ends, it plays the reward sound and spawns
 * the particle prefab from ObjectPool under the background's parent. The parameterless Show only
 * logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvedex.Window.Reward;

namespace Lanvedex.Window
{
	public class RewardWindow : Window
	{
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private Text messageText;

        [SerializeField]
        private ReceivedItemView receivedItemView;

        [Space]
        [SerializeField]
        private GameObject particlePrefab;


		public override void Show (bool animation = true)
		{
			Debug.LogWarning ("Use another Show");
		}

		public void Show (string title, string message, ReceivedItem receivedItem, bool animation = true)
		{
			base.Show (animation);

			titleText.text = title;
			messageText.text = message;
            receivedItemView.Init(receivedItem);
        }

		protected override void OnEndShowAnimation ()
		{
			base.OnEndShowAnimation ();

			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Reward");

			ObjectPool.Spawn (particlePrefab, bgImage.transform.parent);
		}
	}
}
