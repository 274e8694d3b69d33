/*
 * Shows one player's battle info: a rank badge and a nickname coloured by legend status, HP,
 * attack and defense text, three chip buffs and pooled floating text. Init sets up the HP bar and
 * clears the buffs. Show and hide calls for the heart buff also start and stop the HP bar blink.
 * Floating messages are spawned under this transform at set offsets, with localized text.
 */
using UnityEngine;
using UnityEngine.UI;

using Lanvedex;
using Lanvedex.UI;

namespace Lanvedex.Game.UI
{
	public class PlayerView : MonoBehaviour
	{
		[SerializeField] private BattleTextFly battleTextFlyPrefab;
		[SerializeField] private Vector3 battleTextFlyPosition;
		[SerializeField] private Vector3 dodgeTextFlyPosition;

		[Space] [SerializeField] private RankMiniView rankMiniView;
		[SerializeField] private Text nicknameText;

		[SerializeField] private Buff heartBuff;
		[SerializeField] private Buff octopusBuff;
		[SerializeField] private Buff parrotBuff;
		[SerializeField] private HpBar hpBar;
		[SerializeField] private Text attackText;
		[SerializeField] private Text defenseText;

		[SerializeField] private StatIcon attackStatIcon;
		[SerializeField] private StatIcon defenseStatIcon;

		/// <summary>
		/// Exposed so that other code can play the stat icon animations.
		/// </summary>
		public StatIcon AttackStatIcon { get { return this.attackStatIcon; } }
		public StatIcon DefenseStatIcon { get { return this.defenseStatIcon; } }



		public void Init(PlayerInfo playerInfo, int maxHp)
		{
			this.hpBar.Init(maxHp);

			this.rankMiniView.SetRank(playerInfo.Rank);
			this.nicknameText.text = playerInfo.Nickname;
			this.nicknameText.color = playerInfo.IsLegendAchievement ? PlayerInfo.nicknameLegendColor : PlayerInfo.nicknameNormalColor;

			// Clears any buffs left from an earlier use of this view.
			this.HideBuffs();
		}

		public void HideBuffs()
		{
			this.HideBuff(E_ChipType.HeartBuff);
			this.HideBuff(E_ChipType.OctopusBuff);
			this.HideBuff(E_ChipType.ParrotBuff);
		}

		public void ShowBuff(E_ChipType chipType)
		{
			// Chip types other than the three buffs are ignored.
			switch(chipType)
			{
				case E_ChipType.HeartBuff:

					this.heartBuff.Show();
					// The heart buff also makes the HP bar blink.
					this.hpBar.PlayBlink();
					break;

				case E_ChipType.OctopusBuff:

					this.octopusBuff.Show();
					break;

				case E_ChipType.ParrotBuff:

					this.parrotBuff.Show();
					break;
			}
		}

		public void HideBuff(E_ChipType chipType)
		{
			switch(chipType)
			{
				case E_ChipType.HeartBuff:

					// Hides and stops the blink only for a buff that is showing, so HideBuffs is
					// harmless on a clean view.
					if(this.heartBuff.IsShowed)
					{
						this.heartBuff.Hide();
						this.hpBar.StopBlink();
					}
					break;

				case E_ChipType.OctopusBuff:

					if(this.octopusBuff.IsShowed)
						this.octopusBuff.Hide();
					break;

				case E_ChipType.ParrotBuff:

					if(this.parrotBuff.IsShowed)
						this.parrotBuff.Hide();
					break;
			}
		}

		public void SetHp(int hp)
		{
			this.hpBar.SetHp(hp);
		}

		public void SetAttack(int attack)
		{
			this.attackText.text = attack.ToString();
		}

		public void SetDefense(int defense)
		{
			this.defenseText.text = defense.ToString();
		}

		public void ShipBonus(int attack, int defense)
		{
			// Shows the bonus message and pulses both stat icons.
			ObjectPool.Spawn<BattleTextFly>(this.battleTextFlyPrefab, this.transform, this.battleTextFlyPosition).Show(Singleton<Localization>.Instance.Get("game_ship_bonus"));

			this.attackStatIcon.Play();
			this.defenseStatIcon.Play();
		}

		public void Miss(int value)
		{
			ObjectPool.Spawn<BattleTextFly>(this.battleTextFlyPrefab, this.transform, this.battleTextFlyPosition).Show(Singleton<Localization>.Instance.Get("game_miss", value));
		}

		public void Dodge(int value)
		{
			// Dodge text uses its own offset, so it does not overlap with miss text.
			ObjectPool.Spawn<BattleTextFly>(this.battleTextFlyPrefab, this.transform, this.dodgeTextFlyPosition).Show(Singleton<Localization>.Instance.Get("game_dodge", value));
		}
	}
}
