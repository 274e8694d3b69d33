using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Lanvedex.UI;
using Lanvedex.Window;

namespace Lanvedex
{
    /// <summary>
    /// Загрузка сцен под прелоадером сцены (ScenePreloaderWindow).
    /// </summary>
    public class SceneController : SingletonMonoBehaviour<SceneController>
    {
        #region Fields

        private bool isFinished;

        private Coroutine loadSceneCoroutine;

        #endregion

        #region Events

        /// <summary>
        /// Прелоадер новой сцены скрыт (или сцена загружена без прелоадера).
        /// </summary>
        public static event Action onPreloaderHided;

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
        /// Загрузить сцену.
        /// </summary>
        /// <param name="sceneBuildIndex"> Сцена. </param>
        /// <param name="showPreloader"> Закрыть старую сцену и новую прелоадером на время загрузки? </param>
        /// <param name="waitFinish"> Держать прелоадер, пока новая сцена не вызовет Finish()? </param>
        /// <param name="showTips"> Показывать советы (TipsView) на прелоадере? </param>
        public void LoadScene(E_SceneBuildIndex sceneBuildIndex, bool showPreloader = true, bool waitFinish = false, bool showTips = false)
        {
            if (loadSceneCoroutine != null)
            {
                StopCoroutine(loadSceneCoroutine);
            }

            isFinished = false;
            loadSceneCoroutine = StartCoroutine(LoadSceneCoroutine(sceneBuildIndex, showPreloader, waitFinish, showTips));
        }

        /// <summary>
        /// Новая сцена загрузила свои данные: прелоадер можно скрыть.
        /// </summary>
        public void Finish()
        {
            isFinished = true;
        }

        private IEnumerator LoadSceneCoroutine(E_SceneBuildIndex sceneBuildIndex, bool showPreloader, bool waitFinish, bool showTips)
        {
            ScenePreloaderWindow preloaderWindow = null;

            if (showPreloader)
            {
                preloaderWindow = ShowPreloader(showTips, true);

                while (preloaderWindow.IsAnimation)
                    yield return null;
            }

            AsyncOperation operation = SceneManager.LoadSceneAsync((int)sceneBuildIndex);

            while (!operation.isDone)
                yield return null;

            // окна старой сцены уничтожены вместе с ней, у новой сцены свой WindowManager
            if (showPreloader)
                preloaderWindow = ShowPreloader(showTips, false);

            // даём объектам новой сцены выполнить Start
            yield return null;

            while (waitFinish && !isFinished)
                yield return null;

            if (showPreloader)
            {
                preloaderWindow.Hide();

                while (preloaderWindow.IsAnimation)
                    yield return null;
            }

            loadSceneCoroutine = null;

            if (onPreloaderHided != null)
                onPreloaderHided();
        }

        private ScenePreloaderWindow ShowPreloader(bool showTips, bool animation)
        {
            ScenePreloaderWindow preloaderWindow = WindowManager.Instance.LoadWindow<ScenePreloaderWindow>();

            foreach (Transform child in preloaderWindow.transform)
            {
                if (child.GetComponent<TipsView>() != null)
                    child.gameObject.SetActive(showTips);
            }

            preloaderWindow.Show(animation);
            return preloaderWindow;
        }

        #endregion
    }
}
