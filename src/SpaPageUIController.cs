using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The spa level's toolbar: the first bar of tools and the corner buttons.
/// </summary>
public class SpaPageUIController : LevelUIController
{
    public void Init()
    {
        firstBar.Find("Bg").GetComponent<Image>().sprite = BasePageManager.loadedSprite["Level5/ui_1.png"];
    }

    public void HideBtns()
    {
        btnStore.gameObject.SetActive(false);
        btnHome.gameObject.SetActive(false);
        btnMoregame.gameObject.SetActive(false);
        btnProgress.gameObject.SetActive(false);
    }
}
