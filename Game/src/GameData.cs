using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so each stage can be edited inline in the difficultiesList of GameData.
/// </summary>
[System.Serializable]
public class Difficulty
{
    public int difficultyLevel = 1;
    public float spawnTimerCake;
    public float spawnChancePowerUps;
    public float nextDifficulty;
    /// <summary>
    /// Defaults to 50, an even split between helmet and rocket power-ups.
    /// </summary>
    public float HelmetVsRocketRatio = 50f;

    public List<CakeSequence> cakeSequence = new List<CakeSequence>();
    public List<int> cakes = new List<int>();
}

[System.Serializable]
public class CakeSequence
{
    /// <summary>
    /// Seconds or spawns this direction holds, as read by the spawner.
    /// </summary>
    [SerializeField]
    public int duration;
    [SerializeField]
    public CakePiece.Direction direction;
}

/// <summary>
/// Tuning asset holding speed ranges, power-up strength and the ordered difficulty stages.
/// </summary>
public class GameData : ScriptableObject
{

    [Header("Global Settings")]

    public float GlobalAddSpeedPerScore;
    /// <summary>
    /// Upper bound on cake speed after per-score increases are added.
    /// </summary>
    public float GlobalMaxCakeSpeed;

    [Header("Cake Settings")]
    public float cakeSlowSpeedMin;         // Min value for slow cake speed
    public float cakeSlowSpeedMax;        // Max value for slow cake speed
    public float cakeMediumSpeedMin;        // Min value for medium cake speed
    public float cakeMediumSpeedMax;       // Max value for medium cake speed
    public float cakeFastSpeedMin;         // Min value for fast cake speed
    public float cakeFastSpeedMax;        // Max value for fast cake speed

    [Header("PowerUp Settings")]
    public int invincibilityHits=1;       // Number of hit Invincibility power up grants
    public float invincibilityDuration;
    public float invincibilitySpeedMin;   // Min value for Invincibility power up speed
    public float invincibilitySpeedMax;   // Max value for Invincibility power up speed

    /// <summary>
    /// Stacks granted on pickup; each jump removes superJumpStacksNumber of them.
    /// </summary>
    public int superJumpStartStacksNumber = 1;  // Number of stacks Super Jump power up grants
    public int superJumpStacksNumber = 1;     // Number of stacks to remove for SuperJump Jump
    public float superJumpSpeedMin;       // Min value for Super Jump power up speed
    public float superJumpSpeedMax;       // Max value for Super Jump power up speed

    [SerializeField]
    public List<Difficulty> difficultiesList = new List<Difficulty>(); 
}
