using System;
using System.Collections;
using StandIn.DynamicLinks;

namespace Lanvedex
{
    /// <summary>
    /// Короткие ссылки-приглашения (dynamic links).
    /// </summary>
    public class DynamicLinkManager : SingletonMonoBehaviour<DynamicLinkManager>
    {
        private const string INVITE_URL = "https://ligapiratov.example/invite?code={0}";

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        public bool IsAvailable
        {
            get { return DynamicLinks.IsAvailable; }
        }

        /// <summary>
        /// Получить короткую ссылку-приглашение.
        /// </summary>
        /// <param name="alias"> Alias пользователя, который приглашает. </param>
        /// <param name="onLink"> Короткая ссылка (null, если получить не удалось). </param>
        public IEnumerator GetShortLink(string alias, Action<string> onLink)
        {
            bool isDone = false;
            string shortLink = null;

            DynamicLinks.GetShortLink(string.Format(INVITE_URL, alias), (value) =>
            {
                shortLink = value;
                isDone = true;
            });

            while (!isDone)
                yield return null;

            onLink(shortLink);
        }
    }
}
