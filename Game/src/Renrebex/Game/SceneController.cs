/*
 * Base for scene controllers that tie native SDK events to game state. Outside the editor, and
 * only when a native interface is present, Awake subscribes each handler and OnDestroy removes the
 * same set under the same check. Subclasses that override Awake or OnDestroy must call the base
 * version to keep that pairing. Each handler first spawns a popup naming the event under the
 * serialized canvas. It then updates shared GameManager state: user data text, remove-ads button
 * visibility and price, and the game-over or resume flow after an advert closes.
 */
using Renrebex.Sdk;
using UnityEngine;

namespace Renrebex.Game
{
    public abstract class SceneController : MonoBehaviour
    {
        [SerializeField] Canvas Canvas;
        [SerializeField] GameObject PopupPrefab;

        protected virtual void Awake()
        {
            // Editor runs get no native events, and the matching check in OnDestroy keeps removal
            // in step with subscription.
            if (Application.isEditor || !Main.NativeInterface)
            {
                return;
            }

            Main.NativeInterface.Application.OnConfigurationStateChanged += OnConfigurationStateChanged;
            Main.NativeInterface.Application.OnUserStateSynced += OnUserStateSynced;
            Main.NativeInterface.Application.OnIapPricesRetrieved += OnIapPricesRetrieved;
            Main.NativeInterface.News.OnManualNewsReady += OnManualNewsReady;
            Main.NativeInterface.Store.OnHideRemoveAdsInAppPurchaseButton += OnHideRemoveAdsInAppPurchaseButton;
            Main.NativeInterface.Video.OnFullpageAdvertClosed += OnFullpageAdvertClosed;
            Main.NativeInterface.Video.OnRewardedVideoStateChanged += OnRewardedVideoStateChanged;
        }

        protected virtual void OnDestroy()
        {
            // Must mirror the check in Awake so handlers are only removed when they were added.
            if (Application.isEditor || !Main.NativeInterface)
            {
                return;
            }

            Main.NativeInterface.Application.OnConfigurationStateChanged -= OnConfigurationStateChanged;
            Main.NativeInterface.Application.OnUserStateSynced -= OnUserStateSynced;
            Main.NativeInterface.Application.OnIapPricesRetrieved -= OnIapPricesRetrieved;
            Main.NativeInterface.News.OnManualNewsReady -= OnManualNewsReady;
            Main.NativeInterface.Store.OnHideRemoveAdsInAppPurchaseButton -= OnHideRemoveAdsInAppPurchaseButton;
            Main.NativeInterface.Video.OnFullpageAdvertClosed -= OnFullpageAdvertClosed;
            Main.NativeInterface.Video.OnRewardedVideoStateChanged -= OnRewardedVideoStateChanged;
        }

        public void ShowPopup(string content)
        {
            // Without a prefab no popup appears, but the handlers still carry on with their game
            // updates.
            if (!PopupPrefab)
            {
                return;
            }

            var spawnedGameObject = Instantiate(PopupPrefab);
            // Passing false for worldPositionStays keeps the prefab's local layout relative to the
            // canvas rather than its world position.
            spawnedGameObject.transform.SetParent(Canvas.transform, false);
            // Init assumes the prefab carries a PopupController; without one this reference is
            // null.
            var popupController = spawnedGameObject.GetComponent<PopupController>();
            popupController.Init(content);
        }

        protected virtual void OnConfigurationStateChanged(bool configurationIsAvailable)
        {
            ShowPopup("OnConfigurationStateChanged");
            Debug.Log(">>> OnConfigurationStateChanged ");

            GameManager.instance.UpdateUserDataUIText();
        }

        protected virtual void OnUserStateSynced(string userStateWithoutCommonParams)
        {
            ShowPopup("OnUserStateSynced");

            Debug.Log(">>> OnUserStateSynced " + userStateWithoutCommonParams);
            // User data is replaced before the UI refresh so the text shows the synced values.
            GameUserData.SetUserDataFromJson(userStateWithoutCommonParams);

            GameManager.instance.UpdateUserDataUIText();
        }

        protected virtual void OnIapPricesRetrieved(string iapPrices)
        {
            ShowPopup("OnIapPricesRetrieved");

            Debug.Log(">>> OnIapPricesRetrieved " + iapPrices);

            // Entries are separated by ';' and each key from its price by ':'. For example,
            // "a:1.99;b:0.99" yields a→1.99 and b→0.99. An entry with no ':' makes index 1 throw,
            // and a repeated key makes Add throw.
            string[] iaps = iapPrices.Split(';');

            System.Collections.Generic.Dictionary<string, string> iapDictionary = new System.Collections.Generic.Dictionary<string, string>();

            for (int i = 0; i < iaps.Length; i++)
            {
                var iapPriceSplit = iaps[i].Split(':');
                string key = iapPriceSplit[0];
                string value = iapPriceSplit[1];

                iapDictionary.Add(key, value);

                // The price must be non-empty and not the literal text "null". Even when the
                // remove-ads key matches, the buttons only show while showRemoveAdsIAPButton is
                // still true, so an earlier hide request stays in force.
                if (key.Equals("com.renrebex.talkingtomcakejump.removeads") && value != null && value.Length > 0 && !value.Equals("null"))
                {
                    GameManager.instance.iapPrice = value;

                    GameManager.instance.removeAdsIAPButtonObj.SetActive(GameManager.instance.showRemoveAdsIAPButton);
                    GameManager.instance.removeAdsIAPButtonObjGameOverScreen.SetActive(GameManager.instance.showRemoveAdsIAPButton);
                }
                else
                {
                    // Any other entry, or a remove-ads entry without a usable price, hides both
                    // remove-ads buttons.
                    GameManager.instance.removeAdsIAPButtonObj.SetActive(false);
                    GameManager.instance.removeAdsIAPButtonObjGameOverScreen.SetActive(false);
                }
            }

            // The shop refreshes once, after every entry has been added.
            GameManager.instance.shopManager.UpdateIapPrices();
        }

        protected virtual void OnManualNewsReady(string imagePath)
        {
            ShowPopup($"_OnManualNewsReady, imagePath={imagePath}");
        }

        protected virtual void OnHideRemoveAdsInAppPurchaseButton()
        {
            ShowPopup("OnHideRemoveAdsInAppPurchaseButton");

            Debug.Log(">>> Hide Remove Ads IAP Button");
            // Only the flag changes here; buttons already on screen are not deactivated by this
            // handler.
            GameManager.instance.showRemoveAdsIAPButton = false;

            // Stores 1 under a key built from the product name plus "_IAP".
            PlayerPrefs.SetInt(Application.productName + "_IAP", 1);
        }

        protected virtual void OnRewardedVideoStateChanged(bool isReadyToShow)
        {
            ShowPopup($"_OnRewardedVideoStateChanged, isReadyToShow={isReadyToShow}");
        }

        protected virtual void OnFullpageAdvertClosed(bool isRewardedVideo, bool shouldGiveReward)
        {
            ShowPopup($"_OnFullpageAdvertClosed, isRewardedVideo={isRewardedVideo}, shouldGiveReward={shouldGiveReward}");

            Debug.Log(">>> OnFullpageAdvertClosed");

            // Adverts that are not rewarded videos match neither branch and cause no game change.
            if (isRewardedVideo && !shouldGiveReward)
            {
                Debug.Log(">>> Rewarded video closed with no reward");
                GameManager.instance.GameOver(false);
            }
            else if (isRewardedVideo && shouldGiveReward)
            {
                // A second chance takes priority over double coins; resuming clears both flags so
                // one reward is not applied twice.
                if (GameManager.instance.secondChance)
                {
                    GameManager.instance.ResetGame(true);
                    GameManager.instance.secondChance = false;
                    GameManager.instance.doubleCoins = false;
                }
                else if (GameManager.instance.doubleCoins)
                {
                    GameManager.instance.DoubleLastRoundCoins();
                    // On iPhone the double-coins flag stays set after doubling; on other platforms
                    // it is cleared here.
                    if (!Application.platform.Equals(RuntimePlatform.IPhonePlayer))
                    {
                        GameManager.instance.doubleCoins = false;
                    }
                    Debug.Log(">>> OnFullpageAdvertClosed after double coins");
                    GameManager.instance.GameOver(false);
                }
                else if (Application.platform.Equals(RuntimePlatform.IPhonePlayer))
                {
                    GameManager.instance.doubleCoins = false;
                }
            }
        }
    }
}
