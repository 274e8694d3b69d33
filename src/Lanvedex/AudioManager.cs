namespace Lanvedex
{
    using System.Collections;
    using UnityEngine;

    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        public enum E_AudioChanel : int
        {
            Sound,
            Music,
            Voice,
            Count
        }

        private AudioSource[] audioSources;

        private float[] audioVolumes;

        private Coroutine changeMusicCoroutine;

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);

            gameObject.AddComponent<AudioListener>();

            this.audioSources = new AudioSource[(int)E_AudioChanel.Count];

            for (int i = 0; i < (int)E_AudioChanel.Count; i++)
            {
                this.audioSources[i] = gameObject.AddComponent<AudioSource>();
            }

            this.audioVolumes = new float[] { 1f, 1f, 1f };

            SetMute(E_AudioChanel.Sound, AppSettings.SoundMute);
            SetMute(E_AudioChanel.Music, AppSettings.MusicMute);
            SetMute(E_AudioChanel.Voice, AppSettings.VoiceMute);
        }

        public void SetMute(E_AudioChanel audioChanel, bool value)
        {
            this.audioSources[(int)audioChanel].mute = value;
        }

        public bool GetMute(E_AudioChanel audioChanel)
        {
            return this.audioSources[(int)audioChanel].mute;
        }

        public void SetVolume(E_AudioChanel audioChanel, float value)
        {
            this.audioVolumes[(int)audioChanel] = value;
            this.audioSources[(int)audioChanel].volume = value;
        }

        public float GetVolume(E_AudioChanel audioChanel)
        {
            return this.audioVolumes[(int)audioChanel];
        }

        public void PlaySound(string path)
        {
            AudioClip audioClip = Resources.Load<AudioClip>(path);

            PlaySound(audioClip);
        }

        public void PlaySound(AudioClip audioClip)
        {
            this.audioSources[(int)E_AudioChanel.Sound].PlayOneShot(audioClip);
        }

        public void PlayVoice(string path)
        {
            AudioClip audioClip = Resources.Load<AudioClip>(path);

            PlayVoice(audioClip);
        }

        public void PlayVoice(AudioClip audioClip)
        {
            this.audioSources[(int)E_AudioChanel.Voice].clip = audioClip;
            this.audioSources[(int)E_AudioChanel.Voice].loop = false;
            this.audioSources[(int)E_AudioChanel.Voice].Play();
        }

        public void StopVoice()
        {
            this.audioSources[(int)E_AudioChanel.Voice].Stop();
        }

        public bool IsPlayVoice()
        {
            return this.audioSources[(int)E_AudioChanel.Voice].isPlaying;
        }

        public void PlayMusic(string path, bool loop, float offset = 0)
        {
            AudioClip audioClip = Resources.Load<AudioClip>(path);

            PlayMusic(audioClip, loop, offset);
        }

        public void PlayMusic(AudioClip audioClip, bool loop, float offset = 0)
        {
            this.audioSources[(int)E_AudioChanel.Music].clip = audioClip;
            this.audioSources[(int)E_AudioChanel.Music].loop = loop;
            this.audioSources[(int)E_AudioChanel.Music].time = offset;
            this.audioSources[(int)E_AudioChanel.Music].Play();
        }

        public void ChangeMusic(string path, bool loop)
        {
            AudioClip audioClip = Resources.Load<AudioClip>(path);

            ChangeMusic(audioClip, loop);
        }

        public void ChangeMusic(AudioClip audioClip, bool loop)
        {
            if(changeMusicCoroutine != null)
            {
                StopCoroutine(changeMusicCoroutine);

                changeMusicCoroutine = null;
            }

            changeMusicCoroutine = StartCoroutine(ChangeMusicProcess(audioClip, loop));
        }

        public bool IsPlayMusic()
        {
            return this.audioSources[(int)E_AudioChanel.Music].isPlaying;
        }

        public bool IsPlayMusic(string name)
        {
            if(audioSources[(int)E_AudioChanel.Music].isPlaying == true && audioSources[(int)E_AudioChanel.Music].clip.name == name)
            {
                return true;
            }

            return false;
        }

        public void StopMusic()
        {
            this.audioSources[(int)E_AudioChanel.Music].Stop();
        }

        public void PauseMusic(bool pause)
        {
            if (pause == true)
            {
                this.audioSources[(int)E_AudioChanel.Music].Pause();
            }
            else
            {
                this.audioSources[(int)E_AudioChanel.Music].Play();
            }
        }

        public float GetMusicTime()
        {
            return this.audioSources[(int)E_AudioChanel.Music].time;
        }

        private IEnumerator ChangeMusicProcess(AudioClip audioClip, bool loop)
        {
            while (this.audioSources[(int)E_AudioChanel.Music].volume > 0.0f)
            {
                this.audioSources[(int)E_AudioChanel.Music].volume -= Time.unscaledDeltaTime;
                yield return null;
            }

            PlayMusic(audioClip, loop, 0.0f);

            while (this.audioSources[(int)E_AudioChanel.Music].volume < GetVolume(E_AudioChanel.Music))
            {
                this.audioSources[(int)E_AudioChanel.Music].volume += Time.unscaledDeltaTime;
                yield return null;
            }

            this.audioSources[(int)E_AudioChanel.Music].volume = GetVolume(E_AudioChanel.Music);
            
            changeMusicCoroutine = null;
        }
    }
}
