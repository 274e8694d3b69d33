/*
 * Result dialog for a ship upgrade. The plain Show only logs a warning; callers use the overload
 * with the ship and the outcome. That overload plays a sound, fills the name, title and picture,
 * and sets the shine. On failure, once the show animation ends, a coroutine tints the ship picture
 * from white toward failShipColor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    public class UpgradeShipWindow : Window
    {
        [SerializeField] private GameObject particlePrefab;
        [SerializeField] private IntensityRGBHelper shineIntensity;
        [SerializeField] private Text titleText;
        [SerializeField] private Text shipNameText;
        [SerializeField] private Image shipImage;
        [SerializeField] private Button okButton;
        [SerializeField] private Color failShipColor;
        
        private bool isSuccess;

        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        public void Show(Ship ship, bool isSuccess, bool animation = true)
        {
            base.Show(animation);

            if (isSuccess)
            {
                AudioManager.Instance.PlaySound("Sounds/UpgradeShipSuccess");
            }
            else
            {
                AudioManager.Instance.PlaySound("Sounds/UpgradeShipFail");
            }

            this.isSuccess = isSuccess;
            shipNameText.text = ShipTypeResources.GetName(ship.Key, ship.Level);
            shipImage.sprite = SkinTypeResources.GetBigSprite(ship.CurrSkin.TypeId);
            // Reset to white so the picture starts untinted, whatever an earlier failure left on
            // the image.
            shipImage.color = Color.white;
            shipImage.SetNativeSize();

            if (isSuccess)
            {
                // A success at level 1 means the ship was just created, so it gets its own title.
                if (ship.Level == 1)
                {
                    titleText.text = Localization.Instance.Get("upgrade_ship_created");
                }
                else
                {
                    titleText.text = Localization.Instance.Get("upgrade_ship_success");
                }

                shineIntensity.Set(1.0f, 1.0f, 1.0f, 0.0f);
            }
            else
            {
                titleText.text = Localization.Instance.Get("upgrade_ship_fail");
                shineIntensity.Set(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }

        protected override void OnEndShowAnimation()
        {
            base.OnEndShowAnimation();

            if (!isSuccess)
            {
                StartCoroutine(EndFailCorutain());
            }
        }
        
        private void ShowParticle()
        {
            // MainModule is a struct, but its setters write straight through to the particle
            // system, so changing this copy still changes the spawned particles.
            ParticleSystem.MainModule mainModul = ObjectPool.Spawn(particlePrefab, transform).GetComponent<ParticleSystem>().main;

            mainModul.startColor = isSuccess ? Color.white : Color.black;
        }

        private IEnumerator EndFailCorutain()
        {
            float factor = 0.0f;

            // factor grows by unscaled seconds, so the tint takes about one second even when time
            // is scaled or paused. Color.Lerp clamps factor, so an overshoot on the last frame
            // still ends exactly on failShipColor.
            while (factor < 1.0f)
            {
                factor += Time.unscaledDeltaTime;
                shipImage.color = Color.Lerp(Color.white, failShipColor, factor);
                yield return null;
            }
        }
    }
}
