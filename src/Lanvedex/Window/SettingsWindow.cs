/*
 * Settings dialog that mirrors AppSettings in its toggles and writes changes back. Show copies the
 * stored flags into the toggles and fills the version line. The toggle listeners, attached in
 * Start, update AppSettings and, for the three audio channels, AudioManager's mute state. The four
 * buttons each play a click and then open an external address.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    public class SettingsWindow : Window
    {
        [SerializeField] private Toggle musicToggle;
        [SerializeField] private Toggle soundToggle;
        [SerializeField] private Toggle voiceToggle;
        [SerializeField] private Toggle notificationToggle;
        [SerializeField] private Button helpButton;
        [SerializeField] private Button link1Button;
        [SerializeField] private Button link2Button;
        [SerializeField] private Button link3Button;
        [SerializeField] private Text versionText;

        protected override void Start()
        {
            base.Start();

            // Start runs only after the window is first activated by Show, so on the first Show
            // the toggles are set before these listeners exist. On later shows, setting isOn to a
            // different value fires them, which writes the same value back.
            musicToggle.onValueChanged.AddListener(musicToggle_OnValueChanged);
            soundToggle.onValueChanged.AddListener(soundToggle_OnValueChanged);
            voiceToggle.onValueChanged.AddListener(voiceToggle_OnValueChanged);
            notificationToggle.onValueChanged.AddListener(notificationToggle_OnValueChanged);
            helpButton.onClick.AddListener(helpButton_OnClick);
            link1Button.onClick.AddListener(link1Button_OnClick);
            link2Button.onClick.AddListener(link2Button_OnClick);
            link3Button.onClick.AddListener(link3Button_OnClick);
        }

        public override void Show(bool animation = true)
        {
            base.Show(animation);

            // A toggle that is on means not muted, so the value is negated; the notification flag
            // is stored as it is.
            musicToggle.isOn = !AppSettings.MusicMute;
            soundToggle.isOn = !AppSettings.SoundMute;
            voiceToggle.isOn = !AppSettings.VoiceMute;
            notificationToggle.isOn = AppSettings.Notification;
            
            // The localized text receives three values: the application version, the data bundle
            // version and the user's alias.
            versionText.text = Localization.Instance.Get("settings_version",
                                                         Application.version,
                                                         DataManager.Instance.BundleVersion,
                                                         DataManager.Instance.UserInfo.Alias);
        }

        private void musicToggle_OnValueChanged(bool value)
        {
            // The stored flag is the inverse of the toggle, and it is passed on to AudioManager at
            // once so that playback follows.
            AppSettings.MusicMute = !value;
            AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, AppSettings.MusicMute);
        }

        private void soundToggle_OnValueChanged(bool value)
        {
            AppSettings.SoundMute = !value;
            AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Sound, AppSettings.SoundMute);
        }

        private void voiceToggle_OnValueChanged(bool value)
        {
            AppSettings.VoiceMute = !value;
            AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Voice, AppSettings.VoiceMute);
        }

        private void notificationToggle_OnValueChanged(bool value)
        {
            AppSettings.Notification = value;
        }

        private void helpButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            Application.OpenURL("https://studio.example/ru/game_help");
        }

        private void link1Button_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            Application.OpenURL("vk://vk.com/examplecommunity");
        }

        private void link2Button_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            Application.OpenURL("https://studio.example");
        }

        private void link3Button_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            Application.OpenURL("https://partner.example");
        }
    }
}
