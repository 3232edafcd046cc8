/*
 * Serializable data for one playable character: unlock state, name, button colour and clothes
 * list. The three constructors build it from a name, from given values, or as a copy of another
 * character.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Character
{
    #region Variables
    public bool unlocked = false;

    public string name = string.Empty;

    public Color buttonColor = Color.green;

    public List<Clothes> availableClothes = new List<Clothes>();

    #endregion Variables

    #region Constructors
    public Character(string name)
    {
        this.name = name;
        this.unlocked = false;
        this.availableClothes = new List<Clothes>();
    }

    /// <summary>
    /// Stores the given list itself, so caller and character share it.
    /// </summary>
    public Character(string name, bool unlocked, List<Clothes> unlockedClothes) 
    {
        this.name = name;
        this.unlocked = unlocked;
        this.availableClothes = unlockedClothes;
    }

    /// <summary>
    /// The copy gets its own list, but that list holds the same Clothes objects.
    /// </summary>
    public Character(Character character)
    {
        this.name = character.name;
        this.unlocked = character.unlocked;
        this.availableClothes = new List<Clothes>(character.availableClothes);
    }
    #endregion Constructors
}
