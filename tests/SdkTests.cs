/*
 * Checks the native SDK plugins by calling their underscore-prefixed callbacks with the strings a
 * device would send and recording the events that fire. The Editor plugins are hosted on fresh
 * "NativeInterface" objects and fed inputs directly, while the platform test switches the static
 * Engine.Platform and builds whole interfaces. Parallel runs are turned off for the assembly
 * because that platform and engine state is shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renrebex.Sdk;
using Renrebex.Util;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SdkTests
{
    /// <summary>
    /// Returns the two flags the closed event passed, or nulls if it never fired, so a missing
    /// event and a false flag can be told apart.
    /// </summary>
    static (bool?, bool?) Closed(string text)
    {
        var plugin = new GameObject("NativeInterface").AddComponent<EditorVideoPlugin>();
        bool? rewarded = null, reward = null;
        plugin.OnFullpageAdvertClosed += (isRewardedVideo, shouldGiveReward) => { rewarded = isRewardedVideo; reward = shouldGiveReward; };
        plugin._OnFullpageAdvertClosed(text);
        return (rewarded, reward);
    }

    [Fact]
    public void FullpageAdvertClosedGivesTheTwoFlags()
    {
        Assert.Equal((true, false), Closed("a:true;b:false"));
    }

    /// <summary>
    /// Only lowercase "true" counts, and only in a second ';' part: a lone part gives (false,
    /// false), an unprefixed first part is false, and "x:y:true" still counts for the second flag.
    /// </summary>
    [Fact]
    public void OnlyTwoPrefixedLowercaseTrueValuesCount()
    {
        Assert.Equal((false, false), Closed("a:true"));
        Assert.Equal((false, true), Closed("true;b:true"));
        Assert.Equal((false, true), Closed("a:TRUE;x:y:true"));
        var plugin = new GameObject("NativeInterface").AddComponent<EditorVideoPlugin>();
        bool? ready = null;
        plugin.OnRewardedVideoStateChanged += r => ready = r;
        // Capital "True" must read as not ready, matching the lowercase-only rule above.
        plugin._OnRewardedVideoStateChanged("True");
        Assert.False(ready);
    }

    [Fact]
    public void ApplicationAndNewsPluginsTurnNativeStringsIntoTheirEvents()
    {
        var events = new List<string>();
        var application = new GameObject("NativeInterface").AddComponent<EditorApplicationPlugin>();
        application.OnConfigurationStateChanged += available => events.Add("configuration " + available);
        application._OnConfigurationStateChanged("true");
        // The expected list below shows "true" giving True and "True" giving False, in call order.
        application._OnConfigurationStateChanged("True");
        var news = new GameObject("NativeInterface").AddComponent<EditorNewsPlugin>();
        news.OnManualNewsClosed += () => events.Add("manual closed");
        news.OnAutomaticNewsClosed += () => events.Add("automatic closed");
        news._OnManualNewsClosed();
        news._OnAutomaticNewsClosed();
        Assert.Equal(new[] { "configuration True", "configuration False", "manual closed", "automatic closed" }, events);
    }

    [Fact]
    public void TheStoreClearsItsFlagBeforeItsEvent()
    {
        var store = new GameObject("NativeInterface").AddComponent<EditorStorePlugin>();
        bool? visibleInEvent = null;
        // The handler reads the flag while the event runs, so it proves the flag is already false
        // when subscribers are told.
        store.OnHideRemoveAdsInAppPurchaseButton += () => visibleInEvent = store.RemoveAdsIapButtonVisible;
        Assert.True(store.RemoveAdsIapButtonVisible);
        store._HideRemoveAdsIAPButton();
        Assert.False(visibleInEvent);
    }

    [Fact]
    public void PluginsAreChosenByPlatformAndAnUnknownOneThrows()
    {
        // Engine.Platform is static and read by NativeInterface.Create, so each assignment below
        // selects the plugin set for the next Create call.
        try
        {
            Engine.Platform = RuntimePlatform.Android;
            NativeInterface android = NativeInterface.Create();
            Assert.Equal("NativeInterface", android.name);
            Assert.IsType<AndroidApplicationPlugin>(android.Application);
            Assert.IsType<AndroidNewsPlugin>(android.News);
            Assert.IsType<AndroidStorePlugin>(android.Store);
            Assert.IsType<AndroidVideoPlugin>(android.Video);
            Assert.IsType<AndroidBannerPlugin>(android.Banner);
            Assert.Equal(typeof(AndroidSplashScreenPlugin), SplashScreenPlugin.GetImplementation());
            Engine.Platform = RuntimePlatform.IPhonePlayer;
            Assert.IsType<IosVideoPlugin>(NativeInterface.Create().Video);
            Assert.Equal(typeof(IosSplashScreenPlugin), SplashScreenPlugin.GetImplementation());
            Engine.Platform = RuntimePlatform.OSXEditor;
            Assert.IsType<EditorStorePlugin>(NativeInterface.Create().Store);
            Engine.Platform = RuntimePlatform.WindowsPlayer;
            // WindowsPlayer has no plugin set: Create may fail with any exception, while the
            // splash lookup must throw NotImplementedException.
            Assert.ThrowsAny<Exception>(() => NativeInterface.Create());
            Assert.Throws<NotImplementedException>(() => SplashScreenPlugin.GetImplementation());
        }
        finally
        {
            // Restores the default platform and engine state even on failure, so later tests do
            // not inherit a chosen platform.
            Engine.Platform = RuntimePlatform.LinuxEditor;
            Engine.Reset();
        }
    }

    [Fact]
    public void ADefaultBuildIsARelease()
    {
        // With no build flags set, both the devel and prod checks and their combination are false
        // and only IsRelease holds.
        Assert.False(BuildConfig.IsDevel);
        Assert.False(BuildConfig.IsProd);
        Assert.False(BuildConfig.IsProdOrDevel);
        Assert.True(BuildConfig.IsRelease);
    }
}
