/*
 * Drives a 3D model in the info view. InitObject takes the camera from the parent InfoViewer.
 * UpdateAnimation turns the animation value and the current zoom into scale and objectRotation and
 * fades the child renderers, and Update places the model every frame from those values. The input
 * handlers only change userRotation and zoom, so both a drag and a zoom appear at the next
 * UpdateAnimation, the only place where they reach scale and objectRotation.
 */
using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
    /// <summary>
    /// A model shown by InfoViewer: placed distance units in front of the info camera (along its
    /// parent's forward, so ShiftObject moves it off centre), radius scale, turned by objectRotation.
    /// </summary>
    public class InfoModelObject : InfoObject
    {
        public Quaternion baseRotation = Quaternion.identity;
        public Quaternion userRotation = Quaternion.identity;
        /// <summary>
        /// Rebuilt in UpdateAnimation as userRotation applied after baseRotation.
        /// </summary>
        public Quaternion objectRotation = Quaternion.identity;
        public float baseScale = 1;
        public float beginScale = 1;
        public float scale;
        public float distance = 10;
        public float minZoom = 0.5f;
        public float maxZoom = 3;
        public Camera infoCamera;

        protected float zoom = 1;

        public override void InitObject(object resources)
        {
            base.InitObject(resources);
            infoCamera = transform.parent.GetComponent<InfoViewer>().infoCamera;
        }

        public override void UpdateAnimation(float animation, bool isOpen)
        {
            // Mathf.Lerp clamps animation to [0, 1]: scale grows from beginScale to baseScale and
            // is then multiplied by zoom.
            scale = Mathf.Lerp(beginScale, baseScale, animation) * zoom;
            objectRotation = userRotation * baseRotation;
            foreach (var r in GetComponentsInChildren<Renderer>())
            {
                r.material.SetFloat("_Alpha", animation);
            }
        }

        protected virtual void UpdateObject()
        {
            // Update can run before InitObject has set the camera.
            if (infoCamera == null) return;
            transform.position = Center();
            // The rotation is taken relative to the camera parent's frame, so the model turns with
            // the view.
            transform.rotation = Frame() * objectRotation;
            transform.localScale = Vector3.one * scale;
        }

        void Update()
        {
            UpdateObject();
        }

        private Quaternion Frame()
        {
            // Uses the camera parent's rotation, or the identity for a camera without a parent.
            var p = infoCamera.transform.parent;
            return p != null ? p.rotation : Quaternion.identity;
        }

        private Vector3 Center()
        {
            return infoCamera.transform.position + Frame() * Vector3.forward * distance;
        }

        // Puts target (a quad) at the model's centre facing the camera, sized to the model's
        // diameter plus twice the overlay.
        public void PlaceObjectBeforeCamera(float scale, float overlay, Transform target)
        {
            var cameraTransform = infoCamera.transform;
            target.position = Center();
            // The target's forward points from the camera to the model's centre.
            target.rotation = Quaternion.LookRotation(target.position - cameraTransform.position, cameraTransform.up);
            float size = 2 * (scale + overlay);
            var p = target.parent;
            // Dividing by the parent's lossyScale.x gives the intended world size when the parent
            // is scaled uniformly: scale 1, overlay 0.5 and parent scale 2 give size 3 and
            // localScale 1.5.
            target.localScale = Vector3.one * (p != null ? size / p.lossyScale.x : size);
        }

        // Diameter on screen of a sphere of radius scale, as a fraction of the screen height.
        public float GetCircleScreenSize(float scale)
        {
            // asin(r/d) is the angular radius of the sphere, and Min keeps the argument within
            // asin's range. Its tangent over tan(fov/2) compares the projected radius with half
            // the screen height, which equals diameter over height. Scale 1, distance 10 and fov
            // 60° give about 0.1005 / 0.577 ≈ 0.174.
            float a = Mathf.Asin(Mathf.Min(1, scale / distance));
            return Mathf.Tan(a) / Mathf.Tan(infoCamera.fieldOfView * Mathf.Deg2Rad / 2);
        }

        public override void OnMove(Vector3 pos, Vector3 deltaPos)
        {
            // This is degrees per pixel, so a drag across the full screen height turns 180°.
            // Pre-multiplying applies each new turn about the frame's up and right axes rather
            // than the model's own.
            float k = 180f / Screen.height;
            userRotation = Quaternion.AngleAxis(-deltaPos.x * k, Vector3.up) * Quaternion.AngleAxis(deltaPos.y * k, Vector3.right) * userRotation;
        }

        public override void OnMove2(Vector2[] pos, Vector2[] deltaPos)
        {
            if (pos.Length < 2) return;
            // Distance between the two touches before this move. Going from 100 px apart to 150 px
            // gives a factor of 1.5, and a zero starting distance is skipped to avoid dividing by
            // zero.
            float before = ((pos[0] - deltaPos[0]) - (pos[1] - deltaPos[1])).magnitude;
            if (before > 0)
            {
                Zoom((pos[0] - pos[1]).magnitude / before);
            }
        }

        public override void OnWheel(float wheel)
        {
            // Computes 1.1^wheel: +1 gives 1.1 and -1 gives about 0.909, so equal steps in and out
            // cancel unless the clamp intervenes.
            Zoom(Mathf.Pow(1.1f, wheel));
        }

        private void Zoom(float factor)
        {
            // With the defaults, zoom stays between 0.5 and 3.
            zoom = Mathf.Clamp(zoom * factor, minZoom, maxZoom);
        }
    }
}
