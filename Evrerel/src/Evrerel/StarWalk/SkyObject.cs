/*
 * Base for every catalog entry. Read fills name, id, ra, dec and magnitude from a JSON row, and
 * the rest derives from direction, which by default comes from ra and dec. Bodies that set moving
 * reverse this and derive ra and dec from an overridden direction. Title, Comment and Search are
 * localized on first use and cached.
 */
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    public abstract class SkyObject : ISearchObject
    {
        public string name;
        public int id;
        protected string title;
        protected string comment;
        protected string search;
        private float mag;

        public abstract SkyObjectType type { get; }

        public abstract Texture Icon { get; }

        // Set by bodies whose direction comes from their orbit: their ra/dec are those of the direction.
        protected bool moving;
        /// <summary>
        /// Hold the values from Read or the setters; they are only read back when moving is false.
        /// </summary>
        private double raValue, decValue;

        // Right ascension in hours, declination in degrees (J2000).
        public double ra
        {
            // A subclass that sets moving must override direction, since the default direction
            // reads ra and dec and the two would call each other without end.
            get { return moving ? Navigator.RightAscension(direction) : raValue; }
            set { raValue = value; }
        }

        public double dec
        {
            get { return moving ? Navigator.Declination(direction) : decValue; }
            set { decValue = value; }
        }

        public virtual Vector3D direction
        {
            get { return Navigator.Direction(ra, dec); }
        }

        // Horizontal coordinates for the navigator's place and time, in degrees (azimuth from north through east).
        public double azm
        {
            get { return SkyCore.navigator.Azimuth(direction); }
        }

        public double alt
        {
            get { return SkyCore.navigator.Altitude(direction); }
        }

        public virtual string tag
        {
            get { return name; }
        }

        public virtual string Title
        {
            get
            {
                if (title == null)
                {
                    // tag defaults to name. A Localize result equal to the key counts as no
                    // translation, so Title falls back to name.
                    string key = "name_" + tag;
                    string str = Localization.Localize(key);
                    title = (str != key) ? str : name;
                }
                return title;
            }
        }

        public virtual string Comment
        {
            get
            {
                if (comment == null)
                {
                    string key = "syn_" + tag;
                    string str = Localization.Localize(key);
                    // Comment stays null when there is no translation, and because the cache tests
                    // for null, the lookup then repeats on every call.
                    comment = (str != key) ? str : null;
                }
                return comment;
            }
        }

        public virtual string Search
        {
            get
            {
                if (search == null)
                {
                    // Built once: title "Mars" with comment "Red planet" gives "Mars Red planet".
                    search = Title + ((Comment != null) ? " " + Comment : string.Empty);
                }
                return search;
            }
        }

        public virtual float magnitude
        {
            get { return mag; }
            set { mag = value; }
        }

        public virtual float TargetScale
        {
            get { return 1f; }
        }

        public virtual float InfoScale
        {
            get { return TargetScale; }
        }

        public virtual Vector3D position
        {
            // The unit direction by default; PlanetObject returns a heliocentric position in AU
            // instead.
            get { return direction; }
        }

        internal void Read(Dictionary<string, object> data)
        {
            name = ObjectsDB.Text(data, "name");
            // Through ObjectsDB, missing keys read as 0, and a missing name as null.
            id = (int)ObjectsDB.Number(data, "id");
            ra = ObjectsDB.Number(data, "ra");
            dec = ObjectsDB.Number(data, "dec");
            magnitude = (float)ObjectsDB.Number(data, "mag");
        }
    }
}
