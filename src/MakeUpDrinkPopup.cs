/*
 * Builds a three-layer drink: clicking a drink item in the LoopView pours that colour into the
 * next of three layer images. After the third layer a straw animation runs, the finished sprites
 * go to the canteen view, and the popup closes. WaterIndex counts the poured layers and picks both
 * the layer image and its sprite. During a pour, dragging and the item buttons are switched off,
 * and they come back when the drop animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MakeUpDrinkPopup : BasePopUp
{
    public LoopView loopView;
    public Image[] WaterSprite;
    public Transform DropWaterAnimNode;
    public Color32[] WaterColor;
    public Sprite[] WaterColorSprite;
    public Transform Cup;
    public string[] Sounds;
    public GameObject Tips;
    public Image Bg;
    public Image[] DrinkBg;


    /// <summary>
    /// Local start position of the falling-water node, restored before each pour.
    /// </summary>
    Vector3 DropWaterStartPos ;
    int WaterIndex = 0;
    int SelectTime;
    Transform CurrentClick;
    float PastTime;

    protected override IEnumerator Start()
    {
        DropWaterStartPos = DropWaterAnimNode.localPosition;
        // On close, the drink menu item is handed back to the canteen UI.
        onCloseAnimCompleteEvent.AddListener(() => {
            SchoolCanteenPageManager.Instance.schoolCanteenUIContoller.BackDragItem("DrinkMenu");
        });
        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
        Bg.sprite = loadedSprite["Level4/bg_5_1.jpg"];
        for(int i =0;i < DrinkBg.Length; i++)
        {
            // Sprite keys start at 1, e.g. DrinkBg[0] gets "Level4/external_1.png".
            DrinkBg[i].sprite = loadedSprite["Level4/external_" + (i+1) + ".png"];
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnClickWaterOpen(Transform obj)
    {
        Tips.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        SelectTime++;
        // A random sound from the first three entries of Sounds plays on every second click.
        if(SelectTime % 2 == 0)
        {
            AudioManager.Instance.PlaySoundEffect(Sounds[Random.Range(0, 3)]);
        }
        // The object name must have a number after its first '_'; "Item_3" gives colour index 2.
        int index = int.Parse(obj.gameObject.name.Split('_')[1]) -1;
        // Once three layers are done, clicks are ignored.
        if(WaterIndex > 2)
        {
            return;
        }

        // If the item is not in the selection slot, the LoopView scrolls it there and this click
        // pours nothing.
        if (loopView.OnClickPositionCheck(obj))
        {
            CurrentClick = obj;
            loopView.EnableItem(false);
            StartCoroutine(PlayWaterAnim(index));
        }
    }

    IEnumerator PlayWaterAnim(int index)
    {
        DropWaterAnimNode.GetComponent<Image>().color = WaterColor[index];
        // Sprites are grouped six per layer, so layer 1 with colour 2 uses entry 8.
        WaterSprite[WaterIndex].sprite = WaterColorSprite[index + WaterIndex * 6];
        loopView.CanDrag = false;
        CurrentClick.GetComponentInChildren<ToolIconButton>().enabled = false;
        PastTime = 0;
        DropWaterAnimNode.localPosition = DropWaterStartPos;
        DropWaterAnimNode.localScale = new Vector3(0.8f, 0, 1);
        DropWaterAnimNode.gameObject.SetActive(true);

        DropWaterAnimNode.DOScaleY(1, 1);
        AudioManager.Instance.PlaySoundEffect("lv4/drink_use");
        yield return new WaitForSeconds(0.7f);
        while (true)
        {
            // Fill rises by 0.1 every 0.1 s, about one second to full, after a 0.7 s wait for the
            // stream to grow.
            PastTime += 0.1f;
            if(WaterSprite[WaterIndex].fillAmount >= 1)
            {
                break;
            }
            WaterSprite[WaterIndex].fillAmount = PastTime;
            yield return new WaitForSeconds(0.1f);
        }
        DropWaterAnimNode.DOScaleY(0, 0.1f);
        DropWaterAnimNode.DOLocalMoveY(-120, 0.1f).OnComplete(() =>
        {
            DropWaterAnimNode.gameObject.SetActive(false);
            // Checked before the increment, so Complete runs after the third layer; WaterIndex
            // then becomes 3 and further clicks are ignored.
            if (WaterIndex == 2)
            {
                //Drink Cup animation
                Complete();
            }
            WaterIndex++;
            loopView.CanDrag = true;
            loopView.EnableItem(true);
        });
        
    }

    void Complete()
    {
        Cup.Find("Straw").gameObject.SetActive(true);
        Cup.Find("Straw").DOLocalMove(new Vector3(30, 149, 0), 0.6f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            AudioManager.Instance.PlaySoundEffect("lv4/drink_pick");
            Cup.Find("Straw").DOLocalMove(new Vector3(32, 40, 0), 0.7f).SetEase(Ease.InOutBack).OnComplete(()=>
            {

                SchoolCanteenPageManager.Instance.quanpingParticle.Play();
                // Sends the three layer sprites so the canteen shows the finished drink.
                SchoolCanteenPageManager.Instance.schoolCanteenViewController.ShowDrink(WaterSprite[0].sprite, WaterSprite[1].sprite, WaterSprite[2].sprite);
                Close();
            });
        });
    }

    // For school_canteen
    public override void Close()
    {
        base.Close();
    }
}
