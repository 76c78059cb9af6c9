/*
 * Shows a star as a model from one shared bundle, coloured by the star's B−V index. InitObject
 * instantiates the model, colours its "Surface" child and turns on the SunSurfaceEffect on the
 * info camera. UpdateAnimation adds a slow spin each frame, and OnDestroy switches the effect off.
 * SunInfoObject overrides the surface and effect setup.
 */
using System;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    public class StarInfoObject : InfoModelObject
    {
        public float moveSpeed = 2;

        protected GameObject mainObject;
        protected SunSurfaceEffect effect;

        protected Quaternion moveRotation = Quaternion.identity;

        public override void LoadResources(int id, Action<object, AssetBundle> loaded)
        {
            // Every star loads the same bundle and asset, whatever its id.
            var filePath = "Stars/Star";
            var bundlePath = Utils.GetAssetBundlesPath(filePath);

            LoadManager.LoadAsset(bundlePath, delegate (AssetBundle bundle)
            {
                loaded(bundle.LoadAsset("Star"), bundle);
            });
        }

        public override void InitObject(object resources)
        {         
            base.InitObject(resources);

            // The zoom starts from 1% of the base scale.
            beginScale = baseScale * 0.01f;

            InitSurface((GameObject)GameObject.Instantiate(resources as UnityEngine.Object));
        }

        protected virtual void InitSurface(GameObject gmObj)
        {
            if (gmObj != null)
            {
                mainObject = gmObj;
                mainObject.transform.parent = transform;
                Utils.SetLayerRecursively(mainObject, gameObject.layer);
                mainObject.transform.localScale = Vector3.one;

                var star = ObjectsDB.GetStarObject(selected.number);
                // The colour comes from the star's B−V colour index.
                var color = SkyUtils.ColorFromBV(star.bv);

                var surfaceObject = mainObject.transform.Find("Surface").gameObject;
                var surfaceRenderer = surfaceObject.GetComponent<Renderer>();

                surfaceRenderer.material.SetColor("_Color", color);

                InitEffect(color);
            }
        }

        protected virtual void InitEffect(Color color)
        {
            // The effect lives on the info camera, not on this object, so OnDestroy must turn it
            // off or it would stay on for the next model.
            effect = infoCamera.GetComponent<SunSurfaceEffect>();
            effect.enabled = true;

            // Glow is a quarter of the star colour with alpha 77/255.
            var glowColor = color / 4; glowColor.a = 77f / 255f;

            effect.sunColor = color;
            effect.glowTint = glowColor;
            effect.sunTransform = transform;
            effect.enableBlur = false;
            effect.enableShaft = true;
        }

        public override void UpdateAnimation(float animation, bool isOpen)
        {
            base.UpdateAnimation(animation, isOpen);

            // The spin grows by moveSpeed degrees per second about the up axis and is applied in
            // the model's own frame, before the base and user rotations.
            moveRotation *= Quaternion.AngleAxis(Time.deltaTime * moveSpeed, Vector3.up);

            objectRotation = userRotation * baseRotation * moveRotation;
        }

        void Update()
        {
            UpdateObject();
        }

        private void OnDestroy()
        {
            if (null != effect)
            {
                effect.enabled = false;
            }
        }
    }
}
