/*
 * Shows the Sun using the star model path with its own asset and a fixed colour. The star's
 * InitObject calls the overridden InitSurface and InitEffect, so the Sun skips the B−V colour
 * lookup, and its start scale is then replaced with a value from the planet table.
 */
using System;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    public class SunInfoObject : StarInfoObject
    {
        public override void LoadResources(int id, Action<object, AssetBundle> loaded)
        {
            var filePath = "Stars/Sun";
            var bundlePath = Utils.GetAssetBundlesPath(filePath);

            LoadManager.LoadAsset(bundlePath, delegate (AssetBundle bundle)
            {
                loaded(bundle.LoadAsset("Sun"), bundle);
            });
        }

        public override void InitObject(object resources)
        {          
            // The star's InitObject sets a 1% start scale; it is overwritten here with half the
            // orrery size, looking the Sun up in the planet table.
            base.InitObject(resources);

            var planet = ObjectsDB.GetPlanet(selected.number);
            beginScale = planet.orrerySize / 2f;
        }

        protected override void InitSurface(GameObject gmObj)
        {
            if (gmObj != null)
            {
                mainObject = gmObj;
                mainObject.transform.parent = transform;
                Utils.SetLayerRecursively(mainObject, gameObject.layer);
                mainObject.transform.localScale = Vector3.one;

                // A fixed orange is used for the Sun, with alpha 70/255.
                InitEffect(new Color(255f / 255f, 173f / 255f, 82f / 255f, 70f / 255f));
            }
        }

        protected override void InitEffect(Color color)
        {
            effect = infoCamera.GetComponent<SunSurfaceEffect>();
            effect.enabled = true;

            effect.sunColor = color;
            // Unlike a star, the glow uses the Sun colour unchanged and blur is on.
            effect.glowTint = color;
            effect.sunTransform = transform;
            effect.enableBlur = true;
            effect.enableShaft = true;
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
