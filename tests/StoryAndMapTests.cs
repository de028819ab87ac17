/*
 * Covers the opening story pages, the level map and the sound toggle, driving scenes through Play
 * commands and reading the trace. The sound test uses Restart, which starts the game again on the
 * same save folder, to show that the mute setting persists.
 */
using UnityEngine;
using Xunit;

public class StoryAndMapTests
{
    [Fact]
    public void TheStoryPlaysItsThreePagesAndBringsTheMap()
    {
        using (var play = new Play())
        {
            // 60 seconds lets all three pages play and hand over to MapPage.
            play.Load("StoryPage", 60);
            Assert.Contains("music   Story/story1", play.Trace);
            Assert.Contains("music   Story/story3", play.Trace);
            Assert.Contains("scene   MapPage", play.Trace);
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void SkipMovesOnAPageAndLeavesFromTheLast()
    {
        using (var play = new Play())
        {
            play.Load("StoryPage", 5);
            // Two quick skips reach page 2.
            play.Do("click Canvas/BtnSkip");
            play.Do("click Canvas/BtnSkip");
            play.Do("wait 0.7");
            Assert.Contains("Story/story2", play.Trace);
            // Page 1 keeps its picture while it slides out, and lets it go once gone.
            Material page1 = play["StoryPage"].GetComponent<StoryPageManager>().page1Mat;
            Texture page1Picture = page1.mainTexture;
            Assert.True(page1Picture);
            play.Do("wait 1");
            Assert.False(page1Picture);
            // A skip on page 3 shows it without leaving; the next skip, from the last page, loads
            // MapPage.
            play.Do("click Canvas/BtnSkip");
            play.Do("wait 1");
            Assert.Contains("Story/story3", play.Trace);
            Assert.DoesNotContain("scene   MapPage", play.Trace);
            play.Do("wait 1");
            play.Do("click Canvas/BtnSkip");
            play.Do("wait 1");
            Assert.Contains("scene   MapPage", play.Trace);
        }
    }

    [Fact]
    public void TheMapOpensUnlockedNodesAndWalksTheSignToTheClickedLevel()
    {
        using (var play = new Play(3))
        {
            play.Load("MapPage", 3);
            // At map level 3, L3 takes clicks and L4 does not, and clicking the locked L4 leaves
            // currentLv at 1.
            Assert.True(play["Map/RoadLvs/L3"].GetComponent<Collider2D>().enabled);
            Assert.False(play["Map/RoadLvs/L4"].GetComponent<Collider2D>().enabled);
            play.Do("click Map/RoadLvs/L4");
            Assert.Equal(1, UnlockManager.currentLv);
            float cloudX = play["Map/Cloud"].transform.position.x;
            // Clicking the cloud moves it to the right.
            play.Do("click Map/Cloud");
            play.Do("wait 1");
            Assert.True(play["Map/Cloud"].transform.position.x > cloudX);
            // A press on a node released over the cloud is no tap.
            play.Do("drag Map/RoadLvs/L2 Map/Cloud");
            play.Do("click Map/RoadLvs/L3");
            play.Do("wait 3");
            // Clicking an open node sets currentLv, saves it to PlayerPrefs and loads that level.
            Assert.Equal(3, UnlockManager.currentLv);
            Assert.Equal(3, PlayerPrefs.GetInt("currentLv"));
            Assert.Contains("scene   Level3", play.Trace);
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void ANewlyUnlockedLevelIsRevealedOnce()
    {
        using (var play = new Play(2))
        {
            // Setting UnlockedMap before the map loads makes it reveal L2 with a shiny sound; the
            // second load adds none, so the trace splits into only two parts.
            BasePageManager.sharedData["UnlockedMap"] = 2;
            play.Load("MapPage", 3);
            Assert.Contains("sound   UI/shiny", play.Trace);
            Assert.True(play["Map/RoadLvs/L2"].GetComponent<Collider2D>().enabled);
            play.Load("MapPage", 3);
            Assert.Equal(2, play.Trace.Split("UI/shiny").Length);
        }
    }

    [Fact]
    public void TheSoundToggleMutesAndIsRestoredOnTheNextStart()
    {
        using (var play = new Play())
        {
            play.Load("MapPage", 3);
            // Muting sets the listener volume and the audio pref to 0; after Restart on the same
            // saves the map reads them back with the toggle on.
            play.Do("click Canvas/BtnSound");
            Assert.Equal(0, AudioListener.volume);
            Assert.Equal(0, PlayerPrefs.GetInt("audio"));
            play.Restart();
            play.Load("MapPage", 3);
            Assert.Equal(0, AudioListener.volume);
            Assert.True(play["Canvas/BtnSound"].GetComponent<UnityEngine.UI.Toggle>().isOn);
        }
    }
}
