using UnityEngine;
using Evrerel.Data;
using Evrerel.Gestures;
using Evrerel.Interface.Menu;
using Evrerel.MathLib;

namespace Evrerel.Interface
{
    /// <summary>
    /// Values follow declaration order; adding a mode in the middle renumbers every mode after it.
    /// </summary>
    public enum ScaleMode
    {
        /// <summary>
        /// Потянуть без учета пропорцией
        /// </summary>
        SCALE_FILL,
        ASPECT_FILL,
        ASPECT_FIT,
        ASPECT_FILL_TO_FIT,
        ASPECT_FILL_TO_FIT_CALINFO,
        ASPECT_FILLPIXELPERF,
        ASPECT_FILLPIXELPERF_TO_FIT,
        ASPECT_FILLPIXELPERF_TO_FIT_CALINFO
    }

    public enum CropMode
    {
        CropAll,
        CropX,
        CropY,

        HorizontalBanner, //* Горизонтальный баннер
        StoreBanner       //* В Магазине
    }

    public enum TruncateMode
    {
        Truncate,
        Resize,
        DoNothing
    }
}
