/*
 * Declares a receiver for the night coefficient and GalaModes, seven wavebands ordered from gamma
 * ray through visible to radio.
 */
using UnityEngine;
using Evrerel;
using Evrerel.Interface;
using Evrerel.Interface.Menu;

#pragma warning disable 649

namespace Evrerel.StarWalk
{
    public interface INightMode
    {
        void SetNightCoef(float nightCoef); //0 - 1.0
    }

    /// <summary>
    /// Режимы
    /// </summary>
    public enum GalaModes
    {
        GammaRay,
        XRay,
        Visible,
        HAlpha,
        Infrared,
        Microwave,
        Radio
    }
}
