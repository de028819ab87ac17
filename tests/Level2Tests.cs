/*
 * Drives Level2 through a Play host under xUnit. OpenLipstick loads the level, opens the lipstick
 * popup from the first bar and waits for it. Each test then paints, picks colours or places gems
 * inside that popup before checking textures, child counts, managers and play.Trace. Painted
 * counts the pixels of a texture whose alpha is above zero, so a test can tell whether paint
 * landed and, through its filter, where it landed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level2Tests
{
    /// <summary>
    /// Path prefix of the popup instance, with its name kept exactly as spelled in the scene.
    /// </summary>
    const string Popup = "MakeupLisptickPopup(Clone)/";

    /// <summary>Level2 past its storyboard, with the lipstick popup open and its bar in.</summary>
    static Play OpenLipstick()
    {
        // The Play is returned undisposed, and every caller wraps it in a using block.
        var play = new Play(2);
        play.Load("Level2", 10);
        play.Do("click Canvas/Left/FirstBar/Lipstick");
        play.Do("wait 2");
        return play;
    }

    /// <summary>
    /// Scans every pixel row by row. A null filter counts every pixel with alpha above zero, so an
    /// untouched texture gives 0.
    /// </summary>
    static int Painted(Texture2D tex, System.Func<int, int, bool> where = null)
    {
        int n = 0;
        for (int y = 0; y < tex.height; y++)
            for (int x = 0; x < tex.width; x++)
                if (tex.GetPixel(x, y).a > 0 && (where == null || where(x, y))) n++;
        return n;
    }

    [Fact]
    public void ThePaintedMouthGoesOnBellaAndTheLastStepCompletesTheLevel()
    {
        using (var play = OpenLipstick())
        {
            Assert.Contains("prefab  StoryBoardPopup", play.Trace);
            Assert.Contains("music   lv2/bgm", play.Trace);
            // The storyboard view is expected to be gone and Bella centred at x 0, to two
            // decimals.
            Assert.Null(play["StoryView"]);
            Assert.Equal(0, play["GameView/Bella"].transform.localPosition.x, 2);
            Texture2D paint = play[Popup + "Canvas/LisptickPaint"].GetComponent<RenderTexturePainter>().renderTexture;
            // Dragging the first colour icon onto the sticker has to leave some paint on the
            // painter's texture.
            play.Do("drag " + Popup + "Canvas/SecondBar/Content/LisptickIcons/Color_0 " + Popup + "MouthContainer/Sticker");
            Assert.True(Painted(paint) > 0);
            play.Do("click " + Popup + "Canvas/BtnClose");
            // Closing the popup hands this very texture object to the mouth light's material as
            // its _MaskTex.
            Assert.Same(paint, play["GameView/Bella/Mouth/Light"].GetComponent<SpriteRenderer>().material.GetTexture("_MaskTex"));
            Assert.True(MakeupPageManager.Instance.STEP_1);
            play.Do("wait 1");
            play.Do("click Canvas/Left/FirstBar/Tool2");
            play.Do("wait 1");
            // A step already done changes nothing: the progress button does not spin again.
            play.Do("click Canvas/Left/FirstBar/Tool2");
            play.Do("wait 0.5");
            Assert.Equal(0, play["Canvas/TopRight/BtnProgress"].transform.localEulerAngles.z);
            // The three remaining tools are clicked with no waits in between. The single
            // three-second wait that follows is expected to finish the level.
            foreach (string tool in new[] { "Tool3", "Tool4", "Tool5" })
            {
                play.Do("click Canvas/Left/FirstBar/" + tool);
            }
            play.Do("wait 3");
            // The last step moves the unlocked map to 3 in both the unlock manager and the shared
            // data.
            Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
            Assert.Equal(3, BasePageManager.sharedData["UnlockedMap"]);
            Assert.Contains("sound   UI/MagicWand", play.Trace);
            Assert.Contains("prefab  PresentPopup", play.Trace);
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void TheMaskLimitsThePaintToTheMouthInTheChosenColour()
    {
        using (var play = OpenLipstick())
        {
            var popup = play[Popup.TrimEnd('/')].GetComponent<MakeupLisptickPopupController>();
            Texture2D paint = popup.lisptickPaint.renderTexture, mask = popup.lisptickPaint.maskTexture;
            // Color_12 selects the colour whose value is checked at the end of the test.
            play.Do("click " + Popup + "Canvas/SecondBar/Content/LisptickIcons/Color_12");
            // Along the top of the painter's rect, above the lips.
            Engine.Press(new Vector3(-1.4f, -0.3f, 0));
            Engine.Frame();
            Engine.Move(new Vector3(1.4f, -0.3f, 0));
            Engine.Frame();
            Engine.Release(new Vector3(1.4f, -0.3f, 0));
            Engine.Frame();
            // The stroke along the top lies outside the mask, so no pixel may be painted.
            Assert.Equal(0, Painted(paint));
            // Across the middle, from corner to corner of the rect.
            Engine.Press(new Vector3(-1.5f, -1.7f, 0));
            Engine.Frame();
            Engine.Move(new Vector3(1.5f, -0.3f, 0));
            Engine.Frame();
            Engine.Release(new Vector3(1.5f, -0.3f, 0));
            Engine.Frame();
            Assert.True(Painted(paint) > 0);
            // No painted pixel may lie where the mask's alpha is 0.5 or lower.
            Assert.Equal(0, Painted(paint, (x, y) => mask.GetPixel(x, y).a <= 0.5f));
            // The implicit conversion divides each byte by 255 (61 gives about 0.239), and the
            // painted pixel has to match that colour exactly.
            Assert.Equal((Color)new Color32(255, 61, 84, 255), paint.GetPixel(32, 16));
        }
    }

    [Fact]
    public void OnlyTheTopGemIsDraggedOneDroppedOffTheMouthGoesAndTheTwentyFirstIsRefused()
    {
        using (var play = OpenLipstick())
        {
            play.Do("click " + Popup + "Canvas/BtnGem");
            play.Do("wait 2");
            Transform gems = play[Popup + "MouthContainer/Diamods"].transform;
            play.Do("click " + Popup + "Canvas/SecondBar/Content/GemIcons/Gem_1");
            play.Do("click " + Popup + "Canvas/SecondBar/Content/GemIcons/Gem_2");
            // diamod_2 is dropped on the sticker and stays, while diamod_1 is dropped on the close
            // button and goes, which leaves one child.
            play.Do("drag " + Popup + "MouthContainer/Diamods/diamod_2 " + Popup + "MouthContainer/Sticker");
            play.Do("drag " + Popup + "MouthContainer/Diamods/diamod_1 " + Popup + "Canvas/BtnClose");
            play.Do("wait 1");
            Assert.Equal(1, gems.childCount);
            Assert.Equal("diamod_2", gems.GetChild(0).name);
            // With one gem already placed, twenty more clicks still leave twenty children, so the
            // click that would make 21 is refused.
            for (int i = 0; i < 20; i++)
                play.Do("click " + Popup + "Canvas/SecondBar/Content/GemIcons/Gem_2");
            Assert.Equal(20, gems.childCount);
            play.Do("click " + Popup + "Canvas/BtnClose");
            // After closing, Bella's mouth holds the same twenty gems.
            Assert.Equal(20, play["GameView/Bella/Mouth/Diamods"].transform.childCount);
        }
    }
}
