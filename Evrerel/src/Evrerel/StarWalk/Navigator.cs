using System;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    /// <summary>
    /// The observer's place and time. The sky frame is equatorial (J2000) and maps 1:1 onto world space:
    /// +y toward the north celestial pole, +z toward RA 0h, -x toward RA 6h, so that from the origin
    /// (left-handed world) east lies left of north as on the real sky. Positions are heliocentric, in AU.
    /// </summary>
    public class Navigator
    {
        public const double Deg2Rad = Math.PI / 180.0;
        private const double Obliquity = 23.43928 * Deg2Rad;

        // Degrees: north and east positive (default: Greenwich).
        public double latitude = 51.4779;
        public double longitude = 0;
        public double julianDate = DateTime.UtcNow.ToOADate() + 2415018.5;

        public PlanetObject Sun
        {
            get { return ObjectsDB.GetPlanet("Sun"); }
        }

        // The Earth's heliocentric position.
        public Vector3D Position()
        {
            return ObjectsDB.GetPlanet("Earth").HeliocentricPosition(julianDate);
        }

        // The zenith.
        public Vector3D Up()
        {
            return Direction(SiderealTime(), latitude);
        }

        // Local mean sidereal time in hours.
        double SiderealTime()
        {
            double d = julianDate - 2451545.0, t = d / 36525;
            double gmst = 280.46061837 + 360.98564736629 * d + 0.000387933 * t * t - t * t * t / 38710000;
            return Repeat((gmst + longitude) / 15, 24);
        }

        public double Altitude(Vector3D direction)
        {
            return Math.Asin(Math.Max(-1, Math.Min(1, Vector3D.Dot(direction.normalized, Up())))) / Deg2Rad;
        }

        public double Azimuth(Vector3D direction)
        {
            Vector3D up = Up();
            Vector3D north = (Vector3D.up - up * up.y).normalized;
            Vector3D east = Direction(SiderealTime() + 6, 0);
            return Repeat(Math.Atan2(Vector3D.Dot(direction, east), Vector3D.Dot(direction, north)) / Deg2Rad, 360);
        }

        public static Vector3D Direction(double ra, double dec)
        {
            double a = ra * 15 * Deg2Rad, d = dec * Deg2Rad;
            return FromEquatorial(Math.Cos(d) * Math.Cos(a), Math.Cos(d) * Math.Sin(a), Math.Sin(d));
        }

        public static double RightAscension(Vector3D direction)
        {
            return Repeat(Math.Atan2(-direction.x, direction.z) / Deg2Rad / 15, 24);
        }

        public static double Declination(Vector3D direction)
        {
            return Math.Asin(direction.normalized.y) / Deg2Rad;
        }

        // Right-handed equatorial coordinates (x to RA 0h, y to RA 6h, z to the pole) in the sky frame.
        public static Vector3D FromEquatorial(double x, double y, double z)
        {
            return new Vector3D(-y, z, x);
        }

        public static Vector3D FromEcliptic(double x, double y, double z)
        {
            return FromEquatorial(x, y * Math.Cos(Obliquity) - z * Math.Sin(Obliquity), y * Math.Sin(Obliquity) + z * Math.Cos(Obliquity));
        }

        private static double Repeat(double value, double length)
        {
            value %= length;
            return value < 0 ? value + length : value;
        }
    }
}
