/*
 * Holds the wanted time scale apart from Unity's Time.timeScale so pausing can drop it to 0 and
 * restore it later. SetTimeScale while paused only records the value: SetTimeScale(2) during a
 * pause leaves 0 in effect, and UnPause then applies 2. TimeStamp gives the current UTC Unix time
 * in seconds.
 */
using System;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 时间管理器：暂停时记住时间缩放，恢复时还原
    /// </summary>
    public class TimeManager : Singleton<TimeManager>
    {
        private float timeScale = 1f;
        private bool isPause;

        public int TimeStamp
        {
            // Cast to int, so the value wraps after 2^31-1 seconds.
            get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        public void SetTimeScale(float scale)
        {
            timeScale = scale;
            if (!isPause)
            {
                Time.timeScale = scale;
            }
        }

        public void Pause(bool pauseAudio)
        {
            isPause = true;
            Time.timeScale = 0f;
            if (pauseAudio)
            {
                AudioListener.pause = true;
            }
        }

        public void UnPause(bool unPauseAudio)
        {
            isPause = false;
            // Unpausing without an earlier Pause just applies the stored scale again.
            Time.timeScale = timeScale;
            if (unPauseAudio)
            {
                AudioListener.pause = false;
            }
        }
    }
}
