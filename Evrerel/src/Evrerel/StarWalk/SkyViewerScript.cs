/*
 * Owns the view direction and scale of the sky cameras. SetObserverCamera records a move from the
 * current direction and scale to new ones. Update then advances the move through Step each frame,
 * or when idle reapplies the current values, so the cameras follow changes of the navigator's
 * zenith. Step turns the direction along the great circle between the two and interpolates scale
 * linearly. It calls onProgress on every step and onFinish once at the end, and a move without
 * animation completes inside the call.
 */
using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
    /// <summary>
    /// Points the sky cameras (its children, the main camera first) along ObserverDirection, with
    /// the navigator's zenith up, and gives them the field of view of Scale.
    /// </summary>
    public class SkyViewerScript : MonoBehaviour
    {
        const float widestFOV = 120f;
        const float narrowestFOV = 0.5f;
        const float moveDuration = 1f;

        /// <summary>
        /// Collected once in Awake, including inactive cameras.
        /// </summary>
        Camera[] cameras;
        Vector3 direction = Vector3.forward;
        /// <summary>
        /// The default 0.3 gives FovByScale about 59°.
        /// </summary>
        float scale = 0.3f;
        bool camerasActive = true;

        bool moving;
        Vector3 fromDirection, toDirection;
        float fromScale, toScale, duration, elapsed;
        Action<float> onProgress;
        Action onFinish;

        void Awake()
        {
            cameras = GetComponentsInChildren<Camera>(true);
            // Needs SkyCore.navigator to be set already, since UpdateCameras asks it for up.
            UpdateCameras();
        }

        public float Scale
        {
            get { return scale; }
        }

        public Vector3 ObserverDirection
        {
            get { return direction; }
            set
            {
                // During a move, the next Step recomputes direction from fromDirection and
                // replaces this value.
                direction = value.normalized;
                UpdateCameras();
            }
        }

        public bool CamerasActive
        {
            get { return camerasActive; }
            set
            {
                camerasActive = value;
                // Paired with CamerasEffectsManager as InfoViewer pairs the HUD camera, since it draws its listed cameras itself.
                foreach (var c in cameras)
                {
                    if (value)
                    {
                        c.enabled = true;
                        CamerasEffectsManager.Instance.AddMainCamera(c);
                    }
                    else
                    {
                        CamerasEffectsManager.Instance.RemoveMainCamera(c);
                        c.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// The universal field of view (across the screen's longer side) in degrees: widest at scale 0,
        /// narrowest at 1.
        /// </summary>
        public static float FovByScale(float scale)
        {
            float s = 1 - Mathf.Clamp01(scale);
            // Quadratic in 1 − scale: scale 0 gives 120°, 1 gives 0.5°, and 0.3 gives 0.5 + 119.5
            // × 0.49 ≈ 59.1°. The angle changes least per step of scale near 1, where the view is
            // narrowest.
            return narrowestFOV + (widestFOV - narrowestFOV) * s * s;
        }

        /// <summary>
        /// The vertical field of view that spans fov across the longer side of the screen.
        /// </summary>
        public float cameraFOVbyUniversal(float fov)
        {
            if (Screen.width > Screen.height)
            {
                // Camera.fieldOfView is vertical, so in landscape the angle across the width is
                // converted with tan(v/2) = tan(h/2) × height / width. On 1920×1080, 90° becomes
                // about 58.7°. In portrait or square the longer side is already vertical.
                fov = 2 * Mathf.Rad2Deg * Mathf.Atan(Mathf.Tan(fov * Mathf.Deg2Rad / 2) * Screen.height / Screen.width);
            }
            return fov;
        }

        public void SetObserverCamera(Vector3 direction, float scale, bool animated, Action<float> onProgress, Action onFinish, float duration)
        {
            fromDirection = this.direction;
            toDirection = direction.normalized;
            fromScale = this.scale;
            toScale = scale;
            // A duration of 0 makes Step treat progress as 1.
            this.duration = animated ? duration : 0;
            this.onProgress = onProgress;
            this.onFinish = onFinish;
            elapsed = 0;
            moving = true;
            // Without animation the move finishes here, and both callbacks run before this
            // returns.
            if (!animated)
            {
                Step();
            }
        }

        public void SetObserverCamera(SkyObject target, float scale, Action<float> onProgress, Action onFinish)
        {
            // Uses the target's direction at the time of the call, moving over moveDuration, one
            // second.
            SetObserverCamera(target.direction, scale, true, onProgress, onFinish, moveDuration);
        }

        void Update()
        {
            if (moving)
            {
                elapsed += Time.deltaTime;
                Step();
            }
            else
            {
                UpdateCameras();
            }
        }

        void Step()
        {
            // Duration 1 and elapsed 0.25 give progress 0.25; an elapsed time past the duration
            // clamps to 1.
            float progress = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
            float angle = Vector3.Angle(fromDirection, toDirection);
            // Turning about the cross product keeps direction on the great circle from
            // fromDirection to toDirection.
            direction = Quaternion.AngleAxis(angle * progress, Vector3.Cross(fromDirection, toDirection)) * fromDirection;
            if (progress == 1)
            {
                // Snaps to the exact target, so no rounding from the rotation remains.
                direction = toDirection;
            }
            scale = Mathf.Lerp(fromScale, toScale, progress);
            UpdateCameras();
            // onProgress and onFinish are called without null checks, so both must be given.
            onProgress(progress);
            if (progress == 1)
            {
                moving = false;
                onFinish();
            }
        }

        void UpdateCameras()
        {
            // The navigator's up serves as the cameras' up, which keeps the zenith at the top of
            // the view.
            var rotation = Quaternion.LookRotation(direction, SkyCore.navigator.Up());
            float fov = cameraFOVbyUniversal(FovByScale(scale));
            foreach (var c in cameras)
            {
                c.transform.rotation = rotation;
                c.fieldOfView = fov;
            }
        }
    }
}
