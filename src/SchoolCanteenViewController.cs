/*
 * Runs the school canteen scene, where the player clears rubbish, picks a tablecloth, then gets
 * food and drinks on the table, and reports each finished step to the UI controller through
 * CompleteStep. PreLoadComplete swaps preloaded textures and sprites into the scene and keeps the
 * character material's old texture so OnDisable can put it back. The rubbish pile Rubbish4 slides
 * in when the rag tool is picked up and slides out again when its drag tween ends. Once three
 * children have been dropped into it, the drag end reports step 1. Tablecloth images are loaded
 * from streaming assets at runtime, and each new sprite replaces and destroys the last one.
 */
using DG.Tweening;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SchoolCanteenViewController : BaseView
{
    public SchoolCanteenUIController schoolCanteenUIContoller;
    [Header("背景音乐")]
    public AudioClip bgm;
    [Header("")]
    public string[] ChangeTableClothSound;
    /// <summary>
    /// Shared material whose texture is swapped while the scene is loaded; CachTxt keeps the
    /// texture it had before.
    /// </summary>
    public Material CharactorMat;
    private Texture CachTxt;
    /// <summary>
    /// Counts tablecloth clicks; LoadTableCloth reads it when a load finishes, so every second
    /// change plays an extra voice clip.
    /// </summary>
    private int ClickTableClothTime = 0;
    void Start()
    {
        // The rag tool's drag tween end is what checks whether the rubbish is done, so this hook
        // must exist before the player can drag.
        schoolCanteenUIContoller.firstBar.Find("RagTool").GetComponent<UGUIDrag>().OnTweenOverAction += (drag) =>
        {
            RagToolEnd();
        };
    }

    protected override void PreLoadComplete()
    {
        // Cached before the swap so OnDisable can restore the material, which would otherwise keep
        // the level texture after the scene ends.
        CachTxt = CharactorMat.mainTexture;
        CharactorMat.mainTexture = loadedTexture2D["Level4/standby.png"];
        transform.Find("bg").GetComponent<SpriteRenderer>().sprite = loadedSprite["Level4/bg2.jpg"];
        transform.Find("bg/bg2").GetComponent<SpriteRenderer>().sprite = loadedSprite["Level4/bg1.png"];
        transform.Find("Table").GetComponent<SpriteRenderer>().sprite = loadedSprite["Level4/table.png"];
        transform.Find("Garbage").gameObject.SetActive(true);
        base.PreLoadComplete();
    }

    public void HideView()
    {
        // Only direct children are deactivated; their own children keep their active flags.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (CachTxt && CharactorMat)
        {
            CharactorMat.mainTexture = CachTxt;
        }
    }

    void Update()
    {

    }

    public void RagToolBefore()
    {
        if (!SchoolCanteenPageManager.Instance.STEP_1)
            transform.Find("Garbage/Rubbish4").DOLocalMoveX(0, 0.2f);

    }
    public void RagToolEnd()
    {
        // Three children in the pile means all rubbish has been collected; with fewer, the pile
        // slides back out of view and the step stays open.
        if (transform.Find("Garbage/Rubbish4").childCount < 3)
        {
            transform.Find("Garbage/Rubbish4").DOLocalMoveX(6, 0.2f);
        }
        else
        {
            if (!SchoolCanteenPageManager.Instance.STEP_1)
                schoolCanteenUIContoller.CompleteStep(1);
        }
    }

    public void CleanRubbish(CollisionTriggerTool collision)
    {
        Transform gabageParent = transform.Find("Garbage/Rubbish4");
        Transform obj = collision.currentCollider.transform;
        // The slot comes from the last character of the collider's name, so "Rubbish2" gives 2 and
        // uses draggingTips[1]; names must end in a digit from 1 upward.
        var index = int.Parse(obj.name[obj.name.Length - 1].ToString());
        // A null tip marks a piece that was already dropped, so a second trigger on the same piece
        // does nothing.
        if (collision.draggingTips[index - 1] == null)
        {
            return;
        }
        collision.draggingTips[index - 1].gameObject.SetActive(false);
        collision.draggingTips[index - 1] = null;

        obj.SetParent(gabageParent);
        // The z offset uses the child count after reparenting, so the first piece gets z -1 and
        // the third gets -3, and each later piece sits nearer the camera.
        var endPos = new Vector3(0.15f, 0.15f, -gabageParent.childCount);
        collision.currentCollider.transform.DOLocalMove(endPos, 0.5f).OnComplete(() =>
        {
            // Checked after the move tween, so the pile slides away only once the third piece has
            // landed.
            if (gabageParent.childCount == 3)
            {
                CleanRubbishComplete();
            }
        });
    }

    public void CleanRubbishComplete()
    {
        transform.Find("Garbage/Rubbish4").DOLocalMoveX(6, 0.5f);
    }

    public void OnClickTableCloth(GameObject obj)
    {
        ClickTableClothTime++;
        transform.Find("Table/TableCloth").gameObject.SetActive(true);
        transform.Find("Table/Food/").gameObject.SetActive(true);

        // A null object is the finish case: it shows tablecloth 7 with a full-screen effect,
        // unless step 2 is already complete.
        if (obj == null)
        {
            if (!SchoolCanteenPageManager.Instance.STEP_2)
            {
                StartCoroutine(LoadTableCloth("Level4/TableCloth/tablecloth_7.png"));
                SchoolCanteenPageManager.Instance.PlayParticuler(0, SchoolCanteenPageManager.Instance.quanpingParticle, new Vector3(-0.7f, -1.6f, 0));
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }

            return;
        }
        // Button names are zero-based, so a button named "0" loads tablecloth_1.png.
        var index = int.Parse(obj.name) + 1;
        StartCoroutine(LoadTableCloth("Level4/TableCloth/tablecloth_" + index + ".png"));
    }
    IEnumerator LoadTableCloth(string name)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + name);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            if (transform.Find("Table/TableCloth").GetComponent<SpriteRenderer>().sprite != null)
            {
                // The previous sprite and its texture were built at runtime by this coroutine, so
                // they are destroyed before replacement to avoid piling them up.
                DestroyImmediate(transform.Find("Table/TableCloth").GetComponent<SpriteRenderer>().sprite.texture);
                DestroyImmediate(transform.Find("Table/TableCloth").GetComponent<SpriteRenderer>().sprite);
            }
            // Each read of www.texture makes a new texture, so it is read once.
            Texture2D texture = www.texture;
            Sprite map = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
            transform.Find("Table/TableCloth").GetComponent<SpriteRenderer>().sprite = map;
            www.Dispose();
            SchoolCanteenPageManager.Instance.PlayParticuler(0, SchoolCanteenPageManager.Instance.quanpingsmallParticle, new Vector3(-0.7f, -1.6f, 0));
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            // Random.Range with integers excludes the upper bound, so one of the first three
            // ChangeTableClothSound entries plays, and the array needs at least three.
            if (ClickTableClothTime % 2 == 0)
            {
                AudioManager.Instance.PlaySoundEffect(ChangeTableClothSound[Random.Range(0, 3)], 1f, 1f);
            }
        }
        else
        {
            // A failed load only logs; the current tablecloth and the effects stay as they were.
            Debug.Log("LoadResources error-----" + www.error);
        }
    }

    public void OnClickCompleteTableCloth()
    {
        schoolCanteenUIContoller.CompleteStep(2);
        transform.Find("Table/Food/").gameObject.SetActive(true);
    }

    public void ShowFood()
    {
        StartCoroutine(ShowFoodDelay());
    }
    IEnumerator ShowFoodDelay()
    {
        // The one-second wait lets the serving action play out before step 4 is reported and the
        // food appears.
        yield return new WaitForSeconds(1f);
        schoolCanteenUIContoller.CompleteStep(4);
        transform.Find("Table/Food/Plant1/Food1").gameObject.SetActive(true);
        transform.Find("Table/Food/Plant2/Food2").gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("lv4/good_job");
    }

    public void ShowDrink(Sprite color1, Sprite color2, Sprite color3)
    {
        schoolCanteenUIContoller.CompleteStep(5);
        // The sprites go in reverse order: color1 fills Water3 and color3 fills Water1.
        transform.Find("Table/Drink/Water3").GetComponent<SpriteRenderer>().sprite = color1;
        transform.Find("Table/Drink/Water2").GetComponent<SpriteRenderer>().sprite = color2;
        transform.Find("Table/Drink/Water1").GetComponent<SpriteRenderer>().sprite = color3;
        transform.Find("Table/Drink").gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("lv4/satisfying");
    }
}
