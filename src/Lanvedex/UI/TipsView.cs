/*
 * While enabled, shows a random localized tip; a Timer given CHANGE_TIME and SetRandomText is
 * started on enable and cancelled on disable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
	public class TipsView : MonoBehaviour
	{
		const int TIPS_COUNT = 36;
		const float CHANGE_TIME = 5;

		[SerializeField]
		Text text;

		Timer timer;

		void OnEnable()
		{
			timer = new Timer(CHANGE_TIME, SetRandomText, null, null, true, true);
			timer.Start();

			SetRandomText();
		}

		void OnDisable()
		{
			timer.Cancel();
		}

		void SetRandomText()
		{
			// The int overload of Range excludes its upper bound, so keys run from tips_0 to
			// tips_35.
			text.text = Localization.Instance.Get("tips_" + UnityEngine.Random.Range(0, TIPS_COUNT));
		}
	}
}
