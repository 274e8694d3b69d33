/*
 * Shows one skin tile in a ship's skin list and reports clicks by key. Init sets the small sprite,
 * the quoted name in its rarity colour, the legendary overlay and the new badge. SetApplied and
 * SetSelected later change only the applied mark, the background and the new flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Menu.ShipInfo
{
    public class SkinItemView : MonoBehaviour
    {
        public Action<int> onClicked;

        [SerializeField]
        private GameObject newIconGO;
        [SerializeField]
        private GameObject appliedGO;
        [SerializeField]
        private GameObject overlayGO;
        [SerializeField]
        private Image bgImage;
        [SerializeField]
        private Image skinImage;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Button button;
        [Space]
        [SerializeField]
        private Sprite offSprite;
        [SerializeField]
        private Sprite onSprite;

        private int key;
        private Skin skin;


        private void Start()
        {
            button.onClick.AddListener(button_OnClick);
        }

        public void Init(int key, Skin skin)
        {
            this.key = key;
            this.skin = skin;

            skinImage.sprite = SkinTypeResources.GetSmallSprite(skin.TypeId);
            skinImage.SetNativeSize();
            nameText.text = SkinTypeResources.GetNameQuotes(skin.TypeId);
            nameText.color = SkinType.SkinRarityColors[skin.Rarity];

            overlayGO.SetActive(skin.Rarity == E_SkinRarity.LegendaryUltraRare);
            newIconGO.SetActive(skin.IsNew);
        }

        public void SetApplied(bool value)
        {
            appliedGO.SetActive(value);
        }

        public void SetSelected(bool value)
        {
            bgImage.sprite = value? onSprite : offSprite;
            if (value)
            {
                // Selecting clears IsNew on the Skin object itself, so a later Init with the same
                // skin shows no new badge.
                skin.IsNew = false;
                newIconGO.SetActive(false);
            }
        }


        private void button_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");

            // The listener receives the stored key rather than the Skin.
            onClicked?.Invoke(key);
        }
    }
}
