/*
 * Listens to a Vuforia image target's tracking state and switches the target's content on or off.
 * Start registers this handler with the TrackableBehaviour on the same object. Each state change
 * then calls ForImageTarget.Show or Hide, toggles every renderer and collider beneath the target,
 * and tells Autofocus.instance to stop or start focusing.
 */
using UnityEngine;
using Vuforia;

public enum FestivalType { spring, lanternFestival, spriteSweeping, valleyRain, snow, snowIndoor };

namespace Vuforia {
    public class DalletiaTrackableEventHandler : MonoBehaviour,ITrackableEventHandler {
        public FestivalType festivalType;

        private ForImageTarget forImageTarget;

        private TrackableBehaviour mTrackableBehaviour;

        void Start() {
            forImageTarget = GetComponent<ForImageTarget>();
            // ForImageTarget must sit on the same object, because both branches of the callback
            // use it without a null check.
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour) {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,TrackableBehaviour.Status newStatus) {
            // Only these three states count as found, and any other status takes the lost branch.
            if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED || newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
                forImageTarget.Show();
                OnTrackingFound();
                Autofocus.instance.StopFocus();
            }
            else {
                forImageTarget.Hide();
                OnTrackingLost();
                Autofocus.instance.StartFocus();
            }
        }

        private void OnTrackingFound() {
            // Passing true includes inactive children, so hidden parts of the content are toggled
            // too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents) {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents) {
                component.enabled = true;
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }

        private void OnTrackingLost() {
            // Mirrors OnTrackingFound and disables the same set of components.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents) {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents) {
                component.enabled = false;
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
    }
}
