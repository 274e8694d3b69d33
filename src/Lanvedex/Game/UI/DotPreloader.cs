/*
 * Loops a loading indicator that turns on dots one at a time, with each step lasting 1/speed
 * seconds. After the last dot it hides all of them for one step, then starts again.
 */
using System.Collections;

using UnityEngine;

namespace Lanvedex.Game.UI
{
	public class DotPreloader : MonoBehaviour
	{
		[SerializeField] private GameObject[] dotGOs;
		[SerializeField] private float speed;
		


		private void OnEnable()
		{
			// A new loop starts on every enable.
			this.StartCoroutine(this.AnimationCoroutine());
		}

		private IEnumerator AnimationCoroutine()
		{
			int index = 0;
			float factor = 0f;

			// Start from a blank row of dots.
			for(int i=0; i < this.dotGOs.Length; i++)
				this.dotGOs[i].SetActive(false);
			
			while(true)
			{
				this.dotGOs[index].SetActive(true);
	
				factor = 0;
				while(factor < 1)
				{
					factor += Time.deltaTime * this.speed;
					yield return null;
				}

				// With three dots and speed 2: dots show at 0, 0.5 and 1.0 s, then go blank at 1.5
				// s.
				if(++index >= this.dotGOs.Length)
				{
					index = 0;

					for(int i=0; i < this.dotGOs.Length; ++i)
						this.dotGOs[i].SetActive(false);

					factor = 0;
					while(factor < 1)
					{
						factor += Time.deltaTime * this.speed;
						yield return null;
					}
				}
			}
		}
	}
}
