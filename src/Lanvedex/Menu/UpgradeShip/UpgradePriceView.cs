/*
 * Shows the price to create or upgrade a ship in gold, wood, iron, cotton and drafts. Each amount
 * is colored by whether the player's DataManager balance covers it. UpdateData resets and then
 * sets two flags that callers read afterwards: IsDeficiency when any amount falls short, and
 * IsDraftDeficiency when drafts do. SetShip must come first; it stores the ship and picks the
 * draft icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu.UpgradeShip
{
    public class UpgradePriceView : MonoBehaviour
    {
        /// <summary>
        /// Text colors for an amount the player can cover and one they cannot.
        /// </summary>
        private Color enoughColor = new Color32(251, 245, 159, 255);
        private Color deficiencyColor = new Color32(255, 84, 84, 255);

        [SerializeField]
        private Text titleText = default;

        [SerializeField]
        private Text goldText = default;

        [SerializeField]
        private Text woodText = default;

        [SerializeField]
        private Text ironText = default;

        [SerializeField]
        private Text cottonText = default;

        [SerializeField]
        private Text draftText = default;

        [SerializeField]
        private Image draftImage = default;

        private Ship ship;

        /// <summary>
        /// True after UpdateData if at least one of the five amounts is more than the player holds.
        /// </summary>
        public bool IsDeficiency { get; private set; }

        /// <summary>
        /// True only when drafts fall short; a draft shortfall also sets IsDeficiency.
        /// </summary>
        public bool IsDraftDeficiency { get; private set; }

        public void SetShip(Ship ship)
        {
            this.ship = ship;

            // The icon is chosen by ship.Key, while the draft balance below is looked up by
            // DraftTypeId.
            draftImage.sprite = DraftTypeResources.GetSprite(ship.Key);
        }

        public void UpdateData()
        {
            // Both flags are cleared on each call, so a shortfall from an earlier ship or balance
            // does not carry over.
            IsDeficiency = false;
            IsDraftDeficiency = false;

            int gold;
            int wood;
            int iron;
            int cotton;
            int draft;

            // A created ship shows its upgrade prices; any other ship shows its creation prices.
            if (ship.IsCreated)
            {
                titleText.text = Singleton<Localization>.Instance.Get("upgrade_ship_price_upgrade");
                gold = ship.PriceUpgradeGold;
                wood = ship.PriceUpgradeWood;
                iron = ship.PriceUpgradeIron;
                cotton = ship.PriceUpgradeCotton;
                draft = ship.PriceUpgradeDraft;
            }
            else
            {
                titleText.text = Singleton<Localization>.Instance.Get("upgrade_ship_price_create");
                gold = ship.PriceCreateGold;
                wood = ship.PriceCreateWood;
                iron = ship.PriceCreateIron;
                cotton = ship.PriceCreateCotton;
                draft = ship.PriceCreateDraft;
            }

            goldText.text = gold.ToString();
            // The comparison is strict, so a cost equal to the balance is enough: 50 gold against
            // 50 held keeps the enough color.
            if (gold > Singleton<DataManager>.Instance.Gold)
            {
                goldText.color = deficiencyColor;
                IsDeficiency = true;
            }
            else
            {
                goldText.color = enoughColor;
            }

            woodText.text = wood.ToString();
            if (wood > Singleton<DataManager>.Instance.Wood)
            {
                woodText.color = deficiencyColor;
                IsDeficiency = true;
            }
            else
            {
                woodText.color = enoughColor;
            }

            ironText.text = iron.ToString();
            if (iron > Singleton<DataManager>.Instance.Iron)
            {
                ironText.color = deficiencyColor;
                IsDeficiency = true;
            }
            else
            {
                ironText.color = enoughColor;
            }

            cottonText.text = cotton.ToString();
            if (cotton > Singleton<DataManager>.Instance.Cotton)
            {
                cottonText.color = deficiencyColor;
                IsDeficiency = true;
            }
            else
            {
                cottonText.color = enoughColor;
            }

            draftText.text = draft.ToString();
            // Drafts are counted per type: the balance is the Count of the entry at the ship's
            // DraftTypeId in DataManager.Drafts.
            if (draft > Singleton<DataManager>.Instance.Drafts[ship.DraftTypeId].Count)
            {
                draftText.color = deficiencyColor;
                IsDeficiency = true;
                IsDraftDeficiency = true;
            }
            else
            {
                draftText.color = enoughColor;
            }
        }
    }
}
