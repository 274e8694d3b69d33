using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    /// <summary>
    /// Окно ошибки.
    /// </summary>
    public class ErrorWindow : Window
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text messageText;
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Text okButtonText;

        private Timer timer;

        /// <summary>
        /// Stops the countdown when the window is disabled, so the timer callbacks do not touch the
        /// button afterwards.
        /// </summary>
        private void OnDisable()
        {
            timer?.Cancel();
        }

        /// <summary>
        /// The parameterless Show only logs a warning. Use an overload with title or code.
        /// </summary>
        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        /// <summary>
        /// Показать окно по коду.
        /// </summary>
        /// <param name="code"> Код ошибки. </param>
        /// <param name="message"> Сообщение. </param>
        /// <param name="timeout"> Таймаут до возможности закрытия окна. Если равен 0, то окно можно закрыть сразу. </param>
        /// <param name="animation"> Анимированно появлятся? </param>
        public void Show(int code, string message, float timeout = 0.0f, bool animation = false)
        {
            // The code is a format argument of the title, and the body is looked up by key
            // "error_" + code, for example "error_404".
            Show(Singleton<Localization>.Instance.Get("window_error_code_title", code), Singleton<Localization>.Instance.Get("error_" + code), timeout, animation);
        }

        /// <summary>
        /// Показать окно.
        /// </summary>
        /// <param name="title"> Заголовок. </param>
        /// <param name="message"> Сообщение. </param>
        /// <param name="timeout"> Таймаут до возможности закрытия окна. Если равен 0, то окно можно закрыть сразу. </param>
        /// <param name="animation"> Анимированно появлятся? </param>
        public void Show(string title, string message, float timeout = 0.0f, bool animation = false)
        {
            base.Show(animation);

            titleText.text = title;
            messageText.text = message;

            // With a positive timeout, OK stays disabled and shows the time left until the timer
            // ends. Zero or a negative timeout enables it at once.
            if (timeout > 0.0f)
            {
                timer = new Timer(timeout, () =>
                {
                    okButton.interactable = true;
                    // After the wait the button reads the "button_repeat" text instead of
                    // "button_ok".
                    okButtonText.text = Singleton<Localization>.Instance.Get("button_repeat");
                }, null, (time, totalTime) =>
                {
                    okButton.interactable = false;
                    // totalTime - time is the time remaining, so totalTime 5 and time 2 show 3.
                    okButtonText.text = Singleton<Localization>.Instance.Get("button_repeat_timeout", totalTime - time);
                });
                timer.Start();
            }
            else
            {
                okButton.interactable = true;
                okButtonText.text = Singleton<Localization>.Instance.Get("button_ok");
            }
        }
    }
}
