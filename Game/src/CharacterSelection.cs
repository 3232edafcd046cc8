/*
 * Builds a grid of toggles, one per character and cloth pair, and applies the chosen character and
 * skin to two skeleton animators. Init clears the container and creates the toggles. OnEnable
 * refreshes their unlock and notification state, which depends on the list keeping creation order.
 * The selection lives in static fields; ChangeCharacter copies it to GameManager and saves it.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using TinyRoar.Framework;

public class CharacterSelection : MonoBehaviour
{
    public GameObject CharacterTogglePrefab;
    public Transform CharacterContainer;

    public SkeletonAnimator gameCharacter, environmentCharacter;

    /// <summary>
    /// Static, shared by every instance and filled from GameManager in Init.
    /// </summary>
    public static int selectedCharacter = 0;
    public static int selectedCloth = 0;

    /// <summary>
    /// Cloth-major, character-minor order; ReloadList reaches a toggle through the running index j.
    /// </summary>
    private List<CharacterToggle> characterToggles = new List<CharacterToggle>();

    public void Init()
    {
        Debug.Log(">>> Init CharacterSelection");

        if (GameManager.instance)
        {
            selectedCharacter = GameManager.instance.selectedCharacter;
            selectedCloth = GameManager.instance.selectedCloth;
        }

        // Destroy takes effect at the end of the frame; the old toggles are already gone from
        // characterToggles.
        for (int i = 0; i < CharacterContainer.childCount; i++)
        {
            Destroy(CharacterContainer.GetChild(i).gameObject);
        }
        characterToggles.Clear();

        ReloadList(true);
    }

    /// <summary>
    /// Skipped until Init has built the toggles.
    /// </summary>
    private void OnEnable()
    {
        if(characterToggles.Count > 0)
        {
            ReloadList();
        }
    }

    /// <summary>
    /// Walks 5 cloth slots, each over all characters, so each character needs at least 5 clothes.
    /// The toggle for character i and cloth k sits at k × count + i; with 2 characters, i = 1 and k
    /// = 2 give index 5.
    /// </summary>
    private void ReloadList(bool init = false)
    {
        CharacterToggle active = null;
        CharacterToggle toggle = null;

        int j = -1;

        for (int k = 0; k < 5; k++)
        {
            for (int i = 0; i < GameManager.instance.unlockedCharacters.Count; i++)
            {
                Character character = GameManager.instance.unlockedCharacters[i];

                j++;

                Clothes cloth = character.availableClothes[k];

                // Creating and refreshing must visit the same pairs in the same order for j to
                // line up.
                if (init)
                {
                    toggle = Instantiate(CharacterTogglePrefab, CharacterContainer).GetComponent<CharacterToggle>();

                    toggle.Init();

                    toggle.CharacterID = i;
                    toggle.ClothesID = k;

                    toggle.SetColor(character.buttonColor);
                    toggle.SetSkeletonAndSkin(i, k);

                    characterToggles.Add(toggle);
                }
                else
                {
                    toggle = characterToggles[j];

                    // The badge is shown only when a NewCloth notification matches this character
                    // and cloth.
                    var notification = GameManager.instance.notificationsManager.GetWrapper().notificationsList.Find(n => n.notificationType == NotificationsManager.NotificationType.NewCloth
                    && n.notificationId == i && n.subNotificationId == k);

                    toggle.SetNotification(false);

                    if(notification != null)
                    {
                        toggle.SetNotification(true);
                    }
                }
                    
                toggle.SetUnlocked(cloth.unlocked);

                // The selected pair is found on every pass but only activated when building.
                if (i == selectedCharacter && k == selectedCloth)
                {
                    active = toggle;
                }
            }
        }

        if (init && active)
        {
            active.SetActive();
        }
    }

    /// <summary>
    /// Applies and saves the choice, then refreshes badges and unlock states.
    /// </summary>
    public void SetCharacterAndCloth(int charID, int clothID)
    {
        selectedCharacter = charID;
        selectedCloth = clothID;

        ChangeCharacter();
        ReloadList();
    }

    /// <summary>
    /// Acts only when changeAllCharacters is true: both animators get the selected character's
    /// skeleton asset and material and are rebuilt.
    /// </summary>
    public void ChangeCharacterSkeleton(bool changeAllCharacters = false)
    {
        if (changeAllCharacters)
        {
            gameCharacter.skeletonDataAsset = GameManager.instance.characterSkeletonDataAssets[selectedCharacter].skeletonDataAsset;
            gameCharacter.GetComponent<MeshRenderer>().material = GameManager.instance.characterSkeletonDataAssets[selectedCharacter].material;
            gameCharacter.Initialize(true);

            environmentCharacter.skeletonDataAsset = GameManager.instance.characterSkeletonDataAssets[selectedCharacter].skeletonDataAsset;
            environmentCharacter.GetComponent<MeshRenderer>().material = GameManager.instance.characterSkeletonDataAssets[selectedCharacter].material;
            environmentCharacter.Initialize(true);
        }
    }

    /// <summary>
    /// Does nothing when the character index has no skeleton asset. The optional sound name ends in
    /// Happy0 plus 1 to 4, because the int Random.Range excludes 5.
    /// </summary>
    public void ChangeCharacter(bool playHappySound = true)
    {
        if (GameManager.instance.characterSkeletonDataAssets.Length > selectedCharacter)
        {
            GameManager.instance.selectedCharacter = selectedCharacter;
            GameManager.instance.selectedCloth = selectedCloth;
            GameManager.instance.SaveSelectedCharacterAndClothes();

            ChangeCharacterSkeleton(true);
            SetCloth(selectedCharacter, selectedCloth);

            if (playHappySound && MonoSingleton<SoundManager>.Instance.AllowSoundeffect)
            {
                MonoSingleton<SoundManager>.Instance.Play(GameManager.instance.GetCharacterName(selectedCharacter) + "Happy0" + UnityEngine.Random.Range(1, 5), TinyRoar.Framework.SoundManager.SoundType.Soundeffect);
            }
        }
    }


    /// <summary>
    /// A preview only: sets the character with cloth 0 and clears that pair's NewCloth
    /// notification, without saving or applying.
    /// </summary>
    public void ShowCharacterSelected(int n)
    {
        if (GameManager.instance.characterSkeletonDataAssets.Length <= n)
        {
            return;
        }

        selectedCharacter = n;
        selectedCloth = 0;

        GameManager.instance.notificationsManager.RemoveNotificationAndSave(NotificationsManager.NotificationType.NewCloth, selectedCharacter, selectedCloth);
    }

    /// <summary>
    /// Cloth 0 uses the character's default skin name; other cloths use their clothesName. Each
    /// skeleton is rebuilt before its skin is set, and the slots are reset so the new skin's
    /// attachments show. The notification cleared is for the static selection.
    /// </summary>
    void SetCloth(int characterId, int n, bool forceDefault = false)
    {
        Character chosenCharacter = GameManager.instance.unlockedCharacters[characterId];

        Clothes chosenClothes = GameManager.instance.unlockedCharacters[characterId].availableClothes[n];

        string chosenClothName = GetDefaultSkinName(0);

        if (forceDefault)
        {
            chosenClothName = GetDefaultSkinName(0);
        }
        else
        {
            if (n == 0)
            {
                chosenClothName = GetDefaultSkinName(characterId);
            }
            else
            {
                chosenClothName = GameManager.instance.unlockedCharacters[characterId].availableClothes[n].clothesName;
            }
        }

        gameCharacter.Initialize(true);
        gameCharacter.Skeleton.SetSkin(chosenClothName);
        gameCharacter.Skeleton.SetSlotsToSetupPose();

        environmentCharacter.Initialize(true);
        environmentCharacter.Skeleton.SetSkin(chosenClothName);
        environmentCharacter.Skeleton.SetSlotsToSetupPose();

        GameManager.instance.notificationsManager.RemoveNotificationAndSave(NotificationsManager.NotificationType.NewCloth, selectedCharacter, selectedCloth);

        ChangeCharacterSkeleton();
    }

    /// <summary>
    /// Character 1 uses "normal"; every other id uses "default".
    /// </summary>
    public static string GetDefaultSkinName(int characterId)
    {
        switch (characterId)
        {
            case 0:
                {
                    return "default";
                }

            case 1:
                {
                    return "normal";
                }
        }

        return "default";
    }
}
