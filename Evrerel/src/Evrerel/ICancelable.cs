/*
 * Contract for work that can be canceled and reports whether it was.
 */
namespace Evrerel
{
    public interface ICancelable
    {
        bool IsCanceled { get; }
        void Cancel();
    }
}
