/*
 * Registers the prefabs that every level shares and builds them on request. Each popup is a canvas
 * with a cover, its controller component, and buttons wired to that controller's methods.
 * CheckList is public so a level can register its own checklist under its own name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup prefabs that every level shares, and the block layer.
/// </summary>
public static class Popups
{
    public static void Register()
    {
        // The block layer prefab is the parent of the object that Kit.Cover returns, not the cover
        // itself.
        Engine.RegisterPrefab("BlockLayer2", () => Kit.Cover(Kit.Canvas("BlockLayer2")).transform.parent.gameObject);
        Engine.RegisterPrefab("IapPopUp", IapPopUp);
        Engine.RegisterPrefab("StoryBoardPopup", StoryBoard);
        Engine.RegisterPrefab("PresentPopup", Present);
    }

    static GameObject IapPopUp()
    {
        RectTransform root = Kit.Canvas("IapPopUp");
        Kit.Cover(root);
        IapPopUp store = Kit.Add<IapPopUp>(root);
        Kit.Img("Bg", root, 0, 0, 900, 600);
        Kit.Btn("Buy", root, 0, -150, store.OnClickBuy);
        Kit.Btn("Close", root, 400, 250, store.Close);
        return root.gameObject;
    }

    static GameObject StoryBoard()
    {
        RectTransform root = Kit.Canvas("StoryBoardPopup");
        Kit.Cover(root);
        StoryBoardPopup popup = Kit.Add<StoryBoardPopup>(root);
        popup.bg = Kit.Img("Bg", root, 0, 0, 1280, 720);
        popup.board = Kit.Img("Board", root, 0, 0, 900, 500);
        return root.gameObject;
    }

    static GameObject Present()
    {
        RectTransform root = Kit.Canvas("PresentPopup");
        Kit.Cover(root);
        PresentPopupController present = Kit.Add<PresentPopupController>(root);
        Kit.Img("Gift", root, 0, 0, 400, 400);
        Kit.Btn("Close", root, 0, -250, present.Close);
        return root.gameObject;
    }

    /// <summary>A level's checklist: Step1 to Step5 each with its Done mark.</summary>
    public static GameObject CheckList(string name)
    {
        RectTransform root = Kit.Canvas(name);
        Kit.Cover(root);
        CheckListPopup popup = Kit.Add<CheckListPopup>(root);
        RectTransform steps = Kit.UI("Steps", root);
        // Steps 1 to 5 sit at y 140, 40, -60, -160 and -260, each with a hidden Done mark at x 300
        // beside it.
        for (int i = 1; i <= 5; i++)
        {
            Kit.Img("Done", Kit.Img("Step" + i, steps, 0, 240 - i * 100).transform, 300, 0, 50, 50).gameObject.SetActive(false);
        }
        Kit.Btn("Close", root, 400, 250, popup.Close);
        return root.gameObject;
    }
}
