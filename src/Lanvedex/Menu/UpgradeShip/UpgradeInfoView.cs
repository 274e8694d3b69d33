/*
 * Shows a ship's current stats and, for a ship that is already created, what the next level adds.
 * SetShip must be called before UpdateData, which reads the stored ship.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu.UpgradeShip
{
    public class UpgradeInfoView : MonoBehaviour
    {
        [SerializeField]
        private Text titleText = default;

        [SerializeField]
        private Text statsText = default;

        [SerializeField]
        private Text upgradeText = default;

        private Ship ship;

        public void SetShip(Ship ship)
        {
            this.ship = ship;
        }

        public void UpdateData()
        {
            var levelNext = ship.Level + 1;

            // A ship not yet created gets a plain stats title and an empty upgrade line.
            if (!ship.IsCreated)
            {
                titleText.text = Singleton<Localization>.Instance.Get("ship_stats");
                upgradeText.text = "";
            }
            else
            {
                titleText.text = Singleton<Localization>.Instance.Get("ship_level_up", ship.Level, levelNext);
                // Each gain is the next level's value minus the current one, with modifiers scaled
                // by 100. For example, dodge going from 0.10 to 0.12 is shown as 2.
                upgradeText.text = Singleton<Localization>.Instance.Get("upgrade_ship_stats_upgrade", ship.GetHp(levelNext) - ship.Hp, (ship.GetAttackModifier(levelNext) - ship.AttackModifier) * 100f, (ship.GetDefenseModifier(levelNext) - ship.DefenseModifier) * 100f, (ship.GetDodge(levelNext) - ship.Dodge) * 100f);
            }
            // The current stats are written in both branches, in the same format as the ship info
            // panel.
            statsText.text = Singleton<Localization>.Instance.Get("ship_stats_value", ship.Hp, ship.AttackModifier * 100f, ship.DefenseModifier * 100f, ship.Dodge * 100f);
        }
    }
}
