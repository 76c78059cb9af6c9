/*
 * Loads a planet's display data and orbital elements from its JSON row and computes where the
 * planet is. HeliocentricPosition extrapolates the elements linearly to a Julian date, solves
 * Kepler's equation and rotates the orbit-plane point into ecliptic coordinates for
 * Navigator.FromEcliptic. position uses the navigator's date, and direction subtracts the
 * observer's position. Because moving is set, SkyObject derives ra and dec from this direction,
 * not from the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    // A planet or the Sun: Keplerian elements of J2000 and their rates per Julian century.
    public class PlanetObject : SkyObject
    {
        public float orrerySize;
        public float atmosphereColorR;
        public float atmosphereColorG;
        public float atmosphereColorB;
        public float atmosphereRadius;
        // a (AU), e, inclination, mean longitude, longitude of perihelion, longitude of ascending node (degrees).
        public double[] elements = new double[6];
        public double[] rates = new double[6];

        public PlanetObject(Dictionary<string, object> data)
        {
            // Set before Read, so the row's ra and dec are stored but the getters never return
            // them.
            moving = true;
            Read(data);
            orrerySize = (float)ObjectsDB.Number(data, "orrerySize");
            // "atmosphere" needs four numbers, and "elements" and "rates" need six each; a missing
            // key or a shorter list throws.
            var atmosphere = (List<object>)data["atmosphere"];
            atmosphereColorR = (float)ObjectsDB.Number(atmosphere[0]);
            atmosphereColorG = (float)ObjectsDB.Number(atmosphere[1]);
            atmosphereColorB = (float)ObjectsDB.Number(atmosphere[2]);
            atmosphereRadius = (float)ObjectsDB.Number(atmosphere[3]);
            for (int i = 0; i < 6; i++)
            {
                elements[i] = ObjectsDB.Number(((List<object>)data["elements"])[i]);
                rates[i] = ObjectsDB.Number(((List<object>)data["rates"])[i]);
            }
        }

        public override SkyObjectType type
        {
            get { return SkyObjectType.Planet; }
        }

        public override Texture Icon
        {
            // Looked up on every call, and gives null when no texture has that name.
            get { return Resources.Load("Textures/Interface/Search/Planets/" + name) as Texture; }
        }

        // Heliocentric, at the navigator's time.
        public override Vector3D position
        {
            get { return HeliocentricPosition(SkyCore.navigator.julianDate); }
        }

        // As seen by the observer.
        public override Vector3D direction
        {
            get { return (position - SkyCore.navigator.Position()).normalized; }
        }

        // Heliocentric position in the sky frame (AU) at the given Julian date, from the elements on the ecliptic of J2000.
        public Vector3D HeliocentricPosition(double julianDate)
        {
            const double rad = Navigator.Deg2Rad;
            // Julian centuries since J2000.0: date 2451545.0 gives t 0 and the elements unchanged,
            // while 2488070.0 gives t 1, each element plus one rate.
            double t = (julianDate - 2451545.0) / 36525;
            double[] k = new double[6];
            for (int i = 0; i < 6; i++) k[i] = elements[i] + rates[i] * t;
            // The argument of perihelion is the longitude of perihelion minus the node.
            double a = k[0], e = k[1], inc = k[2] * rad, node = k[5] * rad, peri = (k[4] - k[5]) * rad;
            // Mean anomaly is the mean longitude minus the longitude of perihelion. C# % keeps the
            // sign, so a negative difference stays negative, which sine and cosine accept.
            double m = ((k[3] - k[4]) % 360) * rad;
            double eccentricAnomaly = m;
            // Newton's method on E − e·sin E = M, starting at E = M, for a fixed 20 steps; with e
            // = 0 the first step already leaves E = M.
            for (int i = 0; i < 20; i++) eccentricAnomaly -= (eccentricAnomaly - e * Math.Sin(eccentricAnomaly) - m) / (1 - e * Math.Cos(eccentricAnomaly));
            // Orbit-plane coordinates, with x pointing toward perihelion.
            double xp = a * (Math.Cos(eccentricAnomaly) - e), yp = a * Math.Sqrt(1 - e * e) * Math.Sin(eccentricAnomaly);
            double cw = Math.Cos(peri), sw = Math.Sin(peri), cn = Math.Cos(node), sn = Math.Sin(node), ci = Math.Cos(inc);
            // The rotations by argument of perihelion, inclination and node, multiplied out.
            return Navigator.FromEcliptic(
                (cw * cn - sw * sn * ci) * xp + (-sw * cn - cw * sn * ci) * yp,
                (cw * sn + sw * cn * ci) * xp + (-sw * sn + cw * cn * ci) * yp,
                sw * Math.Sin(inc) * xp + cw * Math.Sin(inc) * yp);
        }
    }
}
