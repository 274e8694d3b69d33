/*
 * Plays a rank-change sequence. Init stores the old and new ranks, hides the view and resets the
 * tinted images to white. Show then activates the view and starts a coroutine that shows the old
 * rank, glows its stars, and lights gained stars or removes lost ones. If the rank number changes,
 * it plays a change clip whose midpoint swaps in the new rank. Each animator phase is waited on by
 * polling animator.enabled, which the animation callback methods turn off, and onAnimationEnded
 * fires after the last step; Init must run before Show because the coroutine reads both stored
 * ranks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
    public class RankAnimationView : RankView
    {
        /// <summary>
        /// Raised once, at the end of the coroutine, on every path including an old rank that is
        /// already legend.
        /// </summary>
        public System.Action onAnimationEnded;

        [Space]
        [SerializeField]
        private GameObject starParticlePrefab;
        [SerializeField]
        private GameObject confettiParticlePrefab;

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Image rankImage;
        [SerializeField]
        private Image glowStarImage;
        [SerializeField]
        private IntensityRGBHelper intensityRGBHelper;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Image changeImage;

        [Space]
        [SerializeField]
        private Color blackoutColor;
        [SerializeField]
        private Sprite changeSprite;
        [SerializeField]
        private Sprite blackoutChangeSprite;

        private int showHash = Animator.StringToHash("ShowAnimation");
        private int changeHash = Animator.StringToHash("ChangeAnimation");

        Rank oldRank;
        Rank newRank;

        public void Init(Rank oldRank, Rank newRank)
        {
            this.oldRank = oldRank;
            this.newRank = newRank;

            // Starts hidden; Show reactivates it before calling StartCoroutine, since Unity cannot
            // start a coroutine on an inactive object.
            gameObject.SetActive(false);
            glowStarImage.gameObject.SetActive(false);
            animator.enabled = false;
            // Undoes the blackoutColor tint that a downgrade in OnMiddleChangeAnimation applies to
            // these images.
            wingLeftImage.color = Color.white;
            wingRightImage.color = Color.white;
            rankImage.color = Color.white;
            rankBgImage.color = Color.white;
            rankIconImage.color = Color.white;

            // The name reflects the old rank at first; OnMiddleChangeAnimation replaces it with
            // the new rank's name.
            if (oldRank.IsLegend)
            {
                nameText.text = Singleton<Localization>.Instance.Get("rank_name_legend");
            }
            else
            {
                nameText.text = Singleton<Localization>.Instance.Get($"rank_name_{oldRank.RankNumber}");
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            StartCoroutine(ShowCorutine());
        }

        private IEnumerator ShowCorutine()
        {
            // An old legend rank displays the new rank directly and skips every star and change
            // step below.
            if (oldRank.IsLegend)
            {
                SetRank(newRank);
            }
            else
            {
                SetRank(oldRank);
            }
            animator.enabled = true;
            animator.Play(showHash, -1, 0f);
            // Evaluates the animator at once so the clip's first frame is applied before the next
            // render.
            animator.Update(0f);

            // Loops until OnEndShowAnimation disables the animator.
            while (animator.enabled)
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);

            if (!oldRank.IsLegend)
            {
                int addStars;
                int loop;
                // Upgrade path, also taken when the new rank is legend even if its total stars are
                // not higher.
                if (newRank.TotalStars > oldRank.TotalStars
                    || newRank.IsLegend)
                {
                    changeImage.sprite = changeSprite;

                    // Highlights each star the old rank already has without changing its sprite.
                    for (loop = 0; loop < oldRank.StarsInRank; loop++)
                    {
                        yield return GlowStarCorutine(loop, isTurnOn: false);
                    }

                    addStars = newRank.TotalStars - oldRank.TotalStars;
                    // Caps the lit stars at the old rank's slots. For example, 2 stars in rank, a
                    // maximum of 3 and a gain of 4 gives 2 + 4 > 3, so addStars becomes 1.
                    if (oldRank.StarsInRank + addStars > oldRank.StarsMaxInRank)
                    {
                        addStars = oldRank.StarsMaxInRank - oldRank.StarsInRank;
                    }

                    for (loop = 0; loop < addStars; loop++)
                    {
                        yield return GlowStarCorutine(oldRank.StarsInRank + loop, isTurnOn: true);
                    }

                    // Only a different rank number plays the change clip; staying in the same rank
                    // ends after the newly lit stars.
                    if (oldRank.RankNumber != newRank.RankNumber)
                    {
                        intensityRGBHelper.Set(1f, 1f, 1f, 0f);
                        animator.enabled = true;
                        animator.Play(changeHash, -1, 0f);
                        animator.Update(0f);

                        while (animator.enabled)
                        {
                            yield return null;
                        }

                        // OnMiddleChangeAnimation has set every star sprite to off, so the new
                        // rank's stars are relit here starting from index 0.
                        for (loop = 0; loop < newRank.StarsInRank; loop++)
                        {
                            yield return GlowStarCorutine(loop, isTurnOn: true);
                        }
                    }
                }
                else
                {
                    changeImage.sprite = blackoutChangeSprite;
                    // For example, totals of 10 then 7 lose 3 stars, but with only 2 stars in the
                    // rank, 2 are removed, at indices 1 and then 0.
                    addStars = oldRank.TotalStars - newRank.TotalStars;
                    if (addStars > oldRank.StarsInRank)
                    {
                        addStars = oldRank.StarsInRank;
                    }

                    // Removes stars from the highest index downward.
                    for (loop = 1; loop <= addStars; loop++)
                    {
                        yield return RemoveStarCorutine(oldRank.StarsInRank - loop);
                    }

                    if (oldRank.RankNumber != newRank.RankNumber)
                    {
                        intensityRGBHelper.Set(0f, 0f, 0f, 0f);
                        animator.enabled = true;
                        animator.Play(changeHash, -1, 0f);
                        animator.Update(0f);

                        while (animator.enabled)
                        {
                            yield return null;
                        }
                    }
                }
            }

            onAnimationEnded?.Invoke();
        }

        /// <summary>
        /// Places glowStarImage over the star, then fades its alpha up and back down at 5 per
        /// unscaled second, about 0.2 s each way, so it still runs when Time.timeScale is zero.
        /// When isTurnOn is set, it spawns a particle and switches the star to onStarSprite at peak
        /// brightness. The sound path includes the index, so each star position plays its own clip.
        /// </summary>
        private IEnumerator GlowStarCorutine(int index, bool isTurnOn)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound($"Sounds/GlowStar{index}");

            var rect = currentStarRects[index];
            glowStarImage.gameObject.SetActive(true);
            glowStarImage.rectTransform.anchoredPosition = rect.position;
            if (isTurnOn)
            {
                ObjectPool.Spawn(starParticlePrefab, transform, rect.position);
            }

            var color = glowStarImage.color;
            color.a = 0f;

            while (color.a < 1f)
            {
                color.a += Time.unscaledDeltaTime * 5f;
                glowStarImage.color = color;
                yield return null;
            }

            if (isTurnOn)
            {
                starImages[index].sprite = onStarSprite;
            }

            while (color.a > 0f)
            {
                color.a -= Time.unscaledDeltaTime * 5f;
                glowStarImage.color = color;
                yield return null;
            }
        }

        /// <summary>
        /// Turns the star off immediately with a particle burst, then waits one second of scaled
        /// time, unlike the unscaled glow fade.
        /// </summary>
        private IEnumerator RemoveStarCorutine(int index)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/RemoveStar");

            var rect = currentStarRects[index];
            starImages[index].sprite = offStarSprite;
            ObjectPool.Spawn(starParticlePrefab, transform, rect.position);

            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Unity animation events can call private methods by name; disabling the animator here
        /// releases the wait loop after the show clip.
        /// </summary>
        private void OnEndShowAnimation()
        {
            animator.enabled = false;
        }

        /// <summary>
        /// Runs midway through the change clip and swaps the displayed rank and name to the new
        /// rank. A legend gets its own sound and confetti. A star gain plays a success sound with
        /// confetti and resets every star to off so ShowCorutine can relight them. A loss tints the
        /// wings and rank images with blackoutColor.
        /// </summary>
        private void OnMiddleChangeAnimation()
        {
            SetRank(newRank);
            if (newRank.IsLegend)
            {
                nameText.text = Singleton<Localization>.Instance.Get("rank_name_legend");
            }
            else
            {
                nameText.text = Singleton<Localization>.Instance.Get($"rank_name_{newRank.RankNumber}");
            }

            if (newRank.IsLegend)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/ChangeRankLegend");
                ObjectPool.Spawn(confettiParticlePrefab, transform);
            }
            else
            {
                if (newRank.TotalStars > oldRank.TotalStars)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/UpgradeShipSuccess");
                    ObjectPool.Spawn(confettiParticlePrefab, transform);
                    for (int i = 0; i < starImages.Length; i++)
                    {
                        starImages[i].sprite = offStarSprite;
                    }
                }
                else
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/GameLoss");
                    wingLeftImage.color = blackoutColor;
                    wingRightImage.color = blackoutColor;
                    rankImage.color = blackoutColor;
                    rankBgImage.color = blackoutColor;
                    rankIconImage.color = blackoutColor;
                }
            }
        }

        /// <summary>
        /// Disabling the animator releases the wait loop after the change clip.
        /// </summary>
        private void OnEndChangeAnimation()
        {
            animator.enabled = false;
        }
    }
}
