// Stand-in for the Java side's com.minonia.superpowered.MusicPlay, the Superpowered audio player,
// reached through AndroidJavaClass. Not the maker's code.
// Loading an existing .mp3 reports 0 (ready) and its length (NLayer reads it); a file that is missing
// or not MPEG audio reports -1. While playing, the position (ms) moves with game time times the speed,
// and at the end the result turns 2 (finished), unless looping. Nothing is heard.
using System;
using System.IO;
using NLayer;
using UnityEngine;

namespace Android
{
    [JavaClass("com.minonia.superpowered.MusicPlay")]
    public static class MusicPlay
    {
        // A setting of the host: the SD card folder.
        public static string SDCardDir = Directory.GetCurrentDirectory();

        // As last set by the game.
        public static float Volume = 1f;
        static float speed = 1f;

        static int result = -1;
        static bool playing, loop;
        static float position, length, lastTime;

        // Moves the position on by the game time gone since the last call, while playing.
        static void Advance()
        {
            if (playing)
            {
                position += Math.Max(0f, Time.time - lastTime) * 1000f * speed;
                if (position >= length)
                {
                    if (loop)
                    {
                        position %= length;
                    }
                    else
                    {
                        position = length;
                        playing = false;
                        result = 2;
                    }
                }
            }
            lastTime = Time.time;
        }

        public static void SetContext(object context)
        {
        }

        public static void InitAudio()
        {
        }

        public static void onSuperpoweredLoadMusic(string path, bool playAfterLoad, bool isLoop)
        {
            Advance();
            result = -1;
            playing = false;
            position = length = 0;
            loop = isLoop;
            try
            {
                using (MpegFile mp3 = new MpegFile(path))
                {
                    length = (float)mp3.Duration.TotalMilliseconds;
                }
            }
            catch (Exception)
            {
            }
            if (length > 0)
            {
                result = 0;
                playing = playAfterLoad;
            }
        }

        public static int onSuperpoweredLoadMusicResult()
        {
            Advance();
            return result;
        }

        public static void onSuperpoweredPlay()
        {
            Advance();
            playing = result >= 0;
        }

        public static void onSuperpoweredPause()
        {
            Advance();
            playing = false;
        }

        public static bool onSuperpoweredIsPlaying()
        {
            Advance();
            return playing;
        }

        public static float onSuperpoweredGetPosition()
        {
            Advance();
            return position;
        }

        public static int onSuperpoweredGetCurrentLength()
        {
            return (int)length;
        }

        // Seeks to ms, then stays paused (andStop) or plays on, as the game's AudioSource way does.
        public static void onSuperpoweredSetPosition(float ms, bool andStop, bool synchronisedStart)
        {
            Advance();
            position = ms;
            playing = !andStop && result >= 0;
            if (result == 2 && position < length)
            {
                result = 0;
            }
        }

        public static void onSuperpoweredSetSpeed(float speed)
        {
            Advance();
            MusicPlay.speed = speed;
        }

        public static void onSuperpoweredSetVolume(float volume)
        {
            Volume = volume;
        }

        // The stand-in has no beat analysis.
        public static string onSuperpoweredGetBPM(string path)
        {
            return "";
        }

        public static string onSuperpoweredSDCardDir()
        {
            return SDCardDir;
        }

        // The device is in the US.
        public static string GetDeviceCountry()
        {
            return "US";
        }

        public static void onSuperpoweredBackground()
        {
        }

        public static void onSuperpoweredForeground()
        {
        }

        public static void onSuperpoweredDestroy()
        {
            playing = false;
            result = -1;
        }
    }
}
