/*
 * Drives a tutorial guide character that shows itself, speaks a voice clip and hides again.
 * ShowAndSpeak picks the hand pose, stores the clip, sets the message and restarts the show
 * animation. When OnEndShowAnimation runs while IsSpeaking is still set, a coroutine plays the
 * speak animation and the voice, and waits until the voice stops. The skip button clears
 * IsSpeaking and stops that coroutine and the voice. Hide plays the hide animation, and
 * OnEndHideAnimation deactivates the object, which is what IsShow reads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Tutorial
{
    public class Character : MonoBehaviour
    {
    #region Inspector

        [SerializeField]
        Animator animator;
        [SerializeField]
        Button skipButton;
        [SerializeField]
        Text messageText;

        [SerializeField]
		GameObject handRight_1;
        [SerializeField]
		GameObject handRight_2;
        [SerializeField]
		GameObject handRight_2_2;
        [SerializeField]
		GameObject handRight_3;

    #endregion

        readonly int showHash = Animator.StringToHash("ShowAnimation");
        readonly int speakHash = Animator.StringToHash("SpeakAnimation");
        readonly int idleHash = Animator.StringToHash("IdleAnimation");
        readonly int hideHash = Animator.StringToHash("HideAnimation");

        AudioClip voiceAudioClip;
        Coroutine showSpeakCorutine;

        public bool IsSpeaking { get; private set; }
        public bool IsShow
        {
            get
            {
                // activeSelf stays true while the hide animation runs, until OnEndHideAnimation
                // turns the object off.
                return gameObject.activeSelf;
            }
        }

        void Start()
        {
            skipButton.onClick.AddListener(skipButton_OnClick);
        }

        public void ShowAndSpeak(E_ManPose manPose, string message, AudioClip audioClip)
        {
            // All hands are cleared first so only the chosen pose shows; a pose not listed in the
            // switch leaves every hand hidden.
            handRight_1.SetActive(false);
            handRight_2.SetActive(false);
            handRight_2_2.SetActive(false);
            handRight_3.SetActive(false);

			switch (manPose)
            {
				case E_ManPose.Pose_1: 
					handRight_1.SetActive(true);
					break;
				case E_ManPose.Pose_2: 
					handRight_2.SetActive(true);
                    handRight_2_2.SetActive(true);
					break;
				case E_ManPose.Pose_3: 
					handRight_3.SetActive(true);
					break;
			}

            voiceAudioClip = audioClip;

            // Set before the show animation starts, so a skip click during the show clears it and
            // OnEndShowAnimation then starts no voice.
            IsSpeaking = true;
            gameObject.SetActive(true);
            messageText.text = message;
            animator.Play(showHash, -1, 0);
            // Update(0) applies the restarted state at once rather than on the next animator
            // update.
            animator.Update(0);
        }

        void SkipSpeak()
        {
            IsSpeaking = false;
            // The voice is stopped only while the coroutine runs; once it ends by itself the
            // handle is already null.
            if (showSpeakCorutine != null)
            {
                StopCoroutine(showSpeakCorutine);
                showSpeakCorutine = null;
                AudioManager.Instance.StopVoice();
            }
        }

        void ShowSpeak(AudioClip audioClip)
        {
            showSpeakCorutine = StartCoroutine(ShowSpeakCorutine(audioClip));
        }

        IEnumerator ShowSpeakCorutine(AudioClip audioClip)
        {
            IsSpeaking = true;
            animator.Play(speakHash, -1, 0);
            animator.Update(0);
            AudioManager.Instance.PlayVoice(audioClip);
            // Polls once per frame; IsSpeaking and the handle are reset only when the voice
            // finishes here or when SkipSpeak stops the coroutine.
            while (AudioManager.Instance.IsPlayVoice())
            {
                yield return null;
            }
            IsSpeaking = false;
            showSpeakCorutine = null;
        }

        public void ShowIdle()
        {
            animator.Play(idleHash, -1, 0);
            animator.Update(0);
        }

        public void Hide()
        {
            animator.Play(hideHash, -1, 0);
            animator.Update(0);
        }

        void OnEndShowAnimation()
        {
            if (IsSpeaking)
            {
                ShowSpeak(voiceAudioClip);
            }
        }

        void OnEndHideAnimation()
        {
            gameObject.SetActive(false);
        }

        void skipButton_OnClick()
        {
            if (!IsSpeaking)
            {
                return;
            }

            AudioManager.Instance.PlaySound("Sounds/Click");
            SkipSpeak();
        }
    }
}
