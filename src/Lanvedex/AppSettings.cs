using System.Globalization;
using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Player's settings, kept in PlayerPrefs.
    /// </summary>
    public static class AppSettings
    {
        public static SystemLanguage Language
        {
            get
            {
                int saved = PlayerPrefs.GetInt("language", -1);
                if (saved >= 0) return (SystemLanguage)saved;
                return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
            }
        }

        public static bool MusicMute
        {
            get { return PlayerPrefs.GetInt("music_mute", 0) == 1; }
            set { PlayerPrefs.SetInt("music_mute", value ? 1 : 0); }
        }

        public static bool SoundMute
        {
            get { return PlayerPrefs.GetInt("sound_mute", 0) == 1; }
            set { PlayerPrefs.SetInt("sound_mute", value ? 1 : 0); }
        }

        public static bool VoiceMute
        {
            get { return PlayerPrefs.GetInt("voice_mute", 0) == 1; }
            set { PlayerPrefs.SetInt("voice_mute", value ? 1 : 0); }
        }

        public static bool Notification
        {
            get { return PlayerPrefs.GetInt("notification", 1) == 1; }
            set { PlayerPrefs.SetInt("notification", value ? 1 : 0); }
        }
    }
}
