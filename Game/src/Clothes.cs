/*
 * Serializable clothing item whose name serves as the skeleton skin name; the copy constructor
 * copies all four fields.
 */
using UnityEngine;

[System.Serializable]
public class Clothes
{
    public int clothesId;

    public bool unlocked;

    public string clothesName;

    public Sprite clothesSprite;

    public Clothes(Clothes clothes)
    {
        this.clothesId = clothes.clothesId;
        this.unlocked = clothes.unlocked;
        this.clothesName = clothes.clothesName;
        this.clothesSprite = clothes.clothesSprite;
    }
}
