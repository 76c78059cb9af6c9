/*
 * Shows a satellite model taken from an asset bundle named by the satellite's database entry.
 * LoadResources fetches the bundle asynchronously and returns the model asset with its bundle,
 * which the caller then owns. InitObject takes the orientation and scale from the entry, falling
 * back to fixed values, and instantiates the model as a child.
 */
using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
    public class SatelliteInfoObject : InfoModelObject
    {
        private SatelliteObject satellite;

        private GameObject satelliteObject = null;

        public override void LoadResources(int id, Action<object, AssetBundle> loaded)
        {
            var satelliteObject = ObjectsDB.GetSatellite(id);
            // Satellites with no database entry use a default model.
            var modelName = satelliteObject != null ? satelliteObject.modelName : "DefaultSatellite";
            var filePath = "Satellites/" + modelName;
            var bundlePath = Utils.GetAssetBundlesPath(filePath);

            LoadManager.LoadAsset(bundlePath, delegate (AssetBundle bundle)
            {
                // Reports back only when LoadManager delivers the bundle.
                loaded(bundle.LoadAsset(modelName), bundle);
            });
        }

        public override void InitObject(object resources)
        {
            base.InitObject(resources);

            satellite = ObjectsDB.GetSatellite(selected.number);
            if (satellite != null)
            {
                baseRotation = new Quaternion(
                    satellite.baseRotationX, satellite.baseRotationY, satellite.baseRotationZ, satellite.baseRotationW);
            }
            else
            {
                // Fixed orientation for satellites with no entry.
                baseRotation = new Quaternion(-0.3f, -0.9f, -0.2f, 0.3f);
            }

            InitSatelliteObject((GameObject)GameObject.Instantiate(resources as UnityEngine.Object));

            if (satellite != null)
            {
                // Only an entry's scale changes baseScale; the start scale is 10% of whatever
                // baseScale ends up as. E.g. entry scale 2 gives 6, then 0.6.
                baseScale = 3 * satellite.baseScale;
            }
            beginScale = baseScale * 0.1f;
        }

        private Boolean InitSatelliteObject(GameObject gmObj)
        {
            if (null == gmObj) return false;

            satelliteObject = gmObj;
            // The model sits at this object's origin with identity rotation and unit scale, on
            // this object's layer so the info camera draws it.
            satelliteObject.transform.parent = transform;
            Utils.SetLayerRecursively(satelliteObject, gameObject.layer);
            satelliteObject.transform.localScale = Vector3.one;
            satelliteObject.transform.localRotation = Quaternion.identity;

            return true;
        }

        void Update()
        {
            UpdateObject();
        }
    }
}
