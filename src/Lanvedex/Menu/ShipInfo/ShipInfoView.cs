/*
 * Fills a ship info panel. SetShip writes the ship's hit points into one localized stats string,
 * along with its attack, defense and dodge modifiers scaled by 100. SetSkin shows one label per
 * skin property, with name and color from SkinPropertyResources, and hides the labels left over.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu.ShipInfo
{
    public class ShipInfoView : MonoBehaviour
    {
        [SerializeField]
        private Text statsText = default;

        [SerializeField]
        private Text[] propertyTexts = default;

        public void SetShip(Ship ship)
        {
            // Modifiers are multiplied by 100, so an attack modifier of 0.15 is passed to the
            // localized string as 15.
            statsText.text = Singleton<Localization>.Instance.Get("ship_stats_value", ship.Hp, ship.AttackModifier * 100f, ship.DefenseModifier * 100f, ship.Dodge * 100f);
        }

        public void SetSkin(Skin skin)
        {
            // A null skin hides every property label.
            if (skin == null)
            {
                for (int i = 0; i < propertyTexts.Length; i++)
                {
                    propertyTexts[i].gameObject.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < propertyTexts.Length; i++)
                {
                    // Labels past the skin's property count are hidden: with 4 labels and 2
                    // properties, labels 2 and 3 are turned off. Properties past the label count
                    // get no label.
                    if (i < skin.PropertyTypes.Length)
                    {
                        propertyTexts[i].gameObject.SetActive(true);
                        propertyTexts[i].text = SkinPropertyResources.GetSkinPropertyName(skin.PropertyTypes[i]);
                        propertyTexts[i].color = SkinPropertyResources.GetSkinPropertyColor(skin.PropertyTypes[i]);
                    }
                    else
                    {
                        propertyTexts[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
