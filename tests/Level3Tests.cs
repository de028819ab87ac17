/*
 * Drives the Level3 classroom scene through scripted drags, clicks and waits, then checks page
 * flags, scene objects and the engine trace. Each test opens its own Play at map level 3 and loads
 * the scene for 12 seconds of game time. It then feeds commands in order, and the waits between
 * them let animations finish before the next assert. Page reads the scene's page manager
 * singleton, whose STEP_ flags record which tasks are done.
 */
using UnityEngine;
using Xunit;

public class Level3Tests
{
    /// <summary>
    /// Path prefix for the tool bar; a command "drag A B" takes the object at path A and drops it
    /// on the object at path B.
    /// </summary>
    const string Bar = "Canvas/Left/FirstBar/";
    const string Popup = "TimetablePopup(Clone)/";

    static ClassRoomPageManager Page => ClassRoomPageManager.Instance;

    /// <summary>
    /// Drags each listed chip onto the end slot with the same number, then waits 2 seconds, so
    /// Timetable(play, 1, 2, 3) fills slots 1 to 3 only.
    /// </summary>
    static void Timetable(Play play, params int[] chips)
    {
        foreach (int i in chips)
        {
            play.Do("drag " + Popup + "Chips/Chip" + i + " " + Popup + "EndSlots/Slot" + i);
        }
        play.Do("wait 2");
    }

    [Fact]
    public void TheClassroomPlaysThroughToThePresentAndTheMap()
    {
        using (var play = new Play(3))
        {
            play.Load("Level3", 12);
            Assert.Equal("Level3/bg.jpg", Page.Bg.sprite.texture.name);
            Assert.Contains("prefab  StoryBoardPopup", play.Trace);
            Assert.Contains("music   lv3/lv3story", play.Trace);
            Assert.Equal(85, ((RectTransform)play["Canvas/Left/FirstBar"].transform).anchoredPosition.x, 3);
            // STEP_1 stays false after the first and second bag drops and turns true only on the
            // third.
            for (int i = 1; i <= 3; i++)
            {
                play.Do("drag " + Bar + "Bag Container/Desk/Slot" + i);
                play.Do("wait 1");
                Assert.Equal(i == 3, Page.STEP_1);
            }
            // The second desk object ends up at Slot2's world position.
            Assert.Equal(play["Container/Desk/Slot2"].transform.position, Page.m_GameController.m_ObjectOnDesk[1].transform.position);
            // Each rubbish piece needs its own broom drag; after the third, STEP_2 is set and
            // Rubbish3 no longer exists.
            for (int i = 1; i <= 3; i++)
            {
                play.Do("drag " + Bar + "Broom Container/Rubbish" + i);
                play.Do("wait 2");
            }
            Assert.True(Page.STEP_2);
            Assert.Null(play["Container/Rubbish3"]);
            // Clicking the box opens the timetable popup; filling all five slots sets STEP_3 and
            // closes the popup.
            play.Do("click " + Bar + "TimetableBox");
            play.Do("wait 2");
            Timetable(play, 1, 2, 3, 4, 5);
            Assert.True(Page.STEP_3);
            Assert.Null(play["TimetablePopup(Clone)"]);
            // The plane drop first shows the love letter, and 8 seconds later STEP_4 is set while
            // the Plane tool is still active.
            play.Do("drag " + Bar + "Plane Container/PlaneTarget");
            play.Do("wait 4");
            Assert.Equal("LoveLetter_Show", play["Container/LoveLetter"].GetComponent<Animator>().state);
            play.Do("wait 8");
            Assert.True(Page.STEP_4 && play[Bar + "Plane"].activeSelf);
            // The progress checklist marks step 4 done and step 5 not yet.
            play.Do("click Canvas/Right/BtnProgress");
            play.Do("wait 1");
            Assert.True(play["ClassRoomChecklistPopup(Clone)/Steps/Step4/Done"].activeSelf);
            Assert.False(play["ClassRoomChecklistPopup(Clone)/Steps/Step5/Done"].activeSelf);
            play.Do("click ClassRoomChecklistPopup(Clone)/Close");
            play.Do("wait 1");
            // Five seconds after the hand drop the character plays qianshou but STEP_5 is still
            // false; 8 seconds later map level 4 is held by both the unlock manager and
            // sharedData, and the present popup is up.
            play.Do("drag " + Bar + "Hand Container/HandTarget");
            play.Do("wait 5");
            Assert.Equal("qianshou", Page.m_GameController.Charactor.AnimationName);
            Assert.False(Page.STEP_5);
            play.Do("wait 8");
            Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
            Assert.Equal(4, BasePageManager.sharedData["UnlockedMap"]);
            Assert.Contains("sound   UI/MagicWand", play.Trace);
            Assert.NotNull(play["PresentPopup(Clone)"]);
            // Closing the present leads to the map, where node L4 now takes clicks.
            play.Do("click PresentPopup(Clone)/Close");
            play.Do("wait 3");
            Assert.True(play["Map/RoadLvs/L4"].GetComponent<Collider2D>().enabled);
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void ADropOffTargetGoesBackAndCountsNothing()
    {
        using (var play = new Play(3))
        {
            play.Load("Level3", 12);
            // The broom's start position is kept to show that a drop on the wrong target returns
            // it there and removes no rubbish.
            Vector3 broom = play[Bar + "Broom"].transform.position;
            play.Do("drag " + Bar + "Broom Container/Desk/Slot1");
            play.Do("wait 1");
            Assert.Equal(broom, play[Bar + "Broom"].transform.position);
            Assert.NotNull(play["Container/Rubbish1"]);
            // A bag drop on Slot2 still fills entry 0 of m_ObjectOnDesk, parented to Desk and
            // waiting for a drag, and the bag has no Item child left.
            play.Do("drag " + Bar + "Bag Container/Desk/Slot2");
            play.Do("wait 1");
            ObjectOnDesk first = Page.m_GameController.m_ObjectOnDesk[0];
            Assert.Equal(ObjectOnDesk.STATE_WAIT_DRAG, first.m_State);
            Assert.Equal(play["Container/Desk"].transform, first.transform.parent);
            Assert.Null(play[Bar + "Bag/Item"]);
            // The hand tool dropped on the plane's target leaves the character in standby and sets
            // no step flag.
            play.Do("drag " + Bar + "Hand Container/PlaneTarget");
            play.Do("wait 1");
            Assert.Equal("standby", Page.m_GameController.Charactor.AnimationName);
            Assert.False(Page.STEP_1 || Page.STEP_2 || Page.STEP_4 || Page.STEP_5);
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void TheTimetableNeedsAllFiveChipsEachOnItsOwnSlot()
    {
        using (var play = new Play(3))
        {
            play.Load("Level3", 12);
            play.Do("click " + Bar + "TimetableBox");
            play.Do("wait 2");
            // Each chip starts on the matching start slot, and when dropped on a different end
            // slot it goes back there.
            Vector3 start = play[Popup + "Chips/Chip1"].transform.position;
            Assert.Equal(play[Popup + "StartSlots/Slot1"].transform.position, start);
            play.Do("drag " + Popup + "Chips/Chip1 " + Popup + "EndSlots/Slot2");
            play.Do("wait 1");
            Assert.Equal(start, play[Popup + "Chips/Chip1"].transform.position);
            // Four correct chips give "4 / 5" with no STEP_3 and a hidden timetable; the fifth
            // sets STEP_3 and shows Container/Timetable.
            Timetable(play, 1, 2, 3, 4);
            Assert.Equal("4 / 5", play[Popup + "Progress"].GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(Page.STEP_3);
            Assert.False(play["Container/Timetable"].activeSelf);
            Timetable(play, 5);
            Assert.True(Page.STEP_3);
            Assert.True(play["Container/Timetable"].activeSelf);
            Assert.Equal(0, Engine.errors);
        }
    }
}
