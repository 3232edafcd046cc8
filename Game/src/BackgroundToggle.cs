/*
 * UI toggle for one background slot. Init links it to the parent's toggle group and adds an unlock
 * button that opens the gumball ad layer. The Set methods update the image, the lock overlay and
 * the notification badge. Turning the toggle on passes this slot's backgroundID to
 * BackgroundSelection.ChangeBackground. Init must run before SetActive, SetUnlocked or any click,
 * because those use the cached Toggle.
 */
using TinyRoar.Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;

public class BackgroundToggle : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    [SerializeField] private Image backgroundImage;
    [SerializeField] private GameObject selectedGameObject;
    [SerializeField] private GameObject lockedGameObject;
    [SerializeField] private GameObject notifications;
    
    private Toggle toggle;
    /// <summary>
    /// Last value handled by ToggleChanged, used to ignore events that repeat the same state.
    /// </summary>
    private bool lastState;
    private bool firstSet = true;
    public int backgroundID;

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

    public void SetActive()
    {
        toggle.isOn = true;
    }

    private static void PlaySound()
    {
        if (MonoSingleton<SoundManager>.Instance.AllowSoundeffect)
        {
            MonoSingleton<SoundManager>.Instance.Play("ButtonShow02", SoundManager.SoundType.Soundeffect);
        }
    }

    public void SetBackgroundImage(Sprite sprite)
    {
        backgroundImage.sprite = sprite;
    }

    public void SetNotification(bool state)
    {
        // Looks up the child named Notifications again on every call, replacing the serialized
        // reference.
        notifications = transform.Find("Notifications").gameObject;
        notifications.SetActive(state);
    }

    public void SetUnlocked(bool state)
    {
        // The lock overlay is optional, but the toggle's interactable flag is set either way, so a
        // locked slot cannot be turned on by clicking.
        if (lockedGameObject)
        {
            lockedGameObject.SetActive(!state);
        }

        toggle.interactable = state;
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
            // Searches from the root, including inactive objects, for the selection component that
            // records the choice.
            transform.root.GetComponentInChildren<BackgroundSelection>(true).ChangeBackground(backgroundID);
        }
        else
        {

        }

        lastState = state;
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Sound plays only when the click will turn on an unlocked slot that is not already on.
        if (toggle.isOn || !toggle.interactable)
        {
            return;
        }

        PlaySound();
    }
}
