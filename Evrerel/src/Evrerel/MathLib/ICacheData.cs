/*
 * Generic cache contract over object and parameter, with a newness check.
 */
namespace Evrerel.MathLib
{
    public interface ICacheData<O, T, R>
    {
        R CachedData(O obj, T param);
        R Data(O obj, T param);
        bool IsNew(O obj, T param);
    }
}
