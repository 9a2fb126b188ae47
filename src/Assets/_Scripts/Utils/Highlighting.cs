/*
 * Declares a two-value effect enum and a void callback type taking two booleans.
 */
using UnityEngine;


public enum Effect
{
    SPLASH_SHOOTED,
    DEFAULT,
}

public delegate void HighlightingEventHandler(bool state, bool zWrite);
