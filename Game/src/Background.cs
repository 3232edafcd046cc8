/*
 * Serializable pair of a sprite and an unlocked flag for one background entry.
 */
using UnityEngine;

[System.Serializable]
public class Background
{
    public Sprite backgroundImage;
    public bool unlocked;
}
