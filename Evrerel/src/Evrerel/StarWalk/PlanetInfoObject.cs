/*
 * Builds and animates a planet model for the info viewer from textures named after the planet.
 * LoadResources fetches the main, bump, cloud and ring textures at once and returns them with no
 * asset bundle. InitObject orients the model as the planet is seen from the observer, picks a
 * surface shader and sets up the optional atmosphere and ring children. Each frame, UpdateObject
 * pushes the light direction into the surface, atmosphere and ring materials, scrolls the clouds
 * and re-aims the rings. OnDestroy releases the textures and material copies.
 */
using System;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    public class PlanetInfoObject : InfoModelObject
    {
        private PlanetObject planet;

        private bool hasClouds;
        private float cloudOffset = 0;

        public GameObject surface;
        public GameObject atmosphere;
        public GameObject rings;
        public float ringScaleKoef = 1f;

        private Renderer surfaceRenderer;
        private Renderer atmosphereRenderer;
        private Renderer ringsRenderer;

        private Texture mainTexture;
        private Texture bumpTexture;
        private Texture cloudTexture;
        private Texture ringTexture;

        /// <summary>
        /// Travels through InfoViewer as a plain object; any texture that wasn't found is null.
        /// </summary>
        public class PlanetResources
        {
            public Texture2D Main { get; private set; }
            public Texture2D Bump { get; private set; }
            public Texture2D Cloud { get; private set; }
            public Texture2D Rings { get; private set; }

            public PlanetResources(
                Texture2D main,
                Texture2D bump,
                Texture2D cloud,
                Texture2D rings)
            {
                Main = main;
                Bump = bump;
                Cloud = cloud;
                Rings = rings;
            }
        }

        public override void LoadResources(int id, Action<object, AssetBundle> action)
        {
            var planet = ObjectsDB.GetPlanet(id);
            var main = Resources.Load("Textures/Planets/Main/" + planet.name) as Texture2D;
            var bump = Resources.Load("Textures/Planets/Bump/" + planet.name) as Texture2D;
            var cloud = Resources.Load("Textures/Planets/Clouds/" + planet.name) as Texture2D;
            // Ring textures carry a "Rings" suffix after the planet name.
            var rings = Resources.Load("Textures/Planets/Rings/" + planet.name + "Rings") as Texture2D;
            // The callback runs before this method returns; the null bundle leaves InfoViewer
            // nothing to unload.
            action(new PlanetResources(main, bump, cloud, rings), null);
        }

        public override void InitObject(object resources)
        {
            base.InitObject(resources);

            var planetResources = (PlanetResources)resources;
            mainTexture = planetResources.Main;
            bumpTexture = planetResources.Bump;
            cloudTexture = planetResources.Cloud;
            ringTexture = planetResources.Rings;

            planet = ObjectsDB.GetPlanet(selected.number);

            var navigator = SkyCore.navigator;

            SolarScript skyViewSolar = GameObject.Find("/Sky/Solar").GetComponent<SolarScript>();

            var baseSolarObject = skyViewSolar.GetBaseSolarObject(planet.name);

            // The observer's up is made perpendicular to the view direction before building the
            // look rotation; its inverse becomes the base rotation.
            if (baseSolarObject.Name != "Saturn")
            {
                var pos = baseSolarObject.GetPosition(navigator) - navigator.Position();
                var direction = pos.normalized;
                var up = (navigator.Up() - direction * Vector3D.Dot(navigator.Up(), direction)).normalized;
                var lookRotation = QuaternionD.LookRotation(direction, up);
                baseRotation = (Quaternion)QuaternionD.Inverse(lookRotation);
            }
            else
            {
                Debug.Log("WOW, ITS SATURN");
                // Saturn takes its tilt from the sprite angle of its sky object: a roll by that
                // angle about Z plus a 10 degree tip about X whose sign follows the angle (0
                // counts as positive). E.g. -25 gives Euler(-10, 0, -25).
                SolarGameObject solarGM = skyViewSolar.GetSolarGameObject(planet.id);
                float sAngle = solarGM.SpriteAngle;
                baseRotation = Quaternion.Euler(10f * Mathf.Sign(sAngle), 0, sAngle);
                Debug.Log(solarGM.SpriteAngle);
            }

            transform.localScale = Vector3.one * baseScale;
            // The model starts its zoom at half the planet's orrery size.
            beginScale = planet.orrerySize / 2f;

            InitMaterial();
            UpdateAnimation(0, true);

            UpdateObject();
        }

        protected virtual void InitMaterial()
        {
            InitSurface();
            InitAtmosphere();
            InitRings();
        }

        private void InitSurface()
        {
            // Neither texture gives Solid, bump only gives Bump, clouds only gives Clouds, and
            // both give BumpClouds.
            var shaderName = "Solid";
            if (bumpTexture && !cloudTexture) shaderName = "Bump";
            if (!bumpTexture && cloudTexture) shaderName = "Clouds";
            if (bumpTexture && cloudTexture) shaderName = "BumpClouds";
            var shader = Resources.Load("Shaders/" + shaderName) as Shader;

            surfaceRenderer = surface.GetComponent<Renderer>();
            surfaceRenderer.material.shader = shader;
            surfaceRenderer.material.SetTexture("_MainTex", mainTexture);

            if (bumpTexture)
            {
                surfaceRenderer.material.SetTexture("_BumpTex", bumpTexture);
            }

            if (cloudTexture)
            {
                hasClouds = true;

                if (planet.name == "Venus")
                {
                    // Venus clouds are tinted a dark brown.
                    surfaceRenderer.material.SetColor("_CloudsCol", new Color(50f / 255f, 40f / 255f, 30f / 255f));
                }

                surfaceRenderer.material.SetTexture("_CloudsTex", cloudTexture);
            }
        }

        private void InitAtmosphere()
        {
            // Atmosphere and rings are optional children; when null they are skipped here and in
            // every update.
            if (null == atmosphere) return;

            atmosphereRenderer = atmosphere.GetComponent<Renderer>();

            Debug.Log("planet.atmosphereColorR " + planet.atmosphereColorR);
            atmosphereRenderer.material.color = new Color(planet.atmosphereColorR, planet.atmosphereColorG, planet.atmosphereColorB);
            atmosphereRenderer.material.SetFloat("_Radius", planet.atmosphereRadius);
        }

        private void InitRings()
        {
            if (null == rings) return;

            ringsRenderer = rings.GetComponent<Renderer>();
            ringsRenderer.material.SetTexture("_MainTex", ringTexture);
        }

        private void UpdateSurface()
        {
            var dir = lightDirection.normalized;

            if (surfaceRenderer != null)
            {
                surfaceRenderer.material.SetVector("_LightPos", new Vector4(dir.x, dir.y, dir.z, 1));

                if (hasClouds)
                {
                    // Scrolls the cloud texture sideways by one full width every 300 seconds.
                    cloudOffset += Time.deltaTime / 300;
                    surfaceRenderer.material.SetTextureOffset("_CloudsTex", new Vector2(cloudOffset, 0));
                }
            }
        }

        private void UpdateAtmosphere()
        {
            if (null == atmosphere) return;

            float overlay = 0.02f;

            PlaceObjectBeforeCamera(scale, overlay * scale, atmosphere.transform);
            // The atmosphere texture's V range is stretched by atmoQ (at least 1) around its
            // centre: offset 0.5 - 0.5q keeps v = 0.5 fixed. E.g. q = 3 maps 0..1 to -1..2.
            float atmoQ = Mathf.Max(1, 4 * GetCircleScreenSize(scale));

            atmosphereRenderer.material.mainTextureScale = new Vector2(1, atmoQ);
            atmosphereRenderer.material.mainTextureOffset = new Vector2(1, (0.5f - 0.5f * atmoQ));

            // The light direction is put into the atmosphere's own rotation frame before being
            // passed to its shader.
            Vector3 dir = Quaternion.Inverse(atmosphere.transform.localRotation) * (lightDirection.normalized);

            atmosphereRenderer.material.SetVector("_LightPos", new Vector4(dir.x, dir.y, dir.z, 1));

        }

        private void UpdateRings()
        {
            if (null == rings) return;

            var lightDir = surface.transform.InverseTransformDirection(lightDirection).normalized;
            // Light azimuth around the surface's up axis, plus 180 degrees; the rings are turned
            // by it on top of the surface rotation.
            var angley = Mathf.Atan2(lightDir.x, lightDir.z) * Mathf.Rad2Deg + 180;

            rings.transform.localRotation = surface.transform.localRotation * Quaternion.AngleAxis(angley, Vector3.up);
            rings.transform.localScale = surface.transform.localScale / ringScaleKoef;

            // Brightness comes from how steeply light hits the ring plane, at least 0.1, then plus
            // 0.3 and capped at 1. E.g. light in the plane gives 0.4, and light 45° above it gives
            // 1.5 + 0.3, capped to 1.
            var ringBrightness = Mathf.Max(0.1f, Mathf.Abs(lightDir.y) / Mathf.Sqrt(lightDir.z * lightDir.z + lightDir.x * lightDir.x) * 1.5f);
            ringBrightness = Mathf.Min(ringBrightness + 0.3f, 1);

            ringsRenderer.material.color = new Color(ringBrightness, ringBrightness, ringBrightness);
        }

        protected override void UpdateObject()
        {
            // Base update runs first so the surface transform is current before the rings copy its
            // rotation and scale.
            base.UpdateObject();

            UpdateSurface();
            UpdateAtmosphere();
            UpdateRings();
        }

        void Update()
        {
            UpdateObject();
        }

        private void OnDestroy()
        {
            // Releases the textures loaded in LoadResources.
            Resources.UnloadAsset(mainTexture);
            Resources.UnloadAsset(bumpTexture);
            Resources.UnloadAsset(cloudTexture);
            Resources.UnloadAsset(ringTexture);
            // The renderers' own material copies are not freed with the object.
            if (surfaceRenderer != null) Destroy(surfaceRenderer.material);
            if (atmosphereRenderer != null) Destroy(atmosphereRenderer.material);
            if (ringsRenderer != null) Destroy(ringsRenderer.material);
        }
    }
}
