// Stand-in for the Vuforia AR SDK: the tracking of image targets, whose status the host (the
// camera) reports through OnTrackerUpdate, and the camera device, which keeps and logs its focus mode.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia {
    public interface ITrackableEventHandler {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour {
        public enum Status { NOT_FOUND, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        private Status status = Status.NOT_FOUND;

        public string TrackableName { get { return gameObject.name; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) {
            handlers.Add(handler);
        }

        public void OnTrackerUpdate(Status newStatus) {
            Status previousStatus = status;
            status = newStatus;
            handlers.ForEach(h => h.OnTrackableStateChanged(previousStatus, newStatus));
        }
    }

    public class CameraDevice {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        public static readonly CameraDevice Instance = new CameraDevice();

        public FocusMode focusMode { get; private set; }

        public bool SetFocusMode(FocusMode mode) {
            focusMode = mode;
            Debug.Log("Camera focus mode: " + mode);
            return true;
        }
    }
}
