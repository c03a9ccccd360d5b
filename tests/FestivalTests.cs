// The festival components that buttons and animation events call, and MultiKeyDictionary.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test calls festival components through the "tap" command and checks the AudioSource clip or
/// the objects they switch.
/// </summary>
public class FestivalTests : SceneTest {
    /// <summary>
    /// Reads the name of the clip left on the festival object's AudioSource.
    /// </summary>
    private static string Clip(string path) {
        return Get<AudioSource>("Festivals/" + path).clip.name;
    }

    /// <summary>
    /// Builds "tap Festivals/X X.call", e.g. Tap("Lichun", "PlayClip 3") runs "tap Festivals/Lichun
    /// Lichun.PlayClip 3", with the argument after the space.
    /// </summary>
    private static void Tap(string festival, string call) {
        Run("tap Festivals/" + festival + " " + festival + "." + call);
    }

    // Each call's last word is the clip it must leave on the AudioSource.
    [Theory]
    [InlineData("Chunfen", "PlayClip1 clip1", "PlayClip2 clip2")]
    [InlineData("Chunjie", "PlayClip1 clip1", "PlayClip2 clip2")]
    [InlineData("CommonScript", "PlayClip1 clip1", "PlayClip2 clip2", "PlayClip3 clip3", "PlayClipFx fx")]
    [InlineData("Dahan", "Dahan01 dahan01", "Dahan02 dahan02", "Penti penti")]
    [InlineData("Jingzhe", "PlayClip1 clip1", "PlayClip2 clip2")]
    [InlineData("Qingming", "PlayClip1 clip1", "PlayClip2 clip2", "PlayClip3 clip3")]
    [InlineData("Yuanxiao", "PlayClip1 clip1", "PlayClip2 clip2")]
    [InlineData("Yushui", "PlayClipA a", "PlayClipB b")]
    [InlineData("Xiaohan", "PlaySound clip")]
    [InlineData("Lichun", "PlayClip 0 clip1", "PlayClip 1 clip2", "PlayClip 2 clip3", "PlayClip 3 clip4", "PlayClip 4 clip4")]
    [InlineData("Fengmian", "PlayClip 0 clip1", "PlayClip 1 clip2", "PlayClip 2 clip3", "PlayClip 3 clip4", "PlayClip 4 clip5", "PlayClip 5 clip6", "PlayClip 6 clip7")]
    [InlineData("Xiaocaishen", "PlaySound1 audios0", "PlaySound2 audios1", "PlaySound3 audios2", "PlaySound4 audios3", "PlaySound5 audios4", "PlaySound6 audios5", "PlaySound7 audios6")]
    public void EachMethodPlaysTheClipItNames(string festival, params string[] calls) {
        Start();
        foreach (string call in calls) {
            string[] words = call.Split(' ');
            // All words but the last form the call, the last is the clip: "PlayClip 4 clip4" calls
            // PlayClip 4 on Lichun and expects "Lichun.clip4", the same clip index 3 gives.
            Tap(festival, string.Join(" ", words[..^1]));
            Assert.Equal(festival + "." + words[^1], Clip(festival));
        }
    }

    [Fact]
    public void CommonScriptKeepsTheCurrentClipWhenTheOptionalOneIsUnset() {
        Start();
        CommonScript common = Get<CommonScript>("Festivals/CommonScript");
        // With clip3 and fx unset, PlayClip3 and PlayClipFx must leave clip1 playing rather than
        // clear it.
        common.clip3 = common.fx = null;
        Tap("CommonScript", "PlayClip1");
        Tap("CommonScript", "PlayClip3");
        Tap("CommonScript", "PlayClipFx");
        Assert.Equal("CommonScript.clip1", Clip("CommonScript"));
    }

    [Fact]
    public void FengmianRestartsEffectsAndTogglesItsProps() {
        Start();
        for (int i = 0; i < 3; i++) {
            // Showfx i turns on fx(i + 1): 0 gives fx1, 2 gives fx3.
            Tap("Fengmian", "Showfx " + i);
            Assert.True(Active("Festivals/Fengmian/fx" + (i + 1)));
        }
        // Rain 1 shows the rain and Rain 2 hides it.
        Tap("Fengmian", "Rain 1");
        Assert.True(Active("Festivals/Fengmian/rain"));
        Tap("Fengmian", "Rain 2");
        Assert.False(Active("Festivals/Fengmian/rain"));

        // fx1 is switched off, then the space key and one frame must switch it on again.
        Example.Find("Festivals/Fengmian/fx1").SetActive(false);
        Run("key space");
        EngineHost.Frame();
        Assert.True(Active("Festivals/Fengmian/fx1"));

        foreach (string prop in new[] { "Text", "Jubaopen" }) {
            Tap("Fengmian", "Show" + prop);
            // The child name is the prop in lower case, so "Jubaopen" checks "jubaopen".
            Assert.True(Active("Festivals/Fengmian/" + prop.ToLower()));
            Tap("Fengmian", "Hide" + prop);
            Assert.False(Active("Festivals/Fengmian/" + prop.ToLower()));
        }
    }

    [Fact]
    public void TimeScaleSceneSmokeAndSnow() {
        Start();
        // Fast sets timeScale to 2 and normal back to 1.
        Tap("Xiaocaishen", "SetFastTimeSclale");
        Assert.Equal(2, Time.timeScale);
        Tap("Xiaocaishen", "SetNormalTimeSclale");
        Assert.Equal(1, Time.timeScale);

        // SetScene toggles Changjing: the first tap hides it, the second shows it.
        Tap("Xiaohan", "SetScene");
        Assert.False(Active("Festivals/Changjing"));
        Tap("Xiaohan", "SetScene");
        Assert.True(Active("Festivals/Changjing"));

        SmokeFx smoke = Get<SmokeFx>("Festivals/SmokeFx");
        // ShowSmoke puts smokeFx at smokePos and turns every mesh renderer and otherRenderer off;
        // ShowCaishen undoes it.
        Tap("SmokeFx", "ShowSmoke");
        Assert.True(smoke.smokeFx.activeSelf);
        Assert.Equal(smoke.smokePos.position, smoke.smokeFx.transform.position);
        Assert.DoesNotContain(smoke.meshRendererList, r => r.enabled);
        Assert.False(smoke.otherRenderer.enabled);
        Tap("SmokeFx", "ShowCaishen");
        Assert.False(smoke.smokeFx.activeSelf);
        Assert.All(smoke.meshRendererList, r => Assert.True(r.enabled));
        Assert.True(smoke.otherRenderer.enabled);

        // Every snowFx object must be active right after Start, with no tap.
        Assert.All(Get<ShowSnow>("Festivals/ShowSnow").snowFx, fx => Assert.True(fx.activeSelf));
    }

    [Fact]
    public void MultiKeyDictionaryCreatesItsInnerLevelOnFirstRead() {
        // Reading a missing outer key creates an empty inner level, so after map["winter"]
        // ContainsKey("winter") is true.
        MultiKeyDictionary<string, string, int> map = new MultiKeyDictionary<string, string, int>();
        Assert.False(map.ContainsKey("spring", "clip"));
        map["spring"]["clip"] = 1;
        Assert.True(map.ContainsKey("spring", "clip"));
        Assert.False(map.ContainsKey("spring", "fx"));
        Assert.Empty(map["winter"]);
        Assert.True(map.ContainsKey("winter"));
    }
}
