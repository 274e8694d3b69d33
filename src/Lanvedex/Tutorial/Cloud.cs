using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Tutorial
{
    /// <summary>
    /// Облачко с подсказкой обучения; показывает и ставит его TutorialProcess по StepParam.
    /// </summary>
    public class Cloud : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Text text;

        #endregion

        #region Methods

        public void SetText(string text)
        {
            this.text.text = text;
        }

        #endregion
    }
}
