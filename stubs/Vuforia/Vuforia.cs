// Stand-in for Vuforia's image tracking, a device: the player marks which image targets the
// camera sees, until the camera stops; the camera prints when it starts and stops.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public class TrackableBehaviour : MonoBehaviour { }

    public class ImageTargetBehaviour : TrackableBehaviour { }

    public class BackgroundPlaneBehaviour : MonoBehaviour { }

    public class VideoBackgroundBehaviour : MonoBehaviour { }

    // On the AR camera: starts the camera device when it wakes.
    public class VuforiaBehaviour : MonoBehaviour
    {
        public static VuforiaBehaviour Instance;

        void Awake()
        {
            Instance = this;
            CameraDevice.Instance.Start();
        }
    }

    public class StateManager
    {
        public List<TrackableBehaviour> seen = new List<TrackableBehaviour>();

        public IEnumerable<TrackableBehaviour> GetActiveTrackableBehaviours() => seen.Where(t => t != null).ToList();
    }

    public class TrackerManager
    {
        public static TrackerManager Instance = new TrackerManager();
        StateManager stateManager = new StateManager();

        public StateManager GetStateManager() => stateManager;
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT }

        public static CameraDevice Instance = new CameraDevice();
        public bool isRunning;

        public bool Init(CameraDirection direction) => true;

        public bool Deinit() => true;

        public bool Start()
        {
            Console.WriteLine("[Camera] running");
            return isRunning = true;
        }

        public bool Stop()
        {
            Console.WriteLine("[Camera] stopped");
            isRunning = false;
            TrackerManager.Instance.GetStateManager().seen.Clear();
            return true;
        }
    }
}
