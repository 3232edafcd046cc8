/*
 * Shows splash-screen progress for a fixed 0.7 seconds and then loads the game scenes. Awake
 * clears the tip text. Update adds frame time, reports a clamped percentage, and at the limit sets
 * LoadingFinished once so the scene loads are not requested again.
 */
using Renrebex.Sdk;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Renrebex.Game
{
    public class StartupController : MonoBehaviour
    {
        const float LoadingTime = 0.7f;

        float Timer;

        bool LoadingFinished;

        void Awake()
        {
            OnLoadingStarted();
        }

        void Update()
        {
            if (LoadingFinished)
            {
                return;
            }

            Timer += Time.deltaTime;
            // For example, a Timer of 0.35 gives 0.5, reported as 50; an overshoot such as 0.8 /
            // 0.7 is clamped to 1.
            var progress = Timer / LoadingTime;
            SetSplashScreenProgress(Mathf.Clamp(progress, 0f, 1f));

            if (Timer >= LoadingTime)
            {
                LoadingFinished = true;
                OnLoadingFinished();
            }
        }

        void OnLoadingStarted()
        {
            Debug.Log("StartupController OnLoadingStarted");

            NativeInterface.SplashScreen.SetTipText(string.Empty);
        }

        void SetSplashScreenProgress(float progress)
        {
            Debug.Log("StartupController SetSplashScreenProgress: " + progress);
            // The cast truncates, so 0.999 reports 99; only a finished timer reports 100.
            NativeInterface.SplashScreen.SetProgress((int)(progress * 100));
        }

        void OnLoadingFinished()
        {
            Debug.Log("StartupController OnLoadingFinished");

            SceneManager.LoadScene("Main", LoadSceneMode.Additive);
            SceneManager.LoadScene("Game");
        }
    }
}
