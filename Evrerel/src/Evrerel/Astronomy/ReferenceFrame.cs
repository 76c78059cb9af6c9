using Evrerel.MathLib;

namespace Evrerel.Astronomy
{
    /// <summary>
    /// Описывает позицию объекта или сборку объектов в пространстве
    /// </summary>
    public interface ReferenceFrame
    {
        /// <summary>
        /// по умолчанию относительно экватора этой планеты
        /// </summary>
        QuaternionD getOrientation(double tjd);
    }
}
