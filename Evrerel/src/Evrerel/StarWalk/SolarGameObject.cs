using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    // A planet's sprite in the sky; the sprite's up follows the celestial north at the planet.
    public class SolarGameObject : MonoBehaviour
    {
        public PlanetObject planet;
        public Camera skyCamera;

        // The sprite's rotation on screen in degrees, counter-clockwise from the screen's up.
        public float SpriteAngle
        {
            get
            {
                Vector3D d = planet.direction;
                Vector3 north = skyCamera.transform.InverseTransformDirection((Vector3D.up - d * d.y).normalized);
                return Mathf.Atan2(-north.x, north.y) * Mathf.Rad2Deg;
            }
        }
    }
}
