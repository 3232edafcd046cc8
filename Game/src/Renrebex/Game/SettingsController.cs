/*
 * Settings scene controller that inherits the native-event popups and game updates from
 * SceneController. Its public methods each log a call with the class-name tag and pass one request
 * to the native interface. Start shows the device UDID hash, and CloseSettings leaves by loading
 * the Game scene.
 */
using Renrebex.Sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Renrebex.Game
{
    public class SettingsController : SceneController
    {
        /// <summary>
        /// Prefix for every log line from this controller.
        /// </summary>
        const string Tag = nameof(SettingsController);
        [SerializeField] Text UdidText;

        void Start()
        {
            UdidText.text = GetUdidHash();
        }

        public void CloseSettings()
        {
            // Single-mode loading unloads this scene, so its OnDestroy removes the inherited event
            // subscriptions.
            SceneManager.LoadScene("Game");
        }

        public void ShowRateThisApp()
        {
            Debug.Log(Tag + " ShowRateThisApp");
            Main.NativeInterface.Application.ShowRateThisAppIfPossible();
        }

        public void ShowSettings()
        {
            Debug.Log(Tag + " ShowSettings");
            Main.NativeInterface.Application.ShowSettings();
        }

        public void PurchaseIap()
        {
            Debug.Log(Tag + " PurchaseIap");
            Main.NativeInterface.Store.BuyRemoveAdsInAppPurchase();
        }

        public void ShowAdBanner()
        {
            Debug.Log(Tag + " ShowAdBanner");
            Main.NativeInterface.Banner.Show();
        }

        public void HideAdBanner()
        {
            Debug.Log(Tag + " HideAdBanner");
            Main.NativeInterface.Banner.Hide();
        }

        public void ShowInterstitial()
        {
            Debug.Log(Tag + " ShowInterstitial");
            Main.NativeInterface.Video.ShowInterstitial();
        }

        public void FetchRewardedVideo()
        {
            Debug.Log(Tag + " FetchRewardedVideo");
            Main.NativeInterface.Video.FetchRewardedVideo();
        }

        public void ShowRewardedVideo()
        {
            Debug.Log(Tag + " ShowRewardedVideo");
            // If no rewarded video is loaded, the request is dropped with a log instead of being
            // passed to the native side.
            if (!Main.NativeInterface.Video.IsRewardedVideoLoaded())
            {
                Debug.Log(Tag + " Rewarded video is not loaded. Skipping...");
                return;
            }
            Main.NativeInterface.Video.ShowRewardedVideo();
        }

        public void ShowLeaderboard()
        {
            Debug.Log(Tag + " ShowLeaderboard");
            Main.NativeInterface.Application.ShowLeaderboard("YOUR_LEADERBOARD_ID");
        }

        public void RestoreInAppPurchases()
        {
            Debug.Log(Tag + " RestoreInAppPurchases");
            Main.NativeInterface.Store.RestoreInAppPurchases();
        }

        string GetUdidHash()
        {
            Debug.Log(Tag + " GetUdidHash");
            return Main.NativeInterface.Application.GetDeviceUdidHash();
        }
    }
}
