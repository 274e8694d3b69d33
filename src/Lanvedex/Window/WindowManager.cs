/*
 * Creates dialogs from prefabs under the Windows resources folder and keeps the shown ones in a
 * stack. Each loaded instance joins the stack on its first show and is removed and destroyed when
 * it is hidden. Pressing Escape closes the top window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex.Window
{
    public class WindowManager : SingletonMonoBehaviour<WindowManager>
    {
        [SerializeField] private Canvas canvas;

        private Window[] windows;
        private List<Window> turnWindows = new List<Window>();

        public static event Action<Window> onWindowLoaded;
        
        protected override void Awake()
        {
            base.Awake();

            windows = Resources.LoadAll<Window>("Windows");
        }

        private void Update()
        {
            if (InputHandler.GetKeyUp(KeyCode.Escape) && turnWindows.Count > 0)
            {
                CurrentWindow().Close();
            }
        }

        public T LoadWindow<T>() where T : Window
        {
            for (int i = 0; i < windows.Length; ++i)
            {
                // The first prefab whose type matches T wins, and every call creates a new
                // instance.
                if (windows[i] is T)
                {
                    Window window = Instantiate(windows[i]) as Window;

                    window.GetComponent<RectTransform>()
                          .SetParent(canvas.transform, false);
                    // onShowed and onHided are one-shot events in Window, so these hooks fire once
                    // per instance.
                    window.onShowed += AddToTurn;
                    window.onHided += RemoveOfTurn;
                    window.Init();

                    if (onWindowLoaded != null)
                    {
                        onWindowLoaded(window);
                    }

                    return window as T;
                }
            }

            Debug.LogWarning("Window not found: ");
            return null;
        }

        public T GetInTurn<T>() where T : Window
        {
            // Searches from the bottom of the stack, so when there are several windows of type T
            // the one shown earliest is returned.
            for (int i = 0; i < turnWindows.Count; ++i)
            {
                if (turnWindows[i] is T)
                {
                    return turnWindows[i] as T;
                }
            }

            return null;
        }

        private void AddToTurn(Window value)
        {
            turnWindows.Add(value);
        }

        private void RemoveOfTurn(Window value)
        {
            // Only windows in the stack are destroyed, so hiding an instance that never showed
            // leaves it alive.
            if (turnWindows.Contains(value))
            {
                turnWindows.Remove(value);
                Destroy(value.gameObject);
            }
        }

        public int TurnCount()
        {
            return turnWindows.Count;
        }

        public Window CurrentWindow()
        {
            if (turnWindows.Count <= 0)
            {
                return null;
            }

            return turnWindows[turnWindows.Count - 1];
        }

        public void DestroyAllWindows()
        {
            // Walks from the end because RemoveOfTurn removes entries from the list being walked.
            for (int i = turnWindows.Count - 1; i >= 0; --i)
            {
                RemoveOfTurn(turnWindows[i]);
            }
        }
    }
}
