/*
 * Holds shared settings: a base screen size set per instance, and a fixed starting coin count.
 */
using TinyRoar.Framework;
using UnityEngine;

public class Config : MonoSingleton<Config>
{
    public Vector2i BaseScreenSize;

    public const int StartCoins = 30;
}
