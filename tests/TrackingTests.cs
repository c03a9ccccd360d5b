// The tracking jobs: an image target found shows its content from the bundles, lost hides it;
// Reflash and GameController.ClearFiles renew the content.
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>
/// Each test drives targets through "found" and "lost" commands and checks panels, renderers, focus
/// mode and the content objects under each target.
/// </summary>
public class TrackingTests : SceneTest {
    /// <summary>
    /// CameraDevice.Instance is static, so this reads the mode last set in the process.
    /// </summary>
    private static CameraDevice.FocusMode Focus { get { return CameraDevice.Instance.focusMode; } }

    private static Transform Target(string name) {
        return Example.Find(name).transform;
    }

    [Fact]
    public void FoundShowsTheBundlesContentAndLostHidesIt() {
        Downloaded();
        Start();
        Run("found Chunjie");
        Assert.False(Active("Canvas/ScanPanel"));
        // The content is the target's first child, an instance named "chunjie(Clone)".
        GameObject content = Target("Chunjie").GetChild(0).gameObject;
        Assert.Equal("chunjie(Clone)", content.name);
        Assert.True(content.activeSelf);
        Assert.True(Get<Renderer>("Chunjie").enabled && Get<Collider>("Chunjie").enabled);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, Focus);

        Run("lost Chunjie");
        Assert.True(Active("Canvas/ScanPanel"));
        Assert.False(content.activeSelf);
        Assert.False(Get<Renderer>("Chunjie").enabled || Get<Collider>("Chunjie").enabled);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, Focus);

        // A second found must reuse the same instance and add no other child.
        Run("found Chunjie");
        Assert.Equal(1, Target("Chunjie").childCount);
        Assert.Same(content, Target("Chunjie").GetChild(0).gameObject);
        Assert.True(content.activeSelf);
    }

    [Fact]
    public void FoundBeforeTheBundlesAreLoadedShowsTheLoadingHint() {
        // Without Downloaded or a server, the bundles are not loaded, so found shows the loading
        // hint and adds no child.
        Start();
        Run("found Chunjie");
        Assert.True(Active("Canvas/HintPanel"));
        Assert.Equal("资源加载中，请稍候", Get<Text>("Canvas/HintPanel/Text").text);
        Assert.Equal(0, Target("Chunjie").childCount);
    }

    [Fact]
    public void ATargetWithoutPrefabShowsComingSoonUntilLost() {
        Downloaded();
        Start();
        // Qingming has no prefab, so the coming-soon panel shows until the target is lost.
        Run("found Qingming");
        Assert.True(Active("Canvas/CoomingSoonPanel"));
        Assert.Equal(0, Target("Qingming").childCount);
        Run("lost Qingming");
        Assert.False(Active("Canvas/CoomingSoonPanel"));
    }

    [Fact]
    public void ReflashReplacesItsTargetsContent() {
        Downloaded();
        Start();
        GameObject old = Example.Find("Yuanxiao/Content");
        Run("tap Yuanxiao/Content/Reflash Reflash.DebugRenderer");
        // The old content converts to false, meaning Reflash destroyed it before adding the new
        // one.
        Assert.False(old);
        Assert.Equal(1, Target("Yuanxiao").childCount);
        Assert.Equal("yuanxiao(Clone)", Target("Yuanxiao").GetChild(0).gameObject.name);
        Assert.True(Target("Yuanxiao").GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ClearFilesDestroysEachTargetsContent() {
        Downloaded();
        Start();
        Run("found Chunjie");
        GameObject old = Target("Chunjie").GetChild(0).gameObject;
        // ClearFiles empties every target, and the next found builds a new instance.
        Run("tap GameController GameController.ClearFiles");
        Assert.Equal(0, Target("Chunjie").childCount);
        Assert.Equal(0, Target("Yuanxiao").childCount);
        Run("found Chunjie");
        Assert.NotSame(old, Target("Chunjie").GetChild(0).gameObject);
    }

    [Theory]
    [InlineData(TrackableBehaviour.Status.DETECTED, true)]
    [InlineData(TrackableBehaviour.Status.TRACKED, true)]
    [InlineData(TrackableBehaviour.Status.EXTENDED_TRACKED, true)]
    [InlineData(TrackableBehaviour.Status.UNKNOWN, false)]
    [InlineData(TrackableBehaviour.Status.NOT_FOUND, false)]
    public void DetectedTrackedAndExtendedTrackedCountAsFound(TrackableBehaviour.Status status, bool found) {
        Start();
        // OnTrackerUpdate hands each handler the previous status, NOT_FOUND after Start, and the
        // given one; only DETECTED, TRACKED and EXTENDED_TRACKED count as found.
        Get<TrackableBehaviour>("Chunjie").OnTrackerUpdate(status);
        Assert.Equal(found, !Active("Canvas/ScanPanel"));
        Assert.Equal(found, Get<Renderer>("Chunjie").enabled);
    }
}
