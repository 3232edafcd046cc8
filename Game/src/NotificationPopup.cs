/*
 * Shows or hides one badge object depending on whether NotificationsManager holds an unviewed
 * notification that concerns this button. Each instance is set up with its button type and, for
 * per-character buttons, a notificationId. It refreshes when enabled and whenever
 * NotificationsManager raises OnNotificationPopupUpdate, subscribing in Start and unsubscribing in
 * OnDestroy so the static event does not call destroyed popups.
 */
using UnityEngine;
using static NotificationsManager;
using TinyRoar.Framework;

public class NotificationPopup : MonoBehaviour
{
    /// <summary>
    /// Unity stores the inspector choice as this number, so changing a value reassigns buttons
    /// already set up in scenes.
    /// </summary>
    public enum NotificationButtonType
    {
        CustomizationButton=0,
        ClothSelectionLeftArrow=1,
        ClothSelectionRightArrow=2,
        CharacterAndClothesButton=3,
        BackgroundsButton=4,
        CharacterSelectionButton=5,
        BackgroundSelectionLeftArrow=6,
        BackgroundSelectionRightArrow=7,
    }
    
    public GameObject popupObj;
    public NotificationButtonType notificationButtonType;
    /// <summary>
    /// Compared against Notification.notificationId for buttons that belong to one character.
    /// </summary>
    public int notificationId = -1;

    private void Start()
    {
        NotificationsManager.OnNotificationPopupUpdate += UpdateNotificationPopup;
    }
    private void OnDestroy()
    {
        NotificationsManager.OnNotificationPopupUpdate -= UpdateNotificationPopup;
    }

    private void OnEnable()
    {
        UpdateNotificationPopup();
    }

    public void UpdateNotificationPopup()
    {
        // Skips the refresh when the GameManager singleton does not exist yet, as can happen on an
        // early OnEnable.
        if(!GameManager.instance)
        {
            return;
        }
        popupObj.SetActive(false);
        ShowNotification();
    }

    public void ShowNotification()
    {
        popupObj.SetActive(ThereIsAnUnviewedNotification(notificationButtonType));
    }

    /// <summary>
    /// Returns true on the first notification that concerns this button type and still has viewed
    /// false; matches already viewed are ignored.
    /// </summary>
    public bool ThereIsAnUnviewedNotification(NotificationButtonType notificationButtonType)
    {
        for(int i=0; i<GameManager.instance.notificationsManager.GetWrapper().notificationsList.Count; i++)
        {
            var notification = GameManager.instance.notificationsManager.GetWrapper().notificationsList[i];
            var notificationType = GameManager.instance.notificationsManager.GetWrapper().notificationsList[i].notificationType;
            if (NotificationTypeBasedOnButton(notification, notificationType , notificationButtonType))
            {
                if(!GameManager.instance.notificationsManager.GetWrapper().notificationsList[i].viewed)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The customization button lights for every notification type. Character buttons light only
    /// when their notificationId equals the notification's character id, and the backgrounds button
    /// lights for every new background.
    /// </summary>
    bool NotificationTypeBasedOnButton(Notification notification, NotificationsManager.NotificationType notificationType, NotificationButtonType notificationButtonType)
    {
        switch (notificationType)
        {
            case NotificationsManager.NotificationType.NewCharacter:
                if (notificationButtonType.Equals(NotificationButtonType.CustomizationButton) ||
                    notificationButtonType.Equals(NotificationButtonType.CharacterAndClothesButton) ||
                    notificationButtonType.Equals(NotificationButtonType.CharacterSelectionButton))
                {
                    if (notificationId == notification.notificationId)
                    {
                        return true;
                    }
                }
                if (notificationButtonType.Equals(NotificationButtonType.CustomizationButton))
                {
                    return true;
                }
                break;
            case NotificationsManager.NotificationType.NewBackground:
                if (notificationButtonType.Equals(NotificationButtonType.CustomizationButton) ||
                    notificationButtonType.Equals(NotificationButtonType.BackgroundsButton))
                {
                    return true;
                }
                if (notificationButtonType.Equals(NotificationButtonType.BackgroundSelectionRightArrow) ||
                    notificationButtonType.Equals(NotificationButtonType.BackgroundSelectionLeftArrow))
                {
                    // Background arrows light up for a new background that isn't the one currently
                    // selected.
                    if (notification.notificationId != BackgroundSelection.selectedBackground)
                    {
                        return true;
                    }
                }
                break;
            case NotificationsManager.NotificationType.NewCloth:
                if (notificationButtonType.Equals(NotificationButtonType.CustomizationButton) ||
                    ((notificationButtonType.Equals(NotificationButtonType.CharacterAndClothesButton) ||
                    notificationButtonType.Equals(NotificationButtonType.CharacterSelectionButton)) && notificationId == notification.notificationId))
                {
                    return true;
                }
                if (notificationButtonType.Equals(NotificationButtonType.ClothSelectionLeftArrow) ||
                    notificationButtonType.Equals(NotificationButtonType.ClothSelectionRightArrow))
                {
                    // Cloth arrows need the same character and a cloth other than
                    // CharacterSelection.selectedCloth: with cloth 3 selected on character 2, a
                    // notification for character 2 cloth 1 lights the arrows, one for cloth 3 does
                    // not.
                    if (notificationId == notification.notificationId &&
                        notification.subNotificationId != CharacterSelection.selectedCloth)
                    {
                        return true;
                    }
                }
                break;
            default:
                return false;
        }
        return false;
    }


}
