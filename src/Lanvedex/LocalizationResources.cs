using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Утилита для получения ресурсов локализации.
    /// </summary>
    public static class LocalizationResources
    {
        //Папка в бандле.
        public const string BUNDLE_NAME = "localization/";

        /// <summary>
        /// Получить название локализации по языку.
        /// </summary>
        /// <param name="systemLanguage"> Язык системы. </param>
        /// <returns> Название локализации. </returns>
        public static string GetBundleLocalizationName(SystemLanguage systemLanguage)
        {
            // Bundle name is the folder prefix plus the lower-cased enum name, so
            // SystemLanguage.Russian gives "localization/russian". Renaming a bundle or an enum
            // member breaks the lookup.
            return BUNDLE_NAME + systemLanguage.ToString().ToLower();
        }

        /// <summary>
        /// Получить текстовый словарь по языку.
        /// </summary>
        /// <param name="systemLanguage"> Язык системы. </param>
        /// <returns> Текстовый словарь. </returns>
        public static TextAsset GetDictionary(SystemLanguage systemLanguage)
        {
            // Every language bundle must contain an asset named "Dictionary".
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<TextAsset>(GetBundleLocalizationName(systemLanguage), "Dictionary");
        }

        /// <summary>
        /// Получить аудио-клип по имени и языку.
        /// </summary>
        /// <param name="name"> Имя. </param>
        /// <param name="systemLanguage"> Язык системы. </param>
        /// <returns> Аудио-клип. </returns>
        public static AudioClip GetAudioClip(string name, SystemLanguage systemLanguage)
        {
            // Audio clips sit in the same per-language bundle as the dictionary and are looked up
            // by asset name.
            return SingletonMonoBehaviour<BundleManager>.Instance.GetAsset<AudioClip>(GetBundleLocalizationName(systemLanguage), name);
        }
    }
}
