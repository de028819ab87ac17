/*
 * Runs the level-select map. Level markers under roadLvs are shown or hidden by the unlocked
 * count, popped in one by one, and a sign walks node by node to the tapped level before that
 * level's scene loads. Awake sets which markers can be tapped and places the sign; Init then
 * assigns cached sprites and marks the current and newly unlocked levels; ShowAnim reveals them.
 * OnClick picks the target and builds an ordered node path, Move uses up that path one tween at a
 * time, and LoadNextLv saves the level and starts loading.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapPageViewController : MonoBehaviour
{
    public Transform container;
    public SpriteRenderer bg;
    public SpriteRenderer bsg;
    public SpriteRenderer school;
    public SpriteRenderer stadium;
    public SpriteRenderer teaching;
    public SpriteRenderer shop;
    public Transform roadLvs;
    public Sprite mapStatusGray;
    public Sprite mapStatusUnlocked;
    public Sprite mapStatusCurrent;
    public Sprite mapStatusClick;
    public Transform sign;

    /// <summary>
    /// Set by Init when sharedData carries an UnlockedMap entry; ShowAnim then turns that marker
    /// from gray to unlocked with a particle burst.
    /// </summary>
    private bool m_HaveUnlockMap;
    /// <summary>
    /// 1-based number of the newly unlocked level; its marker is child m_CurrentUnlockMap - 1.
    /// </summary>
    private int m_CurrentUnlockMap;

    /// <summary>
    /// 1-based level the sign stands on; Move updates it only when the sign reaches the target.
    /// </summary>
    private int m_CurrentLv;
    /// <summary>
    /// 1-based level parsed from the tapped marker's name.
    /// </summary>
    private int m_NextLv;
    /// <summary>
    /// Nodes the sign still has to visit, in travel order; Move takes them from the front.
    /// </summary>
    private List<Transform> m_PathNodes = new List<Transform>();

    void Awake()
    {
        //默认隐藏所有
        for (int i = 0; i < roadLvs.childCount; i++)
        {
            Transform t = roadLvs.GetChild(i);
            // Scale zero hides every marker until ShowAnim tweens it to 0.5.
            t.localScale = Vector3.zero;
        }

        //显示已经解锁的
        int numUnlocked = UnlockManager.instance.GetUnlockMapLevel();
        // Children in sibling order are levels 1, 2, 3 and so on, so the first numUnlocked
        // children get the unlocked sprite and a live collider and can be tapped.
        for (int i = 0; i < numUnlocked; i++)
        {
            Transform t = roadLvs.GetChild(i);
            t.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            t.GetComponent<Collider2D>().enabled = true;
        }

        //标志
        sign.localScale = Vector3.zero;
        m_CurrentLv = UnlockManager.currentLv;
        // currentLv is 1-based, so level 3 is child 2; the 0.5 lift keeps the sign above the
        // marker, the same offset Move uses.
        sign.position = roadLvs.GetChild(m_CurrentLv - 1).position + new Vector3(0, 0.5f, 0);
    }

    public void Init()
    {
        // Sprites are read by path from BasePageManager's loaded cache rather than loaded here.
        bg.sprite = BasePageManager.loadedSprite["MapPage/bg.jpg"];
        bsg.sprite = BasePageManager.loadedSprite["MapPage/bsg.png"];
        school.sprite = BasePageManager.loadedSprite["MapPage/school.png"];
        stadium.sprite = BasePageManager.loadedSprite["MapPage/stadium.png"];
        teaching.sprite = BasePageManager.loadedSprite["MapPage/Teaching.png"];
        shop.sprite = BasePageManager.loadedSprite["MapPage/shop.png"];

        //把当前关卡设置为当前状态
        Transform t = roadLvs.GetChild(UnlockManager.currentLv - 1);
        t.GetComponent<SpriteRenderer>().sprite = mapStatusCurrent;

        //把新解锁的关卡设置为灰色
        if (BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            m_CurrentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            // The entry is removed once read, so a later Init does not replay the unlock unless
            // the entry is set again.
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;

            Transform n = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            // Gray and untappable until ShowAnim reveals it, overriding the unlocked state Awake
            // gave it.
            n.GetComponent<SpriteRenderer>().sprite = mapStatusGray;
            n.GetComponent<Collider2D>().enabled = false;
        }
    }

    public IEnumerator ShowAnim()
    {
        for (int i = 0; i < roadLvs.childCount; i++)
        {
            Transform t = roadLvs.GetChild(i);
            // Each marker pops to 0.5 over 0.5s, started 0.1s apart; the loop waits only for the
            // stagger, so with 6 markers the last starts at 0.5s.
            t.DOScale(0.5f, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);

        }

        if (m_HaveUnlockMap == true)
        {
            Transform n = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            n.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            n.GetComponent<Collider2D>().enabled = true;

            // Child 0 of a marker is the effect anchor, here and in OnClick.
            MapPageManager.Instance.togetherParticle.transform.position = n.GetChild(0).position;
            MapPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }

        AudioManager.Instance.PlaySoundEffect("UI/show");
        sign.DOScale(0.5f, 0.4f).SetEase(Ease.OutBack);
    }

    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        // Shop and Cloud are matched on pressObject and return early; any other tap is treated as
        // a level marker through pointerOnObject.
        if (evt.pressObject.name.Equals("Shop"))
        {
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            BasePopUp.Show<IapPopUp>("IapPopUp", null);
            evt.pressObject.transform.DOShakeScale(1f, 0.2f);
            return;         
        }

        if (evt.pressObject.name.Equals("Cloud"))
        {
            evt.pressObject.GetComponent<MoveObjInScreen>().Tile();
            return;
        }

        BlockLayer.Show("BlockLayer2");

        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_itemplus");
        // Everything after the first character of the marker name is the level, e.g. a suffix of 4
        // gives level 4; any other name form makes int.Parse throw.
        m_NextLv = int.Parse(evt.pointerOnObject.name.Substring(1));
        MapPageManager.Instance.togetherParticle.transform.position = evt.pointerOnObject.transform.GetChild(0).position;
        MapPageManager.Instance.togetherParticle.Play();

        Sequence seq = DOTween.Sequence();
        Vector3 dstScale = new Vector3(0.5f, 0.5f, 1f);
        float offset = 0.13f;
        float time = 0.5f;
        // Squash and stretch with offset 0.13: scale goes to (0.63, 0.37), then (0.37, 0.63), each
        // over 0.125s, and settles at 0.5 after about 0.167s.
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(dstScale.x + offset, dstScale.y - offset, 1f), time / 4));
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(dstScale.x - offset, dstScale.y + offset, 1f), time / 4));
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(dstScale.x, dstScale.y, 1f), time / 3));
        seq.Play();

        // Tapping the level the sign already stands on loads it at once with no walk.
        if (m_NextLv == m_CurrentLv)
        {
            Transform n = roadLvs.GetChild(m_NextLv - 1);
            n.GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
        else
        {
            int min = Mathf.Min(m_CurrentLv, m_NextLv);
            int max = Mathf.Max(m_CurrentLv, m_NextLv);

            m_PathNodes.Clear();
            // Both ends are included: from level 2 to level 5, children 1 to 4 give levels 2, 3,
            // 4, 5, so the first step tweens the sign onto its own spot.
            for (int i = min - 1; i < max; i++)
            {
                Transform t = roadLvs.GetChild(i);
                m_PathNodes.Add(t);
            }

            if (m_NextLv < m_CurrentLv)
            {
                // Reversed so travel still starts at the current level, e.g. from 5 to 2 the sign
                // visits 5, 4, 3, 2.
                m_PathNodes.Reverse();
            }

            Transform m = roadLvs.GetChild(m_CurrentLv - 1);
            m.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            StartCoroutine(Move());
        }
    }

    private IEnumerator Move()
    {
        if (m_PathNodes.Count > 0)
        {
            Transform node = m_PathNodes[0];
            m_PathNodes.RemoveAt(0);

            // Stops any running sign tween, such as the ShowAnim pop-in, without completing it, so
            // two tweens never drive the sign at once.
            sign.DOKill(false);
            yield return sign.DOMove(node.position + new Vector3(0, 0.5f, 0), 0.5f).SetEase(Ease.Linear).WaitForCompletion();

            // Each step starts a new coroutine rather than looping; m_PathNodes is the only state
            // passed between steps.
            StartCoroutine(Move());
        }
        else
        {
            // An empty path means the sign has arrived; the current level is updated before
            // loading.
            m_CurrentLv = m_NextLv;
            Transform n = roadLvs.GetChild(m_NextLv - 1);
            n.GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
    }

    void LoadNextLv()
    {
        // Levels 2 to 6 map to their scene names; any other value, 1 included, loads Level1.
        string str = "Level1";
        if (m_NextLv == 2)
        {
            str = "Level2";
        }
        else if (m_NextLv == 3)
        {
            str = "Level3";
        }
        else if (m_NextLv == 4)
        {
            str = "Level4";
        }
        else if (m_NextLv == 5)
        {
            str = "Level5";
        }
        else if (m_NextLv == 6)
        {
            str = "Level6";
        }

        // Set before the scene loads, so the next Awake on the map places the sign on this level.
        UnlockManager.currentLv = m_NextLv;
        UnlockManager.instance.SaveCurrentlv();

        //进入游戏
        container.DOScale(1.3f, 3f);

        Loading.Create(str, 1f);
    }
}
