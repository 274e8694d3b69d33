using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Утилита локализации.
    /// </summary>
    public class Localization : Singleton<Localization>
    {
        /// <summary>
        /// Язык.
        /// </summary>
        public SystemLanguage Language { get; private set; }

        private Dictionary<string, string> localizedText = new Dictionary<string, string>();

        public event System.Action<SystemLanguage> onChangeLanguage;

        /// <summary>
        /// Установить язык.
        /// </summary>
        /// <param name="value"> Значение. </param>
        public void SetLanguage(SystemLanguage value, string dictionary)
        {
            Language = value;

            LoadLocalizedText(dictionary);

            onChangeLanguage?.Invoke(Language);
        }

        /// <summary>
        /// Загрузка localized text.
        /// </summary>
        private void LoadLocalizedText(string dictionary)
        {
            string[] lines = dictionary.Split('\n');

            // заполняем локализованный словарь
            localizedText = new Dictionary<string, string>();
            for (int i = 0; i < lines.Length; i++)
            {
                string[] pair = lines[i].TrimEnd('\r').Split(new string[] { " ~ " }, System.StringSplitOptions.None);

                if (pair.Length > 1)
                {
                    localizedText[pair[0]] = pair[1].Replace("\\n", "\n");
                }
            }
        }

        /// <summary>
        /// Получить текст по его ключу.
        /// </summary>
        /// <param name="key"> Ключ. </param>
        /// <returns> Текст. </returns>
        public string Get(string key)
        {
            if (!localizedText.ContainsKey(key))
            {
                return key;
            }

            return localizedText[key];
        }

        /// <summary>
        /// Получить текст по ключу для форматированной строки.
        /// </summary>
        /// <param name="key"> Ключ. </param>
        /// <param name="args"> Аргументы. </param>
        /// <returns> Текст. </returns>
        public string Get(string key, params object[] args)
        {
            return string.Format(Get(key), args);
        }
    }
}
