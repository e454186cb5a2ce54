/*
 * Plays the game's music and one-shot tones. The music and sound switches live in PlayerPrefs, not
 * in fields, so they hold across runs. The music switch mutes the looping source at once, while
 * the sound switch is only checked each time PlayTone is called.
 */
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 声音管理器：音乐和音效开关保存在PlayerPrefs中，默认打开
    /// </summary>
    [DisallowMultipleComponent]
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance;

        private AudioSource musicSource;
        private AudioSource soundSource;

        public bool MusicStatus
        {
            // A missing key reads as 1, which counts as on.
            get { return PlayerPrefs.GetInt("MusicStatus", 1) == 1; }
            set
            {
                PlayerPrefs.SetInt("MusicStatus", value ? 1 : 0);
                // Needs Awake to have created musicSource first.
                musicSource.mute = !value;
            }
        }

        public bool SoundStatus
        {
            get { return PlayerPrefs.GetInt("SoundStatus", 1) == 1; }
            set { PlayerPrefs.SetInt("SoundStatus", value ? 1 : 0); }
        }

        private void Awake()
        {
            Instance = this;
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.loop = true;
            // Applies the saved music switch at start, before anything plays.
            musicSource.mute = !MusicStatus;
            soundSource = gameObject.AddComponent<AudioSource>();
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void PlayTone(string toneName)
        {
            // With sound off the clip is not even loaded; when on, the tone comes from
            // Resources/Audio/<toneName>.
            if (SoundStatus)
            {
                soundSource.PlayOneShot(Resources.Load<AudioClip>("Audio/" + toneName));
            }
        }
    }
}
