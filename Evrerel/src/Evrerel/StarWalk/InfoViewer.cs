/*
 * Shows a 3D model of the selected sky object through its own camera and layer, with a two-stage
 * transition in each direction. Show zooms the sky camera onto the object while the model's
 * resources load. When the zoom finishes, the global info-mode flag turns on, UpdateCamera swaps
 * the sky, HUD and flare cameras for the info camera and builds the model, and Update fades it in.
 * Hide fades the model out; once the fade reaches zero, the sky zooms back to its saved scale and
 * the model and its resources are released. Touch and wheel input goes straight to the model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;
using System.Linq;
using Evrerel.StarWalk;

namespace Evrerel.StarWalk
{
    public class InfoViewer : MonoBehaviour
    {
        /// <summary>
        /// The info camera's culling mask holds only this layer, and CreateObject moves the model
        /// onto it, so the info camera draws the model and nothing outside that layer.
        /// </summary>
        private const string INFO_LAYER_NAME = "Info";

        /// <summary>
        /// Base field of view of the info camera in degrees; on landscape screens CameraFOV turns
        /// it into the horizontal span.
        /// </summary>
        private const float cameraFOV = 45;
        private const double Deg2Rad = Math.PI / 180.0;
        /// <summary>
        /// Divides the per-frame fade step, so larger values make the model fade in and out more
        /// slowly.
        /// </summary>
        public float fadeSpeed = 1;

        public Camera infoCamera;
        private SkyViewerScript skyViewer;
        private Camera hudCamera;
        private Camera flareCamera;

        /// <summary>
        /// Runs CLOSED, then SKYZOOMIN (Show), then MODELZOOMIN (sky zoom done), then MODELZOOMOUT
        /// (Hide), then SKYZOOMOUT (fade back at zero), then CLOSED; the zoom callbacks check the
        /// state so a later call is not undone.
        /// </summary>
        private State state = State.CLOSED;
        private float fadeAlpha = 0;

        private SelectionScript selection;
        /// <summary>
        /// Holds selection.UnselectWhenOffscreen as it was before SkyZoomIn turned it off; put back
        /// only when the zoom-out completes.
        /// </summary>
        private bool unselectWhenOffscreenBackup;

        private InfoObject infoObject;
        public GameObject infoLight;

        private static readonly Dictionary<SkyObjectType, String> s_prefabPaths = new Dictionary<SkyObjectType, string>
        {
            { SkyObjectType.DeepSpace, "DeepSpaceInfo" },
            { SkyObjectType.Asteroid, "EllipticalInfo" },
            { SkyObjectType.Dwarf, "EllipticalInfo" },
            { SkyObjectType.Comet, "CometInfo" },
            { SkyObjectType.Satellite, "SatelliteInfo" },
            { SkyObjectType.Star, "StarInfo" }
        };
        private static readonly SkyObjectType[] s_lightenedTypes = {
            SkyObjectType.Planet, SkyObjectType.Asteroid, SkyObjectType.Dwarf, SkyObjectType.Comet, SkyObjectType.Satellite
        };
        private static readonly string s_prefabFolder = "Prefabs/InfoObjects/";
        private GameObject prefab;
        /// <summary>
        /// Sky scale from before the zoom-in, the target of SkyZoomOut.
        /// </summary>
        private float lastScale;

        /// <summary>
        /// Filled by the prefab's load callback and passed to InitObject; the bundle is owned here
        /// and unloaded in RemoveObject.
        /// </summary>
        private object resources;
        private AssetBundle bundle;

        /// <summary>
        /// Set only by a load callback that arrives while opening; UpdateCamera won't turn on the
        /// info camera or build the model until it is true.
        /// </summary>
        private bool isLoaded;

        private bool _shiftObject;

        /// <summary>
        /// When set, the info camera is yawed -10 degrees about its up axis so the model sits
        /// off-centre, and SkyZoomIn turns the sky target by the matching angle; clearing it leaves
        /// the rotation as it is.
        /// </summary>
        public bool ShiftObject
        {
            set
            {
                _shiftObject = value;
                if (_shiftObject && infoCamera != null)
                {
                    infoCamera.transform.localRotation = Quaternion.AngleAxis(-10, Vector3.up);                    
                }
            }
            get
            {
                return _shiftObject;
            }
        }

        private enum State
        {
            OPENED,
            CLOSED,
            SKYZOOMIN,
            SKYZOOMOUT,
            MODELZOOMIN,
            MODELZOOMOUT
        }

        // Use this for initialization
        void Start()
        {
            skyViewer = GameObject.Find("/SkyViewer").GetComponent<SkyViewerScript>();
            hudCamera = GameObject.Find("/HudCamera").GetComponent<Camera>();
            flareCamera = GameObject.Find("/FlareCamera").GetComponent<Camera>();
            selection = GameObject.Find("/Selection").GetComponent<SelectionScript>();

            infoCamera.gameObject.SetActive(false);
            // Limits the info camera to the info layer; it stays inactive until info mode starts
            // and the resources are loaded.
            infoCamera.cullingMask = 1 << GetLayer();

            if (ShiftObject)
            {
                infoCamera.transform.localRotation = Quaternion.AngleAxis(-10, Vector3.up);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Fade-out has finished, so the sky zooms back and the model is released; the check
            // comes before the fade step, so this runs on the frame after fadeAlpha reaches 0.
            if (state == State.MODELZOOMOUT && fadeAlpha == 0)
            {
                SkyZoomOut();
                RemoveObject();
            }

            UpdateCamera();
            UpdateLighting();

            if (infoObject)
            {
                // The target is 1 only in MODELZOOMIN and 0 in every other state; isFade tells the
                // model whether a fade is in progress.
                var isFade = state == State.MODELZOOMIN || state == State.MODELZOOMOUT;
                var fadeToRight = state == State.MODELZOOMIN;

                MathEx.go_to(ref fadeAlpha, fadeToRight ? 1 : 0, Time.deltaTime / fadeSpeed);
                infoObject.UpdateAnimation(fadeAlpha, isFade);
            }
        }

        /// <summary>
        /// The sky zoom and the resource load start together, and either may finish first.
        /// </summary>
        public void Show()
        {
            SkyZoomIn();
            LoadObject();
        }

        private void SkyZoomIn()
        {
            state = State.SKYZOOMIN;
            lastScale = skyViewer.Scale;

            var selectedObject = selection.GetSelectedObject;

            unselectWhenOffscreenBackup = selection.UnselectWhenOffscreen;
            selection.UnselectWhenOffscreen = false;

            var dir = selectedObject.direction;
            if (ShiftObject)
            {
                skyViewer.ObserverDirection = skyViewer.ObserverDirection;

                // Turns the info camera's -10 degree yaw into a fraction of its half field of view
                // (a tangent ratio), then scales that fraction by the sky camera's half field at
                // the object's InfoScale to get the angle the sky target is turned about the
                // view's vertical axis.
                double t = Math.Tan(-10 * Deg2Rad) / Math.Tan(CameraFOV(cameraFOV) * Deg2Rad / 2);
                double angle = Math.Atan(t * skyViewer.cameraFOVbyUniversal(SkyViewerScript.FovByScale(selectedObject.InfoScale)) / 2 * Deg2Rad);

                var lookRot = QuaternionD.LookRotation(selectedObject.direction, SkyCore.navigator.Up());
                var viewVerticalAxe = lookRot * Vector3D.up;
                dir = QuaternionD.AngleAxis(angle, viewVerticalAxe) * selectedObject.direction;
            }

            // The progress callback fades the selection mark out during the zoom; the completion
            // callback enters info mode only if no Hide changed the state meanwhile.
            skyViewer.SetObserverCamera(dir, selectedObject.InfoScale, true,
                delegate (float progress)
                {
                    selection.MarkAlpha = 1 - progress;
                },
                delegate
                {
                    if (state == State.SKYZOOMIN)
                    {
                        States.isInfoMode = true;
                        selection.MarkAlpha = 0;
                        state = State.MODELZOOMIN;
                    }
                }
        , 1);
        }

        private void SkyZoomOut()
        {
            // Cleared first, so UpdateCamera brings the sky cameras back and turns off the info
            // camera while the zoom-out runs.
            States.isInfoMode = false;

            state = State.SKYZOOMOUT;

            var selectedObject = selection.GetSelectedObject;
            skyViewer.SetObserverCamera(selectedObject, lastScale,
                delegate (float progress)
                {
                    selection.MarkAlpha = progress;
                },
                delegate
                {
                    // Restores the selection settings only if a new Show has not started during
                    // the zoom-out.
                    if (state == State.SKYZOOMOUT)
                    {
                        selection.UnselectWhenOffscreen = unselectWhenOffscreenBackup;
                        selection.MarkAlpha = 1;

                        state = State.CLOSED;
                    }
                });
        }

        public void Hide()
        {
            state = State.MODELZOOMOUT;
        }

        /// <summary>
        /// True for any selected object except constellations and meteor showers; for those two
        /// types the sky cameras stay on in info mode and the light is not updated.
        /// </summary>
        private Boolean needFade()
        {
            var so = selection.GetSelectedObject;
            return (so != null && !(so.type == SkyObjectType.Constellation || so.type == SkyObjectType.MeteorShower));
        }

        private bool enableCameras;
        private void UpdateCamera()
        {
            // The sky, HUD and flare cameras go off only in info mode with a selection of a
            // fadeable type; each switch acts only when the state differs, so the effects manager
            // sees one add or remove per change.
            enableCameras = !States.isInfoMode || selection.SelectedTypeNum == null || !needFade();
            if (skyViewer.CamerasActive != enableCameras)
            {
                skyViewer.CamerasActive = enableCameras;
            }
            if (hudCamera.gameObject.activeSelf != enableCameras)
            {
                if (enableCameras)
                {
                    CamerasEffectsManager.Instance.AddMainCamera(hudCamera);
                }
                else
                {
                    CamerasEffectsManager.Instance.RemoveMainCamera(hudCamera);
                }

                hudCamera.gameObject.SetActive(enableCameras);
            }
            if (flareCamera.gameObject.activeSelf != enableCameras)
            {
                flareCamera.gameObject.SetActive(enableCameras);
            }

            // While info mode is on but isLoaded is false, value stays false and the camera stays
            // off, so the mismatch repeats every frame until the load lands; then the camera turns
            // on and the model is built once.
            if (States.isInfoMode != infoCamera.gameObject.activeSelf)
            {
                var value = States.isInfoMode && isLoaded;
                if (value)
                {
                    CamerasEffectsManager.Instance.AddMainCamera(infoCamera);
                }
                else
                {
                    CamerasEffectsManager.Instance.RemoveMainCamera(infoCamera);
                }
                infoCamera.gameObject.SetActive(value);

                if (value)
                {
                    CreateObject();
                }
            }

            if (States.isInfoMode)
            {
                infoCamera.fieldOfView = CameraFOV(cameraFOV);
                if (ShiftObject)
                {
                    infoCamera.transform.localRotation = Quaternion.AngleAxis(-10, Vector3.up);
                }
            }
        }

        /// <summary>
        /// Unity's field of view is vertical, so on landscape screens the angle is converted to
        /// keep it as the horizontal span; 114.59156 is 2 × 180/π. E.g. 45 on 1920×1080: tan 22.5°
        /// = 0.414, × 1080/1920 = 0.233, atan = 0.229 rad, × 114.59 ≈ 26.2° vertical.
        /// </summary>
        private float CameraFOV(float fov)
        {
            if (Screen.width > Screen.height)
            {
                fov = 114.59156f * Mathf.Atan(Mathf.Tan(fov * Mathf.Deg2Rad / 2.0f) * Screen.height / Screen.width);
            }

            return fov;
        }

        private int GetLayer()
        {
            return LayerMask.NameToLayer(INFO_LAYER_NAME);
        }

        private void UpdateLighting()
        {
            if (States.isInfoMode && needFade() && infoObject != null)
            {
                var selectedObject = selection.GetSelectedObject;

                // Points from the object toward the Sun.
                infoObject.lightDirection = -(Vector3)(selectedObject.position - SkyCore.navigator.Sun.position).normalized;
            }
        }

        private void LoadObject()
        {
            prefab = LoadPrefab();
            if (prefab != null)
            {
                var infoObjectBase = prefab.GetComponent<InfoObject>();
                // LoadResources is called on the prefab asset's component, not on an instance. A
                // result is kept only while opening (OPENED, SKYZOOMIN or MODELZOOMIN); one that
                // lands after Hide has its bundle unloaded at once.
                infoObjectBase.LoadResources(
                    selection.SelectedTypeNum.number,
                    delegate (object result, AssetBundle bundle)
                    {
                        if (state == State.OPENED || state == State.SKYZOOMIN || state == State.MODELZOOMIN)
                        {
                            isLoaded = true;
                            resources = result;
                            this.bundle = bundle;
                        }
                        else
                        if (bundle != null)
                        {
                            bundle.Unload(true);
                            bundle = null;
                        }
                    });
            }
        }

        private GameObject LoadPrefab()
        {
            // Types not in the table and not planets (e.g. constellations) get no prefab, so
            // nothing is loaded and no model is shown.
            var type = selection.SelectedTypeNum.type;
            string prefabPath;
            if (s_prefabPaths.TryGetValue(type, out prefabPath))
            {
                return LoadPrefabFromFile(prefabPath);
            }
            else if (type == SkyObjectType.Planet)
            {
                var planet = ObjectsDB.GetPlanet(selection.SelectedTypeNum.number);
                // A prefab named after the planet is preferred, with the shared planet prefab as
                // the fallback.
                return LoadPrefabFromFile(planet.name) ?? LoadPrefabFromFile("PlanetInfo");
            }
            else
            {
                return null;
            }
        }

        private GameObject LoadPrefabFromFile(string path)
        {
            // Resources.Load returns null when nothing is at the path, and the cast gives null for
            // a non-GameObject asset.
            return Resources.Load(s_prefabFolder + path) as GameObject;
        }

        private void CreateObject()
        {
            SwitchLight(selection.SelectedTypeNum.type);

            if (prefab != null)
            {
                // The clone goes under this viewer on the info layer, gets the selection and
                // resources, and is drawn at alpha 0 so the fade-in starts from invisible.
                var gm = Instantiate(prefab);
                gm.SetActive(true);

                GameObjectExtensions.SetLayerRecursively(gm, GetLayer());

                infoObject = gm.GetComponent<InfoObject>();
                infoObject.transform.parent = transform;
                infoObject.name = selection.SelectedTypeNum.type.ToString();
                infoObject.selected = selection.SelectedTypeNum;
                infoObject.InitObject(resources);

                infoObject.UpdateAnimation(0, true);
            }
        }

        private void SwitchLight(SkyObjectType skyObjectType)
        {
            // Only switches the light on; RemoveObject switches it off.
            if (s_lightenedTypes.Contains(skyObjectType))
            {
                infoLight.SetActive(true);
            }
        }

        private void RemoveObject()
        {
            // References are dropped before Resources.UnloadUnusedAssets so it can free the prefab
            // and resources; Unload(true) also unloads the assets taken from the bundle. isLoaded
            // is reset so the next Show waits for a new load.
            prefab = null;
            resources = null;
            if (bundle != null)
            {
                bundle.Unload(true);
                bundle = null;
            }

            if (infoObject != null)
            {
                var gm = infoObject.gameObject;
                infoObject = null;
                Destroy(gm);
            }

            infoLight.SetActive(false);
            Resources.UnloadUnusedAssets();

            isLoaded = false;
        }

        /// <summary>
        /// These input handlers pass events to the current model and do nothing while there is
        /// none.
        /// </summary>
        public void OnBegin(Vector3 pos)
        {
            if (infoObject != null)
            {
                infoObject.OnBegin(pos);
            }
        }

        public void OnEnd()
        {
            if (infoObject != null)
            {
                infoObject.OnEnd();
            }
        }

        public void OnMove(Vector3 pos, Vector3 deltaPos)
        {
            if (infoObject != null)
            {
                infoObject.OnMove(pos, deltaPos);
            }
        }

        public void OnMove2(Vector2[] pos, Vector2[] deltaPos)
        {
            if (infoObject != null)
            {
                infoObject.OnMove2(pos, deltaPos);
            }
        }

        public void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
        {
            if (infoObject != null)
            {
                infoObject.OnSlide(pos, deltaPos, deltaTime);
            }
        }

        public void OnWheel(float wheel)
        {
            if (infoObject != null)
            {
                infoObject.OnWheel(wheel);
            }
        }
    }
}
