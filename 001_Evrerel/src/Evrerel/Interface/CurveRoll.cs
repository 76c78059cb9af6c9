namespace Evrerel.Interface
{
    public interface ICurveRoll
    {
        Control CreateItem(int index);
        bool WillItemDestroy(Control ctrl, int index);
        void OnItemClick(int index);
        /// <summary>
        /// CurveOffset and CurveSize take the same progress value, so both must use one progress
        /// scale.
        /// </summary>
        UnityEngine.Vector2 CurveOffset(float progress);
        UnityEngine.Vector2 CurveSize(float progress);
    }

    public interface ICurveRollItem
    {
        void VisualProgressDidChanged(float visualProgress);
    }
}
