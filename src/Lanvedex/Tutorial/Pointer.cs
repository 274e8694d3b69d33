using UnityEngine;

namespace Lanvedex.Tutorial
{
    /// <summary>
    /// Указатель (палец) обучения; положение задаёт TutorialProcess по StepParam.
    /// </summary>
    public class Pointer : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Animator animator;

        #endregion

        #region Fields

        private readonly int clickHash = Animator.StringToHash("ClickAnimation");

        #endregion

        #region Methods

        public void ApplyState(E_PointerState state)
        {
            gameObject.SetActive(state != E_PointerState.Hide);

            if (animator == null || state == E_PointerState.Hide)
            {
                return;
            }

            animator.enabled = state == E_PointerState.Click;
            if (animator.enabled)
            {
                animator.Play(clickHash, -1, 0.0f);
                animator.Update(0.0f);
            }
        }

        #endregion
    }
}
