/*
 * Plays the Level5 spa scene from its storyboard through the five tools to the closing cutscene,
 * the reward and the teaser, checking the trace and saved values. Each test uses a fresh Play, and
 * the map level passed in decides whether the scene opens at all.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Level5Tests
{
    /// <summary>
    /// Counts trace lines that contain the text, so a line that holds it twice counts once.
    /// </summary>
    static int Count(string trace, string line) => trace.Split('\n').Count(l => l.Contains(line));

    /// <summary>
    /// Clicks the five tools in order with no wait between them.
    /// </summary>
    static void FinishSteps(Play play)
    {
        for (int i = 1; i <= 5; i++)
        {
            play.Do("click Canvas/FirstBar/Tool" + i);
        }
    }

    [Fact]
    public void TheSpaStartsWithItsStoryboardAndEndsWithTheCutsceneTheRewardAndTheTeaser()
    {
        using (var play = new Play(5))
        {
            play.Load("Level5", 12);
            Assert.Contains("music   lv5/bgm (loop)", play.Trace);
            Assert.Contains("music   lv5/lv5story", play.Trace);
            Assert.Equal(0, play["View/Bella"].transform.localPosition.x, 2);
            Assert.Equal(85, ((RectTransform)play["Canvas/FirstBar"].transform).anchoredPosition.x, 2);
            FinishSteps(play);
            // Three seconds after the last tool the bar and progress button are hidden and View is
            // gone; 49 more seconds reach dialogue23 with no MagicWand sound yet.
            play.Do("wait 3");
            Assert.False(play["Canvas/FirstBar"].activeSelf);
            Assert.False(play["Canvas/BtnProgress"].activeSelf);
            Assert.Null(play["View"]);
            play.Do("wait 49");
            Assert.Contains("music   lv5/dialogue23", play.Trace);
            Assert.DoesNotContain("UI/MagicWand", play.Trace);
            // Next on the talk UI ends the cutscene, and three seconds later lvCompleteCount is 1.
            play.Do("click Canvas/TalkUI/Next");
            play.Do("wait 3");
            Assert.Equal(1, PlayerPrefs.GetInt("lvCompleteCount"));
            play.Do("click PresentPopup(Clone)/Close");
            // 32 seconds of teaser give seven typing lines and the full text; 2 seconds more play
            // nextStory/5 and load MapPage.
            play.Do("wait 32");
            Assert.Equal(7, Count(play.Trace, "music   UI/Type"));
            Assert.Equal("More secrets of their love story will be revealed. Stay tuned for your next app!",
                play["Canvas/NextStory/Text"].GetComponent<UnityEngine.UI.Text>().text);
            play.Do("wait 2");
            Assert.Contains("sound   nextStory/5", play.Trace);
            Assert.Contains("scene   MapPage", play.Trace);
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void SkipEndsTheCutsceneOnceEvenWhenPressedTwice()
    {
        using (var play = new Play(5))
        {
            play.Load("Level5", 12);
            FinishSteps(play);
            play.Do("wait 12");
            int before = Count(play.Trace, "UI/button_common");
            // The second skip press adds no button sound and no second reward, so MagicWand and
            // PresentPopup each appear once.
            play.Do("click Canvas/BtnSkip");
            play.Do("click Canvas/BtnSkip");
            play.Do("wait 30");
            Assert.Equal(before + 1, Count(play.Trace, "UI/button_common"));
            Assert.DoesNotContain("lv5/dialogue19", play.Trace);
            Assert.Null(play["Canvas/TalkUI"]);
            Assert.Null(play["Canvas/BtnSkip"]);
            Assert.Equal(1, Count(play.Trace, "UI/MagicWand"));
            Assert.Equal(1, Count(play.Trace, "prefab  PresentPopup"));
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void TheSpaIsLockedUntilTheMapReachesLevelFive()
    {
        using (var play = new Play(4))
        {
            // At map level 4 the spa opens no storyboard and sends the player to MapPage.
            play.Load("Level5", 12);
            Assert.DoesNotContain("StoryBoardPopup", play.Trace);
            Assert.Contains("scene   MapPage", play.Trace);
        }
    }
}
