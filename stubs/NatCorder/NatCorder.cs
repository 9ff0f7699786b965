// Stand-in for the NatCorder video recorder, an encoder: the recorders count the frames they
// see, and StopRecording writes a placeholder clip that states its format and frame counts.
using System;
using System.IO;
using UnityEngine;
using NatCorderU.Core.Clocks;

namespace NatCorderU.Core
{
    public enum Container { MP4 }

    public class VideoFormat
    {
        internal string text;

        /// <summary>
        /// Bitrate and keyframe interval are ignored here; only size and frame rate reach the
        /// clip's text, whereas NatCorder's encoder uses all five.
        /// </summary>
        public VideoFormat(int width, int height, int framerate, int bitrate, int keyframeInterval) =>
            text = width + "x" + height + " at " + framerate + " fps";
    }

    public class AudioFormat
    {
        public static AudioFormat Unity = new AudioFormat();
    }

    public static class NatCorder
    {
        public static bool IsRecording;
        static string format;
        static Action<string> callback;
        internal static string frames = "";

        public static void StartRecording(Container container, VideoFormat videoFormat, AudioFormat audioFormat, Action<string> recordingCallback)
        {
            IsRecording = true;
            format = container + " " + videoFormat.text;
            frames = "";
            callback = recordingCallback;
        }

        public static void StopRecording()
        {
            IsRecording = false;
            var path = Path.Combine(Application.persistentDataPath, "recording_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff") + ".mp4");
            File.WriteAllText(path, "placeholder clip, " + format + "\n" + frames);
            callback(path);
        }
    }
}

namespace NatCorderU.Core.Clocks
{
    public interface IClock { }

    public class RealtimeClock : IClock { }
}

namespace NatCorderU.Core.Recorders
{
    // Sits on the recorded object and counts a frame each step until Dispose.
    public abstract class Recorder : MonoBehaviour, IDisposable
    {
        int count;

        void Update() => count++;

        public void Dispose()
        {
            NatCorder.frames += GetType().Name + " frames: " + count + "\n";
            Destroy(this);
        }
    }

    public class CameraRecorder : Recorder
    {
        public static CameraRecorder Create(Camera camera, IClock clock) => camera.gameObject.AddComponent<CameraRecorder>();
    }

    public class AudioRecorder : Recorder
    {
        public static AudioRecorder Create(AudioSource audioSource, bool mute, IClock clock) => audioSource.gameObject.AddComponent<AudioRecorder>();
    }
}
