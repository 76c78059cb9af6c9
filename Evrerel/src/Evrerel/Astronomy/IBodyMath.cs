using Evrerel.StarWalk;

namespace Evrerel.Astronomy
{
    /// <summary>
    /// Описывает математическую модель объекта
    /// </summary>
    public interface IBodyMath
    {
        /// <summary>
        /// Есть ли у модели свое вращение
        /// </summary>
        bool HasRotation();

        /// <summary>
        /// Получить вращение относительно инерциальной системы отсчета
        /// </summary>
        MathLib.QuaternionD GetSpin(double jd);

        /// <summary>
        /// Получить ориентацию экватора
        /// </summary>
        MathLib.QuaternionD GetEquatorOrientation(double jd);

        /// <summary>
        /// Получить позицию объекта
        /// </summary>
        /// <param name="jd">
        /// Юлианская дата
        /// </param>
        MathLib.Vector3D GetPosition(double jd);

        /// <summary>
        /// Орбитальный период, если есть
        /// </summary>
        double OrbitPeriod(double jd);

        /// <summary>
        /// Орбитальная полуось, если есть
        /// </summary>
        double OrbitSize(double jd);

        /// <summary>
        /// Изгиб кривизны в радианах на единицу расстояния
        /// </summary>
        double Curvature { get; }

        /// <summary>
        /// Верифицирует дату в пределах действия модели
        /// </summary>
        /// <returns>Действительна ли дата</returns>
        bool Validate(double jd);

        OrbitCache Cache { get; set; }

        double RotationPeriod { get; }

        /// <summary>
        /// Upper bound in the same Julian date units as jd for which this model is meant to be
        /// used; see Validate.
        /// </summary>
        double MaxValidDate { get; }

        /// <summary>
        /// Lower bound paired with MaxValidDate; a usable range has MinValidDate not above
        /// MaxValidDate.
        /// </summary>
        double MinValidDate { get; }
    }
}
