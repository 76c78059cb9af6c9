/*
 * Slider states, three resting states plus six transitions named source2target, and the ways to
 * unlock.
 */
using UnityEngine;
using Evrerel.Interface;

#pragma warning disable 649

namespace Evrerel.StarWalk
{
    public enum SliderState
    {
        OPENED, CLOSED, HIDDEN,
        OPEN2HIDE, OPEN2CLOSE, CLOSE2HIDE, HIDE2OPEN, CLOSE2OPEN, HIDE2CLOSE
    }
}

public enum UnlockMode
{
    Buy,
    Twitter,
    Facebook,
    Subscribe
}
