/*
 * Records a sky object's type and its id as number, without holding the object.
 */
namespace Evrerel.StarWalk
{
    public class SelectedObject
    {
        public SkyObjectType type;
        public int number;

        public bool IsType(SkyObjectType t)
        {
            return type == t;
        }
    }
}
