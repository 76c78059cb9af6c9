/*
 * Lists three bubble kinds: None, Star and Band.
 */
using UnityEngine;

public enum BubbleType
{
    None,
    Star,
    Band
}
