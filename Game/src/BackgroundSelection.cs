/*
 * Builds one toggle per entry of GameManager's unlockedBackgrounds list and keeps each toggle's
 * lock and new-background badge up to date. A chosen index is sent on to the preview, the
 * notification store and the saved selection. Init must run first: it clears the container,
 * creates the toggles in list order and sets isInit. After that, OnEnable and ChangeBackground
 * only refresh the existing toggles by index. The static selectedBackground holds the shared
 * current choice.
 */
using System.Collections.Generic;
using TinyRoar.Framework;
using UnityEngine;

public class BackgroundSelection : MonoSingleton<BackgroundSelection>
{
    public BackgroundSelector backgroundSelector;

    public GameObject BackgroundButtonPrefab;
    public Transform BackgroundContainer;
    
    private bool isInit;
    private List<BackgroundToggle> backgroundToggles = new List<BackgroundToggle>();
    /// <summary>
    /// Static, so every instance and any other class read the same current index; Init overwrites
    /// it from GameManager.
    /// </summary>
    public static int selectedBackground = 0;

    public void Init()
    {
        Debug.Log(">>> Init BackgroundSelection");
        selectedBackground = GameManager.instance.selectedBackground;
        
        // Unity's Destroy is deferred to the end of the frame, so childCount stays stable while
        // this loop walks the children by index.
        for (int i = 0; i < BackgroundContainer.childCount; i++)
        {
            Destroy(BackgroundContainer.GetChild(i).gameObject);
        }
        backgroundToggles.Clear();
        
        ReloadList(true);
        isInit = true;
    }

    private void OnEnable()
    {
        if (!GameManager.instance)
        {
            return;
        }

        // No refresh happens until Init has built the toggles, because ReloadList without init
        // reads backgroundToggles[i] directly.
        if (!isInit)
        {
            return;
        }

        if (backgroundToggles.Count > 0)
        {
            ReloadList();
        }
    }

    /// <summary>
    /// With init true it instantiates and configures a new toggle for each background. Otherwise it
    /// reuses backgroundToggles[i], which relies on the list still matching the unlocked
    /// backgrounds count.
    /// </summary>
    private void ReloadList(bool init = false)
    {
        BackgroundToggle activeChild = null;
        BackgroundToggle bg = null;

        for (int i = 0; i < GameManager.instance.unlockedBackgrounds.Count; i++)
        {
            Background origBG = GameManager.instance.unlockedBackgrounds[i];

            if (init)
            {
                bg = Instantiate(BackgroundButtonPrefab, BackgroundContainer).GetComponent<BackgroundToggle>();
                bg.Init();
                bg.backgroundID = i;
                backgroundToggles.Add(bg);

                if (origBG.backgroundImage)
                {
                    bg.SetBackgroundImage(origBG.backgroundImage);
                }
                bg.SetUnlocked(origBG.unlocked);
            }
            else
            {
                bg = backgroundToggles[i];
                // Looks for a NewBackground notification whose id equals this index; the badge is
                // first cleared, then turned on only if one is found.
                NotificationsManager.Notification notification = GameManager.instance.notificationsManager.GetWrapper().notificationsList.Find(n => n.notificationType == NotificationsManager.NotificationType.NewBackground && n.notificationId == i);
                bg.SetNotification(false);
                if (notification != null)
                {
                    bg.SetNotification(true);
                }
                bg.SetUnlocked(origBG.unlocked);
            }

            //select correct background
            if (i == selectedBackground)
            {
                activeChild = bg;
            }
        }

        // The selected toggle is switched on only after every toggle is set up; an out-of-range
        // selectedBackground leaves no toggle on.
        if (activeChild != null)
        {
            activeChild.SetActive();
        }
    }

    public void ChangeBackground(int backgroundId)
    {
        selectedBackground = backgroundId;
        backgroundSelector.UpdateBackground(selectedBackground);
        // Removes the pending new-background notification for this index before the reload, so the
        // refreshed list no longer shows its badge.
        GameManager.instance.notificationsManager.RemoveNotificationAndSave(NotificationsManager.NotificationType.NewBackground, selectedBackground, -1);
        SelectBackground();
        ReloadList();
    }

    public void SelectBackground()
    {
        GameManager.instance.selectedBackground = selectedBackground;
        GameManager.instance.SaveSelectedBackground();
    }
}
