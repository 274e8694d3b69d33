/*
 * Shows hit points as a number and as a fill bar. The number updates at once, while Update eases
 * the fill toward the new ratio at one full bar per real second. Init must run before SetHp,
 * because maxHp sets the ratio. A blink animation can be switched on and off separately.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Game.UI
{
	public class HpBar : MonoBehaviour
	{
		private int blinkHash = Animator.StringToHash("BlinkAnimation");

		[SerializeField] private Animator animator;
		[SerializeField] private Image image;
		[SerializeField] private Text text;

		private int maxHp;
		private int hp;

		private float percentHp;
		private float factorPercentHp;



		private void Update()
		{
			// From 1.0 down to 0.4 takes 0.6 s, and the clamp stops any overshoot.
			if(this.factorPercentHp > this.percentHp)
			{
				this.factorPercentHp -= Time.unscaledDeltaTime;

				if(this.factorPercentHp <= this.percentHp)
					this.factorPercentHp = this.percentHp;

				this.image.fillAmount = this.factorPercentHp;
			}
			else if(this.factorPercentHp < this.percentHp)
			{
				this.factorPercentHp += Time.unscaledDeltaTime;

				if(this.factorPercentHp >= this.percentHp)
					this.factorPercentHp = this.percentHp;

				this.image.fillAmount = this.factorPercentHp;
			}
		}

		public void Init(int maxHp)
		{
			this.maxHp = maxHp;

			this.hp = maxHp;
			this.percentHp = this.hp / (float) this.maxHp;
			this.factorPercentHp = this.percentHp;
			this.text.text = this.hp.ToString();
			this.image.fillAmount = this.factorPercentHp;

			// The animator stays off until PlayBlink.
			this.animator.enabled = false;
		}

		public void SetHp(int value)
		{
			this.hp = value;
			// The bar fill follows gradually in Update.
			this.percentHp = this.hp / (float) this.maxHp;
			this.text.text = this.hp.ToString();
		}

		public void PlayBlink()
		{
			this.animator.enabled = true;
			this.animator.Play(this.blinkHash, -1, 0);
			this.animator.Update(0);
		}

		public void StopBlink()
		{
			this.animator.enabled = false;
			// Resets any tint the blink left behind.
			this.image.color = Color.white;
		}
	}
}
