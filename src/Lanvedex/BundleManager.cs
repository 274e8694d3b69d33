using System.Collections.Generic;
using Lanvedex.Network;
using UnityEngine;
using UnityEngine.Networking;

namespace Lanvedex
{
    /// <summary>
    /// Бандлы с сервера: манифест ({BundleUrl}/{платформа}/{платформа}), загрузка бандлов по нему и ассеты из загруженных бандлов.
    /// </summary>
    public class BundleManager : SingletonMonoBehaviour<BundleManager>
    {
        #region Fields

        private const string MANIFEST_ASSET_NAME = "AssetBundleManifest";

        private string baseUrl;
        private int bundleVersion;
        private int timeout;

        private Dictionary<string, AssetBundle> assetBundles = new Dictionary<string, AssetBundle>();

        #endregion

        #region Properties

        /// <summary>
        /// Манифест бандлов (null, пока не загружен).
        /// </summary>
        public AssetBundleManifest AssetBundleManifest { get; private set; }

        #endregion

        #region MonoBehaviour Methods

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Задать адрес бандлов (с "/" в конце), версию бандлов и таймаут загрузки в секундах.
        /// </summary>
        public void Init(string baseUrl, int bundleVersion, int timeout)
        {
            this.baseUrl = baseUrl;
            this.bundleVersion = bundleVersion;
            this.timeout = timeout;
        }

        public string GetPlatformName()
        {
            return "Android";
        }

        public Request DownloadAssetBundleManifest()
        {
            var unityWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(baseUrl + GetPlatformName(), (uint)bundleVersion, 0);
            unityWebRequest.timeout = timeout;
            return new Request(unityWebRequest, request =>
            {
                var assetBundle = request.IsError ? null : DownloadHandlerAssetBundle.GetContent(request.UnityWebRequest);
                if (assetBundle == null)
                {
                    return;
                }
                AssetBundleManifest = assetBundle.LoadAsset<AssetBundleManifest>(MANIFEST_ASSET_NAME);
                assetBundle.Unload(false);
            });
        }

        public Request DownloadAssetBundle(string assetBundleName, Hash128 hash)
        {
            if (assetBundles.TryGetValue(assetBundleName, out var oldAssetBundle))
            {
                oldAssetBundle.Unload(true);
                assetBundles.Remove(assetBundleName);
            }
            var unityWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(baseUrl + assetBundleName, hash, 0);
            unityWebRequest.timeout = timeout;
            return new Request(unityWebRequest, request =>
            {
                var assetBundle = request.IsError ? null : DownloadHandlerAssetBundle.GetContent(request.UnityWebRequest);
                if (assetBundle == null)
                {
                    return;
                }
                assetBundles[assetBundleName] = assetBundle;
            });
        }

        /// <summary>
        /// Ассет из загруженного бандла (отсутствующий в бандле арт - пустая заглушка движка); бандл не загружен - null.
        /// </summary>
        public T GetAsset<T>(string assetBundleName, string assetName) where T : Object
        {
            if (!assetBundles.TryGetValue(assetBundleName, out var assetBundle))
            {
                Debug.LogWarning($"Asset bundle {assetBundleName} is not loaded (asset {assetName})");
                return null;
            }
            return assetBundle.LoadAsset<T>(assetName);
        }

        public void UnloadAll(bool unloadAllLoadedObjects)
        {
            foreach (var assetBundle in assetBundles.Values)
            {
                assetBundle.Unload(unloadAllLoadedObjects);
            }
            assetBundles.Clear();
            AssetBundleManifest = null;
        }

        #endregion
    }
}
