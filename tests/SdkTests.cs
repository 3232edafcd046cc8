using Renrebex.Sdk;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SdkTests
{
    [Fact]
    public void FullpageAdvertClosedGivesTheTwoFlags()
    {
        var plugin = new GameObject("NativeInterface").AddComponent<EditorVideoPlugin>();
        bool? rewarded = null, reward = null;
        plugin.OnFullpageAdvertClosed += (isRewardedVideo, shouldGiveReward) => { rewarded = isRewardedVideo; reward = shouldGiveReward; };

        plugin._OnFullpageAdvertClosed("a:true;b:false");

        Assert.True(rewarded);
        Assert.False(reward);
    }
}
