using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Адреса сервера (ресурс Resources/ObscuredConfig): API и бандлы.
    /// </summary>
    public class ObscuredConfig : SingletonScriptableObject<ObscuredConfig>
    {
        public string ApiUrl;
        public string BundleUrl;
    }
}
