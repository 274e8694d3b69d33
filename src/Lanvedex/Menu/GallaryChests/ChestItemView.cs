/*
 * Displays one chest slot in a gallery. Init stores the key, sets the count and loads the icon
 * sprite and name by chest key. The Count setter then decides which parts are visible. A count of
 * zero hides the icon, name, count badge and shadow, which leaves an empty slot.
 */
using Lanvedex.Menu.GallaryChests;
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Menu.GallaryChests
{
    public class ChestItemView : MonoBehaviour
    {
        public const string TAG = "Chest";

        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private RectTransform iconRT;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private GameObject countGO;
        [SerializeField]
        private Text countText;
        [SerializeField]
        private GameObject shadowGO;

        private int count = 0;


        public int Key { get; private set; }
        public Sprite Sprite => iconImage.sprite;
        public int Count
        {
            get { return count; }
            set
            {
                count = value;
                countText.text = count.ToString();
                if (count > 0)
                {
                    iconImage.gameObject.SetActive(true);
                    nameText.gameObject.SetActive(true);
                    // The badge appears only for two or more chests. A count of 1 shows just the
                    // icon, and 3 shows the badge reading 3.
                    countGO.SetActive(count > 1);
                    shadowGO.SetActive(true);
                }
                else
                {
                    iconImage.gameObject.SetActive(false);
                    nameText.gameObject.SetActive(false);
                    countGO.SetActive(false);
                    shadowGO.SetActive(false);
                }
            }
        }


        public void Init(int key, Chest chest)
        {
            this.Key = key;
            Count = chest.Count;
            iconImage.sprite = ChestTypeResources.GetSprite(chest.Key);
            // The slot's width follows the sprite's pixel width while its height keeps the layout
            // value. For example, a 120×90 sprite in a slot 200 tall gives an icon of 120×90 and a
            // slot of 120×200.
            Vector2 size = iconImage.sprite.rect.size;
            iconRT.sizeDelta = size;
            size.y = rectTransform.sizeDelta.y;
            rectTransform.sizeDelta = size;
            nameText.text = ChestTypeResources.GetName(chest.Key);
        }
    }
}
