using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    // An Earth satellite on a plain circular orbit: altitude (km), period (minutes), inclination, ascending node
    // and argument of latitude (degrees, equatorial) at the epoch (Julian date). The id is its catalogue number.
    public class SatelliteObject : SkyObject
    {
        private const double EarthRadius = 6378.137, AU = 149597870.7;

        public string modelName;
        public float baseRotationX;
        public float baseRotationY;
        public float baseRotationZ;
        public float baseRotationW;
        public float baseScale;
        public double altitude, period, inclination, node, latitudeArgument, epoch;

        public SatelliteObject(Dictionary<string, object> data)
        {
            moving = true;
            Read(data);
            modelName = ObjectsDB.Text(data, "model");
            var rotation = (List<object>)data["rotation"];
            baseRotationX = (float)ObjectsDB.Number(rotation[0]);
            baseRotationY = (float)ObjectsDB.Number(rotation[1]);
            baseRotationZ = (float)ObjectsDB.Number(rotation[2]);
            baseRotationW = (float)ObjectsDB.Number(rotation[3]);
            baseScale = (float)ObjectsDB.Number(data, "scale");
            altitude = ObjectsDB.Number(data, "altitude");
            period = ObjectsDB.Number(data, "period");
            inclination = ObjectsDB.Number(data, "inclination");
            node = ObjectsDB.Number(data, "node");
            latitudeArgument = ObjectsDB.Number(data, "latitudeArgument");
            epoch = ObjectsDB.Number(data, "epoch");
        }

        public override SkyObjectType type
        {
            get { return SkyObjectType.Satellite; }
        }

        public override Texture Icon
        {
            get { return Resources.Load("Textures/Interface/Search/Satellites/Satellite") as Texture; }
        }

        // Geocentric position in the sky frame (km) at the given Julian date.
        private Vector3D GeocentricPosition(double julianDate)
        {
            const double rad = Navigator.Deg2Rad;
            double u = (latitudeArgument + 360 * (julianDate - epoch) * 1440 / period) * rad;
            double r = EarthRadius + altitude, i = inclination * rad, n = node * rad;
            return Navigator.FromEquatorial(
                r * (Math.Cos(n) * Math.Cos(u) - Math.Sin(n) * Math.Sin(u) * Math.Cos(i)),
                r * (Math.Sin(n) * Math.Cos(u) + Math.Cos(n) * Math.Sin(u) * Math.Cos(i)),
                r * Math.Sin(u) * Math.Sin(i));
        }

        // Heliocentric (AU), at the navigator's time.
        public override Vector3D position
        {
            get { return SkyCore.navigator.Position() + GeocentricPosition(SkyCore.navigator.julianDate) * (1 / AU); }
        }

        // As seen from the observer's place on the Earth's surface.
        public override Vector3D direction
        {
            get
            {
                var navigator = SkyCore.navigator;
                return (GeocentricPosition(navigator.julianDate) - navigator.Up() * EarthRadius).normalized;
            }
        }
    }
}
