using UnityEngine;

namespace Evrerel.StarWalk
{
    // The star glow image effect of the info camera; the star models set its fields.
    public class SunSurfaceEffect : MonoBehaviour
    {
        public Color sunColor;
        public Color glowTint;
        public Transform sunTransform;
        public bool enableBlur;
        public bool enableShaft;

        Material material;

        // Draws the image through the glow material, centred on the star's place on this camera's view.
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (material == null)
            {
                material = new Material(Shader.Find("Hidden/SunSurface"));
            }
            material.SetColor("_SunColor", sunColor);
            material.SetColor("_GlowTint", glowTint);
            material.SetVector("_SunPosition", GetComponent<Camera>().WorldToViewportPoint(sunTransform.position));
            material.SetFloat("_Blur", enableBlur ? 1 : 0);
            material.SetFloat("_Shaft", enableShaft ? 1 : 0);
            Graphics.Blit(source, destination, material);
        }
    }
}
