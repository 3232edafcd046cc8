/*
 * Describes one possible reward, with its probability and a readable summary.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Reward
{
    public Sprite rewardIcon;
    public RewardType rewardType;
    public CharactersType characterId;
    public int clothesId;
    public int backgroundId;
    public int powerUpId;
    /// <summary>
    /// The inspector slider limits probability to the range 0 to 1.
    /// </summary>
    [Range(0f, 1f)]
    public float probability;


    /// <summary>
    /// Looks up the names through GameManager, so characterId and clothesId must be valid indexes
    /// into the unlocked characters and their clothes.
    /// </summary>
    public override string ToString()
    {
        return "Reward: " + rewardType + ", character: " + GameManager.instance.GetCharacterName((int)characterId) + ", cloth: " +
               GameManager.instance.unlockedCharacters[(int)characterId].availableClothes[clothesId].clothesName +
               ", backgroundId: " + backgroundId;
    }
}
