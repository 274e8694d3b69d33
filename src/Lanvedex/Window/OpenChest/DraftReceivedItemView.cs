/*
 * Large reward view for a draft, using the item's TypeId directly for the icon, the name and a
 * voiced announcement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.OpenChest
{
    public class DraftReceivedItemView : BaseReceivedItemView
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text nameText;

        public override void Init(ReceivedItem receivedItem)
        {
            base.Init(receivedItem);

            iconImage.sprite = DraftTypeResources.GetSprite(receivedItem.TypeId);
            iconImage.SetNativeSize();
            nameText.text = DraftTypeResources.GetName(receivedItem.TypeId);
        }

        public override void StartAnimation()
        {
            base.StartAnimation();

            // The voice clip is chosen by TypeId and the current AppSettings language;
            // EndAnimation follows in the same call, so the view does not wait for the clip.
            SingletonMonoBehaviour<AudioManager>.Instance.PlayVoice(
                LocalizationResources.GetAudioClip($"DraftType_{receivedItem.TypeId}", AppSettings.Language));

            EndAnimation();
        }
    }
}
