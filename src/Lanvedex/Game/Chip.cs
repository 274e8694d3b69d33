/*
 * Defines a board chip's visual state machine and a serializable struct of chip flags. Callers
 * drive a Chip through its Play methods, and each one records a ChipStatus that IsAvailable and
 * CanSelected test. Most Play methods first reset the visuals through ApplyNormal. Select and
 * delete instead turn on the Animator. The delete animation ends in OnEndAnimationDelete, which
 * restores the visuals and hands the object back to ObjectPool.
 */
using System;
using UnityEngine;

namespace Lanvedex.Game
{
    /// <summary>
    /// Value snapshot of a chip's flags, type and status. As a struct it is copied on assignment,
    /// so changing a copy leaves the original unchanged.
    /// </summary>
    [Serializable]
    public struct ChipData
    {
        public bool isNull;
        public bool isAvailable;
        public bool isTrigger;
        public E_ChipType chipType;
        public E_ChipStatus chipStatus;

        public override string ToString()
        {
            return string.Format("[ChipData] isNull: {0}, isAvailable: {1}, isTrigger: {2} chipType: {3}, chipStatus: {4}",
                isNull, isAvailable, isTrigger, chipType, chipStatus);
        }
    }

    public class Chip : MonoBehaviour
    {
        [SerializeField]
        protected SpriteRenderer spriteRenderer;
        [SerializeField]
        protected Animator animator;
        [SerializeField]
        protected Sprite normalSprite;
        [SerializeField]
        protected Material defaultMaterial;
        [SerializeField]
        protected Material grayscaleMaterial;
        [Space]
        [SerializeField]
        private E_ChipType chipType;
        [SerializeField]
        private bool isDefense;
        [SerializeField]
        private bool isAttack;

        /// <summary>
        /// Animator state hashes are computed once per instance from the state names, so Play only
        /// finds a state if the controller has one with exactly that name.
        /// </summary>
        protected int normalHash = Animator.StringToHash("NormalAnimation");
        protected int selectHash = Animator.StringToHash("SelectAnimation");
        protected int hintHash = Animator.StringToHash("HintAnimation");
        protected int deleteHash = Animator.StringToHash("DeleteAnimation");


        public E_ChipType ChipType => chipType;
        public bool IsDefense => isDefense;
        public bool IsAttack => isAttack;
        /// <summary>
        /// StartPosition and TargetPosition are set only by PlayMove, and nothing in this class
        /// moves the transform toward the target. Code outside reads them together with
        /// SpeedFactor.
        /// </summary>
        public Vector3 StartPosition { get; protected set; }
        public Vector3 TargetPosition { get; protected set; }
        public float SpeedFactor { get; set; }
        public E_ChipStatus ChipStatus { get; protected set; }
        /// <summary>
        /// PlayNormal sets this to true and this class never clears it, so whoever reads it has to
        /// reset it.
        /// </summary>
        public bool JustNowStopped { get; set; }




        private void Awake()
        {
            // The Animator stays off until a select or delete animation is played, so it cannot
            // overwrite the sprite, scale and rotation that ApplyNormal sets.
            animator.enabled = false;
        }

        public virtual void Init(bool isGrayscale)
        {
            ApplyGrayscale(isGrayscale);
            // Tints the sprite almost white. Hue can be anything, saturation is 0–0.1 and value is
            // 0.99–1, so chips differ only slightly in colour.
            spriteRenderer.color = UnityEngine.Random.ColorHSV(0f,1f,0f,0.1f,0.99f,1f);
        }

        /// <summary>
        /// Disabling the Animator first stops it from rewriting the sprite or transform. Scale and
        /// rotation then go back to identity, and the local position is left as it was.
        /// </summary>
        protected virtual void ApplyNormal()
        {
            animator.enabled = false;
            spriteRenderer.sprite = normalSprite;
            transform.localScale = Vector3.one;
            transform.rotation = Quaternion.identity;
        }

        public virtual void PlayNormal()
        {
            ApplyNormal();
            SpeedFactor = 0;
            ChipStatus = E_ChipStatus.Normal;
            JustNowStopped = true;
        }

        public void PlayMove(Vector3 toPosition)
        {
            PlayMove(transform.localPosition, toPosition, 0);
        }

        public void PlayMove(Vector3 fromPosition, Vector3 toPosition, float speedFactor)
        {
            ApplyNormal();
            // Places the chip at fromPosition before storing it as the start, so the recorded
            // start always matches where the chip actually is.
            StartPosition = transform.localPosition = fromPosition;
            TargetPosition = toPosition;
            SpeedFactor = speedFactor;
            ChipStatus = E_ChipStatus.Move;
        }

        public void PlaySwap()
        {
            ApplyNormal();
            ChipStatus = E_ChipStatus.Swap;
        }

        public void PlaySelect()
        {
            animator.enabled = true;
            // Layer -1 with normalized time 0 restarts the state from the beginning. Update(0)
            // applies its first frame now instead of on the next frame.
            animator.Play(selectHash, -1, 0);
            animator.Update(0);
            ChipStatus = E_ChipStatus.Select;
        }

        public void PlayHint()
        {
            ApplyNormal();
            ChipStatus = E_ChipStatus.Hint;
        }

        public void StopHint()
        {
            ApplyNormal();
            ChipStatus = E_ChipStatus.Normal;
        }

        public virtual void PlayDelete()
        {
            animator.enabled = true;
            animator.Play(deleteHash, -1, 0);
            animator.Update(0);
            ChipStatus = E_ChipStatus.Delete;
        }


        public virtual void ApplyGrayscale(bool value)
        {
            spriteRenderer.material = value ? grayscaleMaterial : defaultMaterial;
        }


        public bool IsAvailable()
        {
            // Select counts as available but not selectable, and Move, Swap and Delete are
            // neither. For example, a Hint chip passes both checks, while a Select chip passes
            // only IsAvailable.
            return ChipStatus == E_ChipStatus.Normal || ChipStatus == E_ChipStatus.Select || ChipStatus == E_ChipStatus.Hint;
        }

        public bool CanSelected()
        {
            return ChipStatus == E_ChipStatus.Normal || ChipStatus == E_ChipStatus.Hint;
        }


        public virtual bool IsTrigger()
        {
            return false;
        }


        // Animation
        private void OnEndAnimationDelete()
        {
            // Resets the visuals before recycling, so a pooled chip does not come back with the
            // delete animation's sprite or transform and a running Animator.
            ApplyNormal();
            ObjectPool.Recycle(gameObject);
        }


        #region Overrides
        public override string ToString()
        {
            return string.Format("[Chip] ChipType: {0}, TargetPosition: {1}, SpeedFactor: {2}, ChipStatus: {3}",
                chipType, TargetPosition, SpeedFactor, ChipStatus);
        }
        #endregion
    }
}
