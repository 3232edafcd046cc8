/*
 * Keeps the list of new-content notifications (character, clothes, background) in a
 * NotificationWrapper and stores it as JSON in PlayerPrefs under the product name plus
 * "_Notifications". Awake starts with an empty wrapper and replaces it with the saved one when
 * that key exists. The Add methods only append; RemoveNotification deletes matches and raises the
 * static OnNotificationPopupUpdate so NotificationPopup badges refresh. Nothing is written to
 * PlayerPrefs except through SaveNotificationToJson.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NotificationsManager : MonoBehaviour
{
    [SerializeField] private NotificationWrapper notificationWrapper = new NotificationWrapper();

    public GameObject customizationButtonNotification;
    public GameObject clothSelectionLeftArrowButtonNotification;
    public GameObject clothSelectionRightArrowButtonNotification;
    public GameObject charactersAndClothesButtonNotification;
    public GameObject backgroundsButtonNotification;
    public GameObject[] characterSelectionButtonNotification;
    public GameObject backgroundSelectionLeftArrowButtonNotification;
    public GameObject backgroundSelectionRightArrowButtonNotification;

    public delegate void NotificationPopupUpdate();
    /// <summary>
    /// Static, so every NotificationPopup can subscribe without a reference to this instance.
    /// </summary>
    public static event NotificationPopupUpdate OnNotificationPopupUpdate;

    private void Awake()
    {
        notificationWrapper = new NotificationWrapper();
        LoadNotificationFromJson();
    }

    /// <summary>
    /// When the field is null the returned wrapper is a new one not kept in the field, so anything
    /// added to it is not saved.
    /// </summary>
    public NotificationWrapper GetWrapper()
    {
        if (notificationWrapper != null)
        {
            return notificationWrapper;
        }
        return new NotificationWrapper();
    }
    /// <summary>
    /// The Add methods neither save nor raise the update event; callers must call
    /// SaveNotificationToJson to keep the change.
    /// </summary>
    public void AddNewCharacterNotification(int characterId)
    {
        GetWrapper().notificationsList.Add(new Notification(characterId, NotificationType.NewCharacter));
    }

    public void AddNewClothOnCharacterNotification(int characterId, int clothId)
    {
        GetWrapper().notificationsList.Add(new Notification(characterId, clothId, NotificationType.NewCloth));
    }

    public void AddNewBackgroundNotification(int backgroundId)
    {
        GetWrapper().notificationsList.Add(new Notification(backgroundId, NotificationType.NewBackground));
    }
    public void RemoveNotificationAndSave(NotificationType notificationType, int notificationId, int subNotificationId = -1)
    {
        RemoveNotification(notificationType, notificationId, subNotificationId);
        SaveNotificationToJson();
    }
    void RemoveNotification(NotificationType notificationType, int notificationId, int subNotificationId = -1)
    {
        if(notificationWrapper == null)
        {
            return;
        }
        // Walks backwards so RemoveAt does not shift entries not yet visited. A subNotificationId
        // of -1 removes every entry with that type and id, such as all cloth notifications of one
        // character; any other value removes only that cloth.
        for (int i = notificationWrapper.notificationsList.Count-1; i >=0 ; i--)
        {
            var notification = notificationWrapper.notificationsList[i];
            if (notification.notificationType.Equals(notificationType) && notification.notificationId == notificationId) 
            {
                if (subNotificationId == -1 || notification.subNotificationId.Equals(subNotificationId))
                {
                    notificationWrapper.notificationsList.RemoveAt(i);
                }
                
            }
        }
        // Raised after every removal pass, even when nothing matched.
        if (OnNotificationPopupUpdate != null)
        {
            OnNotificationPopupUpdate();
        }
        
    }
    public void SaveNotificationToJson()
    {
        Debug.Log("saving notifications...");
        // Overwrites the stored JSON with the whole current list.
        PlayerPrefs.SetString(Application.productName + "_Notifications", JsonUtility.ToJson(notificationWrapper));
    }

    public void LoadNotificationFromJson()
    {
        Debug.Log("loading notifications...");
        if (!PlayerPrefs.HasKey(Application.productName + "_Notifications"))
        {
            return;
        }
        string jsonString = PlayerPrefs.GetString(Application.productName + "_Notifications", string.Empty);
        try
        {
            notificationWrapper = JsonUtility.FromJson<NotificationWrapper>(jsonString);
        }
        catch (Exception)
        {
             throw;
        }
        
    }

    [Serializable]
    public enum NotificationType
    {
        NewCharacter, NewCloth, NewBackground
    }
    [Serializable]
    public class NotificationWrapper
    {
        [SerializeField]
        public List<Notification> notificationsList = new List<Notification>();
    }
    [Serializable]
    public class Notification
    {
        /// <summary>
        /// The two-argument constructor leaves subNotificationId at -1, so character and background
        /// notifications never carry a cloth id.
        /// </summary>
        public int notificationId = -1; // character or background Id
        public int subNotificationId = -1; // cloth Id
        public bool viewed = false;
        public NotificationType notificationType;
        public Notification(int notificationId, NotificationType notificationType)
        {
            this.notificationId = notificationId;
            this.notificationType = notificationType;
        }
        public Notification(int notificationId,int subNotificationId, NotificationType notificationType)
        {
            this.notificationId = notificationId;
            this.subNotificationId = subNotificationId;
            this.notificationType = notificationType;
        }
    }
}
