/*
 * UI toggle for one character-and-outfit pair. Init links it to the parent toggle group and to an
 * unlock button that opens the gumball ad layer. SetSkeletonAndSkin loads the character's Spine
 * skeleton with the chosen skin and freezes it in setup pose. Turning the toggle on sends
 * CharacterID and ClothesID to the character selection. A click on an unlocked toggle that is not
 * yet on unfreezes the skeleton, plays the configured animation and then loops idle. Losing
 * selection fades the animations out and refreezes after a timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;
using TinyRoar.Framework;

public class CharacterToggle : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    [SerializeField] private Color backgroundColor = Color.cyan;
    [HideInInspector] public int CharacterID = 0;
    [HideInInspector] public int ClothesID = 0;
    [SerializeField] private SkeletonGraphic skeletonGraphic;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private GameObject selectedGameObject;
    [SerializeField] private GameObject lockedGameObject;
    [SerializeField] private GameObject notificationGameObject;
    [SerializeField][SpineAnimation] private string animation;

    private Toggle toggle;
    private bool lastState;
    /// <summary>
    /// Id of the pending refreeze timer, kept so a new click can cancel it.
    /// </summary>
    private int timer = 0;

    public void Init()
    {
        toggle = GetComponent<Toggle>();
        toggle.group = transform.parent.GetComponent<ToggleGroup>();
        toggle.onValueChanged.AddListener(ToggleChanged);
        selectedGameObject.SetActive(false);

        Button unlockButton = lockedGameObject.GetComponentInChildren<Button>(true);
        unlockButton.onClick.AddListener(() =>
        {
            MonoSingleton<UIManager>.Instance.Switch(Layer.GumballAd, UIAction.Show);
        });
    }

    public void SetColor(Color color)
    {
        backgroundImage.color = color;
    }

    public void SetSkeletonAndSkin(int charID, int skinID)
    {
        // charID indexes both characterSkeletonDataAssets and unlockedCharacters, and skinID
        // indexes that character's availableClothes, so these lists must line up.
        skeletonGraphic.skeletonDataAsset = GameManager.instance.characterSkeletonDataAssets[charID].skeletonDataAsset;
        // The skeleton is rebuilt for the new data asset before the skin is applied and the slots
        // are reset to setup pose.
        skeletonGraphic.Initialize(true);
        skeletonGraphic.Skeleton.SetSkin(GameManager.instance.unlockedCharacters[charID].availableClothes[skinID].clothesName);
        skeletonGraphic.Skeleton.SetSlotsToSetupPose();
        skeletonGraphic.freeze = true;
    }

    public void SetActive()
    {
        toggle.isOn = true;
    }

    public void SetNotification(bool state)
    {
        notificationGameObject.SetActive(state);
    }

    public void SetUnlocked(bool state)
    {
        lockedGameObject.SetActive(!state);
        toggle.interactable = state;

        // Locked characters are tinted dark grey (0.3, 0.3, 0.3); unlocked ones are drawn
        // untinted.
        skeletonGraphic.color = state ? Color.white : new Color(0.3f, 0.3f, 0.3f);
    }

    private void ToggleChanged(bool state)
    {
        if (state == lastState)
        {
            return;
        }

        selectedGameObject.SetActive(state);
        if (state)
        {
            GameManager.instance.characterSelection.SetCharacterAndCloth(CharacterID, ClothesID);
        }
        else
        {
            // Animations mix to empty over 0.5 s, and the 0.6 s timer freezes the skeleton just
            // after that mix ends.
            skeletonGraphic.AnimationState.SetEmptyAnimations(0.5f);
            timer = Singleton<Timer>.Instance.Add(0.6f, () =>
            {
                skeletonGraphic.freeze = true;
            });
        }

        lastState = state;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (toggle.isOn || !toggle.interactable)
        {
            return;
        }

        // Cancels any pending refreeze so it cannot freeze the new animation partway through.
        Singleton<Timer>.Instance.Stop(timer);
        skeletonGraphic.freeze = false;
        skeletonGraphic.AnimationState.SetAnimation(0, animation, false);
        // Queues a looping idle after the one-shot animation; a delay of 0 starts it when the
        // previous entry ends.
        skeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 0);
    }
}
