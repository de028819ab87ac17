/*
 * Plays the Level4 canteen scene through its five tasks with compact command scripts, then checks
 * the trace, page flags, PlayerPrefs and scene objects. Start builds a Play at map level 4, loads
 * the scene for 20 seconds and replays the first n entries of Steps in order, so each test begins
 * just after the tasks it does not cover. Do expands the shorthand markers and runs the commands
 * one at a time. Count compares how often a sound appears in the trace before and after an action.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level4Tests
{
    const string Bar = "Canvas/Left/FirstBar/", Card = "MakeTableCardPopup(Clone)/Content/Paint/Container/";
    const string Drinks = "MakeDrinkPopup(Clone)/Carousel/Content/";

    // ~ first bar, ^ tablecloth bar, % card painting, @ drink carousel.
    static readonly string[] Steps =
    {
        "drag ~RagTool View/Garbage/Rubbish1;wait 1;drag ~RagTool View/Garbage/Rubbish2;wait 1;drag ~RagTool View/Garbage/Rubbish3;wait 3",
        "click ~TableClothMenu;wait 3;click ^0;click ^1;click ^2;click ^3;click ^4;click ^5;click ^6;wait 1;click ^Done;wait 3",
        "drag ~TableCardMenu View/Table/Drop;wait 3;click MakeTableCardPopup(Clone)/Content/SelectCard/1;wait 1;drag %Lipstick %Tabs/Color;click MakeTableCardPopup(Clone)/Close;wait 3",
        "drag ~FoodMenu View/Table/Drop;wait 3",
        "drag ~DrinkMenu View/Table/Drop;wait 5;click @Drink_2;wait 3;click @Drink_3;wait 2;click @Drink_3;wait 3;drag @Drink_4 @Drink_3;wait 1;click @Drink_4;wait 5",
    };

    /// <summary>
    /// Splits on ';' and replaces each marker with its path prefix before running the command, so
    /// "click ^3" clicks TableClothBar/3 in the second bar; no prefix contains a marker replaced
    /// after it.
    /// </summary>
    static void Do(Play play, string lines)
    {
        foreach (string line in lines.Split(';'))
        {
            play.Do(line.Replace("~", Bar).Replace("^", "Canvas/Left/SecondBar/ScrollBar/Viewport/Content/TableClothBar/")
                .Replace("%", Card).Replace("@", Drinks));
        }
    }

    /// <summary>
    /// Runs the script for task number step, from 1 to 5, while Steps is indexed from 0.
    /// </summary>
    static void Step(Play play, int step)
    {
        Do(play, Steps[step - 1]);
        // Task 4 also drags the nine sandwich pieces: piece i goes from plate slot i % 3 to
        // FoodBox, with no wait after most, 1.5 seconds after every third and 3 after the last; i
        // = 5 drags Slot2/5 and waits 1.5, and i = 8 drags Slot2/8 and waits 3.
        for (int i = 0; step == 4 && i < 9; i++)
        {
            Do(play, "drag MakeSandwichPopup(Clone)/Content/PlateNode/Slot" + i % 3 + "/" + i + " View/FoodBox;wait " + (i == 8 ? 3 : i % 3 == 2 ? 1.5 : 0));
        }
    }

    /// <summary>
    /// Returns the Play undisposed, so callers own it and dispose it through using.
    /// </summary>
    static Play Start(int steps)
    {
        var play = new Play(4);
        play.Load("Level4", 20);
        for (int s = 1; s <= steps; s++)
        {
            Step(play, s);
        }
        return play;
    }

    /// <summary>
    /// Splitting on the text gives one more part than there are occurrences: a trace with two
    /// "UI/shiny" entries splits into three parts, so the count is 2.
    /// </summary>
    static int Count(Play play, string text) => play.Trace.Split(text).Length - 1;

    [Fact]
    public void TheCanteenPlaysThroughToTheMapUnlockAndThePresent()
    {
        using (var play = Start(1))
        {
            Assert.Contains("music   lv4/lv4story", play.Trace);
            // The tip button points at the next task's tool, here the tablecloth menu once task 1
            // is done.
            Do(play, "click Canvas/Right/BtnTip");
            Assert.True(play[Bar + "TableClothMenu/UIHandTips"].activeSelf);
            Do(play, "click Canvas/Right/BtnProgress;wait 1");
            Assert.True(play["CateenChecklistPopup(Clone)/Steps/Step1/Done"].activeSelf);
            Do(play, "click CateenChecklistPopup(Clone)/Close;wait 1");
            int shiny = Count(play, "UI/shiny");
            Step(play, 2);
            // The first cloth, then each of the seven picked.
            Assert.Equal(shiny + 8, Count(play, "UI/shiny"));
            Step(play, 3);
            Step(play, 4);
            Do(play, "click Canvas/Right/BtnTip");
            Assert.True(play[Bar + "DrinkMenu/UIHandTips"].activeSelf);
            Step(play, 5);
            // After all five tasks the card and food menus are back at scale one, the table card
            // from task 3 shows CardPlace1, and the first food and the drink's Layer1 sprite are
            // on the table.
            Assert.Equal(Vector3.one, play[Bar + "TableCardMenu"].transform.localScale);
            Assert.Equal(Vector3.one, play[Bar + "FoodMenu"].transform.localScale);
            Assert.Equal("CardPlace1", play["Canvas/TableCard/Canvas/Mask"].GetComponent<Image>().sprite.name);
            Assert.True(play["View/Table/Food/Plant1/Food1"].activeSelf);
            Assert.Equal("Layer1", play["View/Table/Drink/Water3"].GetComponent<SpriteRenderer>().sprite.name);
            // 70 seconds covers the closing dialogue, after which map level 5 is saved in both
            // PlayerPrefs and sharedData and the present popup has been created.
            Do(play, "wait 70");
            Assert.Contains("music   lv4/dialogue16", play.Trace);
            Assert.Equal(5, PlayerPrefs.GetInt("mapLevel"));
            Assert.Equal(5, BasePageManager.sharedData["UnlockedMap"]);
            Assert.Contains("prefab  PresentPopup", play.Trace);
            Assert.Equal(0, Engine.errors);
        }
    }

    [Fact]
    public void TheBinSlidesBackWithFewerThanThreePiecesAndTheThirdCleansUp()
    {
        using (var play = Start(0))
        {
            // Two of the three pieces leave two children in the bin Rubbish4 at local x 6, and the
            // tablecloth menu does nothing yet; the third piece sets STEP_1.
            Do(play, "drag ~RagTool View/Garbage/Rubbish1;wait 1;drag ~RagTool View/Garbage/Rubbish2;wait 1");
            Transform bin = play["View/Garbage/Rubbish4"].transform;
            Assert.Equal(2, bin.childCount);
            Assert.Equal(6, bin.localPosition.x);
            Do(play, "click ~TableClothMenu");
            Assert.False(play["View/Table/TableCloth"].activeSelf);
            Do(play, "drag ~RagTool View/Garbage/Rubbish3;wait 3");
            Assert.True(SchoolCanteenPageManager.Instance.STEP_1);
            Do(play, "click ~TableClothMenu;wait 3");
            Assert.True(play["View/Table/TableCloth"].activeSelf);
            // The first cloth's texture is destroyed once another cloth is picked, and Unity
            // treats a destroyed object as false.
            Texture2D cloth = play["View/Table/TableCloth"].GetComponent<SpriteRenderer>().sprite.texture;
            Do(play, "click ^0;wait 1");
            Assert.False(cloth);
        }
    }

    [Fact]
    public void AFoodCountsOnceAndOnlyTheOfferedPlateMoves()
    {
        using (var play = Start(3))
        {
            const string plate = "drag MakeSandwichPopup(Clone)/Content/PlateNode/";
            Do(play, "drag ~FoodMenu View/Table/Drop;wait 3");
            int shiny = Count(play, "UI/shiny");
            // Slot1's piece dropped before Slot0's gives no shiny sound, and Slot0's piece dropped
            // twice gives only one while making CompleteIcons[0] opaque; after that the Slot1
            // piece counts and marks CompleteIcons[1].
            Do(play, plate + "Slot1/1 View/FoodBox");
            Assert.Equal(shiny, Count(play, "UI/shiny"));
            Do(play, plate + "Slot0/0 View/FoodBox;" + plate + "Slot0/0 View/FoodBox");
            Assert.Equal(shiny + 1, Count(play, "UI/shiny"));
            Image[] done = play["MakeSandwichPopup(Clone)"].GetComponent<MakeUpSandwichPopup>().CompleteIcons;
            Assert.Equal(1, done[0].color.a);
            Do(play, plate + "Slot1/1 View/FoodBox");
            Assert.Equal(1, done[1].color.a);
        }
    }

    [Fact]
    public void ThePaintGoesOnTheTableAndADeletedStickerDoesNot()
    {
        using (var play = Start(2))
        {
            Do(play, "drag ~TableCardMenu View/Table/Drop;wait 3;click MakeTableCardPopup(Clone)/Content/SelectCard/0;wait 1.5");
            Do(play, "click %Tabs/Sticker;wait 1.5;click %Tools/Viewport/Content/StickerBar/Sticker_1;wait 0.5");
            // Choosing another sticker destroys the previous sticker's texture.
            Texture2D sticker = play[Card + "Canvas/Mask/Stick"].GetComponent<Image>().sprite.texture;
            Do(play, "click %Tools/Viewport/Content/StickerBar/Sticker_0;wait 0.5");
            Assert.False(sticker);
            // After Delete on the pen bar and closing, the table card's Lipstick material draws
            // the same render texture painted in the popup, and the table card's sticker image is
            // fully transparent.
            Do(play, "click %Tabs/Pen;wait 1.5;click %Tools/Viewport/Content/PenBar/Delete");
            Texture2D canvas = play[Card + "Lipstick"].GetComponent<RenderTexturePainter>().renderTexture;
            Do(play, "click MakeTableCardPopup(Clone)/Close;wait 1");
            Assert.Same(canvas, play["Canvas/TableCard/Lipstick"].GetComponent<RenderTexturePainter>().canvasMat.mainTexture);
            Assert.Equal(0, play["Canvas/TableCard/Canvas/Mask/Stick"].GetComponent<Image>().color.a);
        }
    }

    [Fact]
    public void AnOffCentreDrinkMovesToTheCentreAndOnlyTheCentredOnePours()
    {
        using (var play = Start(4))
        {
            // One click on the off-centre Drink_3 pours nothing and leaves it at local x 120; a
            // second click pours, turning the cup's Water1 into Layer2, and dragging Drink_3 onto
            // Drink_2 leaves Drink_4 at x 120.
            Do(play, "drag ~DrinkMenu View/Table/Drop;wait 5;click @Drink_3;wait 2");
            Assert.DoesNotContain("lv4/drink_use", play.Trace);
            Assert.Equal(120, play[Drinks + "Drink_3"].transform.localPosition.x, 0);
            Do(play, "click @Drink_3;wait 3");
            Assert.Equal("Layer2", play["MakeDrinkPopup(Clone)/Cup/Water1"].GetComponent<Image>().sprite.name);
            Do(play, "drag @Drink_3 @Drink_2;wait 1");
            Assert.Equal(120, play[Drinks + "Drink_4"].transform.localPosition.x, 0);
        }
    }

    [Fact]
    public void SkippingTheStoryEndsItAndStillUnlocksTheMap()
    {
        using (var play = Start(5))
        {
            // A skip 9.2 seconds into the closing story stops dialogue6 and hides TalkUI; the
            // later dialogue9 never plays, yet map level 5 is saved and the present popup is made
            // exactly once.
            Do(play, "wait 9.2;click Canvas/SkipBtn;wait 2.5");
            Assert.Contains("stop    lv4/dialogue6", play.Trace);
            Assert.False(play["Canvas/TalkUI"].activeSelf);
            Do(play, "wait 70");
            Assert.DoesNotContain("lv4/dialogue9", play.Trace);
            Assert.Equal(5, PlayerPrefs.GetInt("mapLevel"));
            Assert.Equal(1, Count(play, "prefab  PresentPopup"));
        }
    }
}
