/*
 * Drives the canteen level. It preloads the view, sets up the UI when preloading completes, and
 * plays the scene lock and storyboard before the UI starts. Once all five step flags are set, it
 * plays a timed cutscene of dialogue and sounds that ends in the level-complete reward. Instance
 * gives the popups access to this manager's particles and its view and UI controllers. The
 * cutscene swaps the end-story material's texture, and OnDisable puts the old one back.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SchoolCanteenPageManager : GamePageManager
{
	public static SchoolCanteenPageManager Instance;

	public SchoolCanteenUIController schoolCanteenUIContoller;
	public SchoolCanteenViewController schoolCanteenViewController;
	public TalkUIController TalkUI;
	public Transform Bg;
	public Spine.Unity.SkeletonAnimation EndStory;
	public AudioClip StoryBgm;
	public Sprite BellaIcon;
	public Sprite BellaName;
	public Sprite SpencerIcon;
	public Sprite SpencerName;
	public Sprite ZacIcon;
	public Sprite ZacName;
	public GameObject SkipBtn;

	public Material EndStoryMat;
	Texture CachEndTxt;

	void Awake()
	{
		// Set in Awake so popups opened later can reach the manager through Instance.
		Instance = this;
		schoolCanteenViewController.StartPreLoad();
	}

	protected override void Init()
	{
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();
		schoolCanteenUIContoller.InitResources();

	}

	protected override void OnLoadingRemoved()
	{
		// The second argument is true when ads were not removed by purchase.
		ModuleManager.Instance.EnterModule("comb1.0_core_dinner_date", !PluginManager.Instance.IsAdRemovedByIAP);
		AudioManager.Instance.PlayBgMusic(schoolCanteenViewController.bgm, true, 0.9f);
		// Order is scene lock, then storyboard, and only when the storyboard closes does the UI
		// start at stage 0.
		ShowSceneLock("Level4", delegate()
		{
			StoryBoardPopup.ShowStoyBoard("Level4/lv43.png", "storyboard/storyBoard_4_1.png", "lv4/lv4story", 8.5f,
				"storyboard/storyBoard_4_2.png", 5.0f).onCloseEvent.AddListener(delegate ()
			{
				schoolCanteenUIContoller.StartCoroutine(schoolCanteenUIContoller.ShowUI(0));
			});
		});

	}


	public void PlayParticuler(float delayTime, ParticleSystem particle, Vector3 pos)
	{
		// Runs on this manager, so OnClickSkipStory's StopAllCoroutines also cancels a pending
		// delayed particle.
		StartCoroutine(DelayPlayParticle(delayTime, particle, pos));
	}

	IEnumerator DelayPlayParticle(float delayTime, ParticleSystem particle, Vector3 pos)
	{
		yield return new WaitForSeconds(delayTime);
		// The position is local to the particle's parent.
		particle.transform.localPosition = pos;
		particle.Play();
	}

	private void OnDisable()
	{
		// CachEndTxt is set only once ShowStory has run, so before that nothing is restored.
		if (CachEndTxt && EndStoryMat)
		{
			EndStoryMat.mainTexture = CachEndTxt;
		}
	}

	IEnumerator ShowStory()
	{
		// Keeps the material's texture so OnDisable can restore it after the swap.
		CachEndTxt = EndStoryMat.mainTexture;
		EndStoryMat.mainTexture = loadedTexture2D["Level4/startpage.png"];
		// The waits in this sequence add up to 64.5 seconds before ShowLevelComplete starts.
		yield return new WaitForSeconds(2f);
		schoolCanteenUIContoller.HideUI();
		yield return new WaitForSeconds(1f);
		schoolCanteenViewController.HideView();
		Bg.localPosition = new Vector3(8, 0, 0);
		Bg.gameObject.SetActive(true);
		EndStory.gameObject.SetActive(true);
		EndStory.AnimationName = "lv4 fight";
		Bg.DOLocalMoveX(0, 0.2f);
		EndStory.transform.DOLocalMoveX(-0.2f, 0.2f);
		yield return new WaitForSeconds(1.5f);
		TalkUI.gameObject.SetActive(true);
		TalkUI.ShowRight("dialog/animation_5.png", "lv4/dialogue3", ZacIcon, ZacName);
		yield return new WaitForSeconds(2f);
		// Skip becomes available 6.5 seconds in, as the second dialogue line starts.
		SkipBtn.SetActive(true);
		TalkUI.ShowLeft("dialog/animation_6.png", "lv4/dialogue4", BellaIcon, BellaName);
		yield return new WaitForSeconds(2f);
		AudioManager.Instance.PlayBgMusic(StoryBgm, true, 0.9f);
		TalkUI.ShowLeft("dialog/animation_7.png", "lv4/dialogue5", SpencerIcon, SpencerName);
		yield return new WaitForSeconds(0.5f);
		AudioManager.Instance.PlaySoundEffect("lv4/bellafear");
		yield return new WaitForSeconds(2f);
		TalkUI.ShowRight("dialog/animation_8.png", "lv4/dialogue6", ZacIcon, ZacName);
		yield return new WaitForSeconds(2f);
		TalkUI.ShowRight("dialog/animation_9.png", "lv4/dialogue7", BellaIcon, BellaName);
		yield return new WaitForSeconds(4.5f);
		TalkUI.ShowLeft("dialog/animation_10.png", "lv4/dialogue8", SpencerIcon, SpencerName);
		yield return new WaitForSeconds(2f);
		TalkUI.ShowRight("dialog/animation_11.png", "lv4/dialogue9", ZacIcon, ZacName);
		yield return new WaitForSeconds(7.5f);
		TalkUI.gameObject.SetActive(false);
		AudioManager.Instance.PlaySoundEffect("lv4/werewolf_growl");
		yield return new WaitForSeconds(1.5f);
		AudioManager.Instance.PlaySoundEffect("lv4/vampire_attack");
		yield return new WaitForSeconds(0.5f);
		AudioManager.Instance.PlaySoundEffect("lv4/Ice_Cracking");
		yield return new WaitForSeconds(1f);
		AudioManager.Instance.PlaySoundEffect("lv4/werewolf_growl");
		yield return new WaitForSeconds(1.5f);
		TalkUI.gameObject.SetActive(true);
		TalkUI.ShowRight("dialog/animation_12.png", "lv4/dialogue11", ZacIcon, ZacName);
		yield return new WaitForSeconds(4f);
		AudioManager.Instance.PlaySoundEffect("lv4/crying5");
		yield return new WaitForSeconds(2);
		TalkUI.ShowLeft("dialog/animation_13.png", "lv4/dialogue13", SpencerIcon, SpencerName);
		AudioManager.Instance.PlaySoundEffect("lv4/vampire_attack");
		yield return new WaitForSeconds(8f);
		TalkUI.ShowRight("dialog/animation_14.png", "lv4/dialogue14", ZacIcon, ZacName);
		yield return new WaitForSeconds(7f);
		AudioManager.Instance.PlaySoundEffect("lv4/Whistling");
		yield return new WaitForSeconds(1f);
		TalkUI.ShowLeft("dialog/animation_15.png", "lv4/dialogue16", SpencerIcon, SpencerName);
		yield return new WaitForSeconds(5f);
		yield return new WaitForSeconds(1f);
		AudioManager.Instance.PlaySoundEffect("lv4/vampire_attack");
		yield return new WaitForSeconds(3f);
		SkipBtn.SetActive(false);
		TalkUI.gameObject.SetActive(false);
		yield return new WaitForSeconds(2f);
		// Delay 0, since the cutscene has already finished its own pauses.
		StartCoroutine(ShowLevelComplete(0));
	}

	public void OnClickSkipStory()
	{
		SkipBtn.SetActive(false);
		// Clears the cutscene animation, then StopAllCoroutines ends ShowStory and anything else
		// this manager is running before the reward starts.
		EndStory.AnimationName = null;
		StopAllCoroutines();
		TalkUI.StopSound();
		TalkUI.gameObject.SetActive(false);
		StartCoroutine(ShowLevelComplete(0));
	}

	public bool CheckLevelComplete(bool showChangeAnim = true)
	{
		if (showChangeAnim)
			schoolCanteenUIContoller.ShowProgressChangeAnim();

		// The five STEP flags come from the base class; the cutscene starts only when all of them
		// are set.
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
		{
			StartCoroutine(ShowStory());
			return true;
		}
		return false;
	}

	IEnumerator ShowLevelComplete(float delayTime = 5f)
	{
		yield return new WaitForSeconds(delayTime);
		// Raises the unlocked map level to 5 only when it is lower, so a higher saved level is
		// kept.
		if (UnlockManager.instance.GetUnlockMapLevel() < 5)
		{
			sharedData["UnlockedMap"] = 5;
			UnlockManager.instance.SetMapLevel(5);
		}
		UnlockManager.instance.SaveLvCompleteCount();
		AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
		levelfinishParticle.Play();
		// Blocks input during the 2-second pause, and the block is removed before the present
		// popup opens.
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(2f);

		BlockLayer.Remove();
		BasePopUp.Show<PresentPopupController>("PresentPopup");
	}

	protected override void OnUnlockLevels()
	{
		base.OnUnlockLevels();
		schoolCanteenUIContoller.UnlockLevels();
	}
}
