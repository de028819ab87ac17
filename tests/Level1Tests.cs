/*
 * Drives Level1 end to end through a Play host under xUnit. Each test loads the level, issues
 * scripted lines such as click, drag and wait through play.Do, or lower-level pointer steps
 * through Engine. It then checks scene objects found by path, the lines recorded in play.Trace and
 * the state of the level's managers. Repeat, Rub, Fill and ToTheStone are shared helpers, and
 * ToTheStone has to run first in the stone tests because it loads the level. Every Play is
 * disposed by a using block.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level1Tests
{
    /// <summary>
    /// Each prefix ends in a slash, so a child name can be appended straight after it.
    /// </summary>
    const string Bar = "Canvas/Left/FirstBar/";
    const string Ring = "Ring/Cotainer/Rings/NewRing/";
    const string Content = "Canvas/Left/SecondBar/ScrollBar/Viewport/Content/";

    /// <summary>
    /// Sends the same scripted line n times in a row; with n of zero nothing is sent.
    /// </summary>
    static void Repeat(Play play, int n, string line)
    {
        for (int i = 0; i < n; i++)
        {
            play.Do(line);
        }
    }

    /// <summary>The tool held over the target for the given number of drag steps, then let go.</summary>
    static void Rub(Play play, string tool, string target, int steps)
    {
        // The target position is read once, before the press. The pointer then sits on the target
        // for steps frames, so steps counts frames of drag over it. With 0, the tool is pressed
        // and released at the target with no move in between.
        Vector3 to = play[target].transform.position;
        Engine.Press(play[tool].transform.position);
        Engine.Frame();
        for (int i = 0; i < steps; i++)
        {
            Engine.Move(to);
            Engine.Frame();
        }
        Engine.Release(to);
        Engine.Frame();
    }

    /// <summary>
    /// Reads the fill amount of the progress bar image, which the stone tests use as the measure of
    /// progress.
    /// </summary>
    static float Fill(Play play) => play["Canvas/ProBar/Fill"].GetComponent<Image>().fillAmount;

    /// <summary>The intro skipped, the ring view and the tools in.</summary>
    static void ToTheStone(Play play)
    {
        play.Load("Level1", 4);
        play.Do("click Canvas/BtnSkip");
        play.Do("wait 2");
    }

    [Fact]
    public void TheRingLevelPlaysThroughToThePresent()
    {
        using (var play = new Play())
        {
            play.Load("Level1", 30);
            Assert.Contains("music   lv1/dialogue2", play.Trace);
            play.Do("click Canvas/TalkUI/Next");
            play.Do("wait 3");
            // Twelve separate drags of the first tool onto the stone. After the wait that follows,
            // the ring is expected to be showing.
            Repeat(play, 12, "drag " + Bar + "Tool0 Ring/Cotainer/Rings/Stone");
            play.Do("wait 3");
            Assert.True(play[Ring + "Ring"].activeInHierarchy);
            play.Do("click " + Content + "RingStyles/Style_2");
            // Held as an object before it is clicked, so that the Engine.Click near the end taps
            // this same object instead of looking the path up again.
            GameObject back = play[Content + "RingStyles/Back"];
            play.Do("click " + Content + "RingStyles/Back");
            play.Do("wait 2");
            foreach (string part in new[] { "Bump1", "Bump2", "Bump3", "Weld1", "Weld2", "Weld3", "Weld4" })
            {
                // Parts whose names start with B (the bumps) take Tool1 and the welds take Tool2,
                // each drag followed by a 2.5 second wait.
                play.Do("drag " + Bar + (part[0] == 'B' ? "Tool1 " : "Tool2 ") + Ring + part);
                play.Do("wait 2.5");
            }
            for (int i = 1; i <= 4; i++)
            {
                play.Do("drag " + Bar + "Tool3 " + Ring + "Spray" + i);
                play.Do("wait 2");
            }
            // After the four sprays, the extra tool and the hand tip are expected to be showing.
            Assert.True(play[Bar + "Tool6"].activeSelf);
            Assert.True(play["Canvas/HandTip"].activeSelf);
            for (int i = 1; i <= 4; i++)
            {
                // Four drags of Tool6 onto the Coat of each of the four sprays.
                Repeat(play, 4, "drag " + Bar + "Tool6 " + Ring + "Spray" + i + "/Coat");
            }
            for (int i = 1; i <= 4; i++)
            {
                // Sixty-two frames of Tool4 held over each of the four dirt spots.
                Rub(play, Bar + "Tool4", Ring + "Dirt" + i, 62);
            }
            play.Do("wait 1");
            for (int i = 1; i <= 5; i++)
            {
                play.Do("drag " + Bar + "Tool5 " + Ring + "Ring/Hole" + i);
                play.Do("wait 2");
            }
            play.Do("wait 2");
            // The level already counts as complete before any decoration is chosen.
            Assert.True(RingDesignManager.Instance.IsLevelComplete);
            // Back left with the ring styles: tapping where it was keeps the decorations.
            Engine.Click(back);
            play.Do("wait 2");
            foreach (string icon in new[] { "Color_4", "Big_2", "Medium_1", "Small_1", "Done" })
            {
                play.Do("click " + Content + "Decorations/" + icon);
            }
            // Once Done is clicked, the second hole is expected to be gone from the ring.
            Assert.Null(play[Ring + "Ring/Hole2"]);
            play.Do("wait 9");
            Assert.Contains("music   lv1/turnbacktohuman", play.Trace);
            play.Do("click Canvas/TalkUI/Next");
            play.Do("wait 3");
            // Both the unlock manager and the shared page data move to map level 2.
            Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
            Assert.Equal(2, BasePageManager.sharedData["UnlockedMap"]);
            Assert.Contains("sound   UI/MagicWand", play.Trace);
            Assert.NotNull(play["PresentPopup(Clone)"]);
            // No engine error may have been recorded at any point in the run.
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void TheStoneMovesOnAStageEvery81StepsAndKeepsItWhenLetGo()
    {
        using (var play = new Play())
        {
            ToTheStone(play);
            SpriteRenderer stone = play["Ring/Cotainer/Rings/Stone"].GetComponent<SpriteRenderer>();
            // Eighty frames leave the bar empty but tint the stone, with green below 0.8. The wait
            // shows the tint fading back to exact white.
            Rub(play, Bar + "Tool0", "Ring/Cotainer/Rings/Stone", 80);
            Assert.Equal(0, Fill(play));
            Assert.True(stone.color.g < 0.8f);
            play.Do("wait 1.5");
            Assert.Equal(Color.white, stone.color);
            // One more frame in a fresh rub reaches 81 (80 + 1), which shows the count survives
            // the release.
            Rub(play, Bar + "Tool0", "Ring/Cotainer/Rings/Stone", 1);
            Assert.Equal(0.4f, Fill(play));
            Assert.Equal("Level1/stone/stone_2_2.png", stone.sprite.name);
            // Another 80 frames stop one short of 162. The single frame after them reaches the
            // second stage at 0.6, compared to three decimals as a float.
            Rub(play, Bar + "Tool0", "Ring/Cotainer/Rings/Stone", 80);
            Assert.Equal(0.4f, Fill(play));
            Rub(play, Bar + "Tool0", "Ring/Cotainer/Rings/Stone", 1);
            Assert.Equal(0.6f, Fill(play), 3);
            // 200 more frames take the count to 362 (162 + 200), past the 324 that the next test
            // rubs in one go, so the bar fills and the stone later disappears.
            Rub(play, Bar + "Tool0", "Ring/Cotainer/Rings/Stone", 200);
            Assert.Equal(1, Fill(play));
            play.Do("wait 3");
            Assert.Null(play["Ring/Cotainer/Rings/Stone"]);
            Assert.True(play[Ring + "Ring"].activeInHierarchy);
            play.Do("click " + Content + "RingStyles/Style_3");
            play.Do("wait 0.1");
            // The chosen style's sprite is expected on the ring after a short wait.
            Assert.Equal("Level1/rings/Ringstyle_3.png", play[Ring + "Ring"].GetComponent<SpriteRenderer>().sprite.name);
        }
    }

    [Fact]
    public void AStepIsSetOnlyWhenTheToolComesBackAfterItsLastPart()
    {
        using (var play = new Play())
        {
            ToTheStone(play);
            // One rub of 324 frames, four times 81, finishes the stone in a single press.
            Rub(play, Bar + "Tool0", "Ring/Cotainer/Rings/Stone", 324);
            play.Do("wait 3");
            play.Do("click " + Content + "RingStyles/Back");
            play.Do("wait 2");
            GameObject hammer = play[Bar + "Tool1"];
            Vector3 home = hammer.transform.position;
            // The hammer is dropped at a point away from the bumps. After the wait it has to be
            // back at its start position with Bump1 untouched.
            Engine.Drag(hammer, new Vector3(-3, 3.5f));
            play.Do("wait 1");
            Assert.Equal(home, hammer.transform.position);
            Assert.NotNull(play[Ring + "Bump1"]);
            for (int i = 1; i <= 3; i++)
            {
                play.Do("drag " + Bar + "Tool1 " + Ring + "Bump" + i);
                // The last bump is followed by only 1.8 seconds, so the check below catches the
                // moment before the tool is back.
                play.Do("wait " + (i < 3 ? 2.5 : 1.8));
            }
            Assert.Null(play[Ring + "Bump3"]);
            Assert.False(RingDesignManager.Instance.STEP_1);
            play.Do("wait 0.4");
            // Four tenths of a second later the step is set, yet the level as a whole is still
            // incomplete.
            Assert.True(RingDesignManager.Instance.STEP_1);
            Assert.False(RingDesignManager.Instance.IsLevelComplete);
        }
    }
}
