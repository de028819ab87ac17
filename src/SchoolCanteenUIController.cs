/*
 * Drives a canteen level's on-screen tool bars and top buttons with DOTween slides, and moves the
 * level through five numbered steps. CompleteStep sets the matching STEP flag on
 * SchoolCanteenPageManager, returns the menu item that was dragged out, unlocks the next menu
 * after a delay, and then asks the manager to check for level completion. The table card, food and
 * drink handlers fly the dragged item to a fixed point and open a popup for it. RefreshTableCard
 * applies the finished card and completes step 3. The bar transitions show BlockLayer2 to block
 * input and remove it in the completion callback of their last tween. Awake must run before the
 * second bar is shown, because it resolves the scroll content.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SchoolCanteenUIController : MonoBehaviour {
	/// <summary>
	/// The four top buttons slide in at the end of ShowUI and are deactivated by HideUI.
	/// </summary>
	public RectTransform btnHome;
	public RectTransform btnStore;
	public RectTransform btnMoregame;
	public RectTransform btnProgress;
	public RectTransform firstBar;
	public RectTransform secondBar;
	public RectTransform tableCard;
	public RectTransform TableCloth;
	/// <summary>
	/// Content node of the second bar's scroll view, resolved in Awake, which holds at most one
	/// panel at a time.
	/// </summary>
	private RectTransform m_SecondContent;
	private Sequence m_HandTipQue;

	[HideInInspector]
	public Sprite RagDragIcon;

	private Sprite RagShowIcon;

	private bool IsTableCardComplete;
	public bool Step1;
	public bool Step2;
	public bool Step3;
	public bool Step4;

	void Awake () {
		// If this path is missing, Find returns null and GetComponent throws, so every later
		// second-bar call would fail.
		m_SecondContent = secondBar.Find ("ScrollBar/Viewport/Content").GetComponent<RectTransform> ();
	}

	public void InitResources () {
		// load background
		firstBar.transform.Find ("Bg").GetComponent<Image> ().sprite = BasePageManager.loadedSprite ["Level4/ui_1.png"];
	}

	/// <summary>
	/// Valid indices are 1 to 5, and any other value returns before the particle, the sound and
	/// CheckLevelComplete. For example, index 3 sets STEP_3, returns the TableCardMenu item to the
	/// bar and unlocks FoodMenu one second later.
	/// </summary>
	public void CompleteStep (int index) {
		switch (index) {
			case 1:
				CollisionTriggerTool tool = firstBar.Find ("RagTool").GetComponent<CollisionTriggerTool> ();
				// Detaches the view controller's RagToolBefore handler, so later uses of the rag
				// no longer call it.
				tool.onToolStart.RemoveListener (SchoolCanteenPageManager.Instance.
					schoolCanteenViewController.RagToolBefore);
				tool.draggingTip = null; // remove clean icon
				SchoolCanteenPageManager.Instance.STEP_1 = true;
				StartCoroutine (UnlockItem (firstBar.transform.Find ("TableClothMenu")));
				firstBar.transform.Find ("TableClothMenu").GetComponent<ToolIconButton> ().enabled = true;
				firstBar.transform.Find ("TableClothMenu").GetComponent<UITouchScale> ().enabled = true;
				break;
			case 2:
				SchoolCanteenPageManager.Instance.STEP_2 = true;

				// TableCardMenu gets the full unlock effect only when the unlock manager reports
				// its tool unlocked; otherwise its Select overlay is simply hidden.
				if (UnlockManager.instance.GetToolUnlockStatus (
						firstBar.transform.Find ("TableCardMenu").GetComponent<CollisionTriggerTool> ()))
					StartCoroutine (UnlockItem (firstBar.transform.Find ("TableCardMenu")));
				else
					firstBar.transform.Find ("TableCardMenu/Select").gameObject.SetActive (false);

				HideSecondBar ();
				break;
			case 3:
				SchoolCanteenPageManager.Instance.STEP_3 = true;
				BackDragItem ("TableCardMenu");
				StartCoroutine (UnlockItem (firstBar.transform.Find ("FoodMenu")));
				break;
			case 4:
				BackDragItem ("FoodMenu");
				SchoolCanteenPageManager.Instance.STEP_4 = true;
				StartCoroutine (UnlockItem (firstBar.transform.Find ("DrinkMenu")));
				break;
			case 5:
				BackDragItem ("DrinkMenu");
				SchoolCanteenPageManager.Instance.STEP_5 = true;
				HideUI ();
				break;
			default:
				return;
		}
		// Step 2 closes the second bar and gets no full-screen particle or magic sound.
		if (index != 2) {
			SchoolCanteenPageManager.Instance.quanpingParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/magic");
		}

		SchoolCanteenPageManager.Instance.CheckLevelComplete (true);
	}

	/// <summary>
	/// Checks the furthest flag first, so the hand tip points at the tool the child should use
	/// next.
	/// </summary>
	public void OnClickUnlockItem () {
		if (SchoolCanteenPageManager.Instance.STEP_4)
			StartCoroutine (ShowHandTips (firstBar.transform.Find ("DrinkMenu/UIHandTips").gameObject));
		else if (SchoolCanteenPageManager.Instance.STEP_3)
			StartCoroutine (ShowHandTips (firstBar.transform.Find ("FoodMenu/UIHandTips").gameObject));
		else if (SchoolCanteenPageManager.Instance.STEP_2)
			StartCoroutine (ShowHandTips (firstBar.transform.Find ("TableCardMenu/UIHandTips").gameObject));
		else if (SchoolCanteenPageManager.Instance.STEP_1)
			StartCoroutine (ShowHandTips (firstBar.transform.Find ("TableClothMenu/UIHandTips").gameObject));
		else
			StartCoroutine (ShowHandTips (firstBar.transform.Find ("RagTool/UIHandTips").gameObject));
	}

	public void HideTips (GameObject obj) {
		obj.SetActive (false);
	}

	/// <summary>
	/// Each call runs its own 3-second timer, so an earlier call can hide a tip that a later call
	/// has just shown.
	/// </summary>
	private IEnumerator ShowHandTips (GameObject obj) {
		obj.SetActive (true);
		yield return new WaitForSeconds (3.0f);
		obj.SetActive (false);
	}

	/// <summary>
	/// 解锁道具
	/// </summary>
	private IEnumerator UnlockItem (Transform item) {
		yield return new WaitForSeconds (1f);
		if (item.Find ("Select").gameObject.activeSelf) {
			AudioManager.Instance.PlaySoundEffect ("UI/KeyUnlock");
			Transform iconParticle = UnityEngine.Object.Instantiate (Resources.Load<Transform> ("IconParticle"));
			iconParticle.transform.SetParent (item);
			iconParticle.transform.localScale = Vector3.one;
			iconParticle.transform.localPosition = Vector3.zero;
			Destroy (iconParticle.gameObject, 3);
			yield return new WaitForSeconds (1f);
			if (item.GetComponent<UGUIDrag> () != null) {
				item.GetComponent<UGUIDrag> ().enabled = true;
			}
			item.Find ("Select").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Undoes a popup opening: the drag target was enlarged, moved and then deactivated by
	/// HideObjDelay. This returns it, reactivates it, resets its default position and re-enables
	/// dragging and the tool.
	/// </summary>
	public void BackDragItem (string itemName) {
		var tool = firstBar.Find (itemName).GetComponent<CollisionTriggerTool> ();
		tool.drager.BackPosition ();
		tool.drager.dragTarget.gameObject.SetActive (true);

		tool.drager.SetDefaultPosition ();
		tool.SetDragEnable (true);
		tool.enabled = true;
	}

	/// <summary>
	/// The Select overlay is the inverse of the drag state, so a disabled menu shows its lock.
	/// </summary>
	private void SetMenuState (string menuName, bool isEnable, bool isPlayShowFirstBar = true) {
		firstBar.transform.Find (menuName).GetComponent<UGUIDrag> ().enabled = isEnable;
		firstBar.transform.Find (menuName + "/Select").gameObject.SetActive (!isEnable);
	}

	public void OnClickTableCloth () {
		SchoolCanteenPageManager.Instance.schoolCanteenViewController.OnClickTableCloth (null);
		ShowSecondBar (TableCloth);
	}

	public void ShowFirstBar () {
		firstBar.gameObject.SetActive (true);
		// The second bar snaps left in 0.1 seconds while the first bar eases in to x 85 over one
		// second.
		secondBar.transform.DOLocalMoveX (-200, 0.1f);
		firstBar.transform.DOLocalMoveX (85, 1f).SetEase (Ease.OutBack);
	}

	/// <summary>
	/// Dragging is disabled before the tween so the item can't be grabbed mid-flight. The popup
	/// receives the drag target, which is hidden two seconds after the move ends.
	/// </summary>
	public void OnClickTableCard (CollisionTriggerTool tool) {
		tool.HideDraggingTip ();
		tool.SetDragEnable (false);

		tool.drager.dragTarget.transform.DOScale (Vector3.one * 1.5f, 0.3f);
		tool.drager.dragTarget.transform.DOLocalMove (new Vector3 (-41, -195, 0), 0.3f).OnComplete (() => {
			StartCoroutine (HideObjDelay (tool.drager.dragTarget.gameObject));
			BasePopUp.Show<MakeUpTableCardPopup> ("MakeTableCardPopup", tool.drager.dragTarget);
		});
	}

	public void DragPlaySound (string path) {
		AudioManager.Instance.PlayMusic (path);
	}

	/// <summary>
	/// Builds the displayed card from the popup's result. The card takes the shape sprite and the
	/// colour tint on its first child. The lipstick painter is resized to the card's native size
	/// and reuses the source painter's texture and mask.
	/// </summary>
	public void RefreshTableCard (Sprite shap, Sprite stick, RenderTexturePainter lipstickCanvas,
		Color32 col, int index) {
		tableCard.gameObject.SetActive (true);
		Image image = tableCard.Find ("Card").GetComponent<Image> ();
		image.sprite = shap;
		image.transform.GetChild (0).GetComponent<Image> ().color = col;

		image.SetNativeSize ();
		RenderTexturePainter paint = tableCard.Find ("Lipstick").GetComponent<RenderTexturePainter> ();
		if (!paint.isInited)
			paint.Init ();
		// The sizes are truncated to int; for example, a native size of 300.6 by 200 gives a 300
		// by 200 render texture.
		paint.RefreshRenderTexture ((int) image.rectTransform.sizeDelta.x, (int) image.rectTransform.sizeDelta.y);
		paint.canvasMat.mainTexture = lipstickCanvas.canvasMat.mainTexture;
		paint.canvasMat.SetFloat ("_BlendSrc", (float) UnityEngine.Rendering.BlendMode.One);
		paint.maskTexture = lipstickCanvas.maskTexture;

		Image maskImage = tableCard.Find ("Canvas/Mask").GetComponent<Image> ();
		// Starting at 1 leaves child 0 of the mask untouched; only the child whose name is the
		// index is then enabled. For example, index 2 shows child "2", and only index 4 is also
		// tinted with col.
		for (int i = 1; i < maskImage.transform.childCount; i++)
			maskImage.transform.GetChild (i).gameObject.SetActive (false);
		maskImage.transform.Find ("" + index).gameObject.SetActive (true);
		if (index == 4)
			maskImage.transform.Find ("" + index).GetComponent<Image> ().color = col;
		maskImage.sprite = shap;
		maskImage.SetNativeSize ();

		Image stickImage = tableCard.Find ("Canvas/Mask/Stick").GetComponent<Image> ();
		tableCard.Find ("Canvas").gameObject.SetActive (true);
		// With no stick sprite, the image stays in place but is fully transparent.
		if (stick) {
			stickImage.sprite = stick;
			stickImage.color = new Color (1, 1, 1, 1);
		} else
			stickImage.color = new Color (1, 1, 1, 0);
		stickImage.SetNativeSize ();

		IsTableCardComplete = true;
		// Step 3 returns the TableCardMenu item and unlocks FoodMenu.
		CompleteStep (3);
		AudioManager.Instance.PlayMusic ("lv4/iamtalent");
	}

	public void OnClickFoodMenu (CollisionTriggerTool tool) {
		tool.HideDraggingTip ();
		tool.SetDragEnable (false);

		tool.drager.dragTarget.transform.DOScale (Vector3.one * 1.5f, 0.3f);
		tool.drager.dragTarget.transform.DOLocalMove (new Vector3 (122, -181, 0), 0.3f).OnComplete (() => {
			StartCoroutine (HideObjDelay (tool.drager.dragTarget.gameObject));
			BasePopUp.Show<MakeUpSandwichPopup> ("MakeSandwichPopup", tool.drager.dragTarget);
		});
	}

	private IEnumerator HideObjDelay (GameObject obj) {
		yield return new WaitForSeconds (2f);
		obj.SetActive (false);
	}

	public void OnClickDrinkMenu (CollisionTriggerTool tool) {

		tool.HideDraggingTip ();
		tool.SetDragEnable (false);

		// The drink uses a 1.2 scale where the card and food use 1.5.
		tool.drager.dragTarget.transform.DOScale (Vector3.one * 1.2f, 0.3f);
		tool.drager.dragTarget.transform.DOLocalMove (new Vector3 (75, -94, 0), 0.3f).OnComplete (() => {
			StartCoroutine (HideObjDelay (tool.drager.dragTarget.gameObject));
			BasePopUp.Show<MakeUpDrinkPopup> ("MakeDrinkPopup", tool.drager.dragTarget);
		});
	}

	public void UnlockToolsAndDecoras () { }

	/// <summary>
	/// Passing true includes inactive children, so icons under hidden panels are unlocked too.
	/// </summary>
	private void UnlockToolIcons (Transform icons) {
		if (icons) {
			var subTools = icons.GetComponentsInChildren<ToolIconButton> (true);
			foreach (var t in subTools) {
				t.Unlock (false);
			}
		}
	}

	public void UnlockLevels () {
		// Only tools sold as the Full_Level shop type are unlocked; other tools under the first
		// bar are left as they are.
		var tools = firstBar.GetComponentsInChildren<BaseTool> (true);
		foreach (var t in tools) {
			if (t.iapShopType == IapPopUp.IapShopType.Full_Level) {
				t.Unlock ();
			}
		}
	}

	public void UIEnter () {
		// Resets the clip speed to 1 before playing, so it plays forward even if its speed was
		// changed.
		GetComponent<Animation> () ["ShowUIAnim"].speed = 1f;
		this.gameObject.GetComponent<Animation> ().Play ();
	}

	//左侧道具栏出现 
	public IEnumerator ShowUI (float delay = 0) {
		BlockLayer.Show ("BlockLayer2");
		firstBar.gameObject.SetActive (true);
		for (int i = 1; i < firstBar.childCount && i < 7; i++) {
			RectTransform r = firstBar.GetChild (i) as RectTransform;
			Vector2 pos = r.anchoredPosition;
			pos.x -= 200;
			r.anchoredPosition = pos;
		}
		yield return new WaitForSeconds (0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		// WaitForCompletion pauses the coroutine until the tween ends.
		yield return firstBar.DOAnchorPosX (85, 0.4f).SetEase (Ease.OutBack).WaitForCompletion ();
		yield return new WaitForSeconds (0.05f);
		for (int i = 1; i < firstBar.childCount && i < 7; i++) {
			RectTransform child = firstBar.GetChild (i) as RectTransform;
			// The target is taken from the already-shifted position, so the child lands back at
			// its original x.
			child.DOAnchorPosX (child.anchoredPosition.x + 200, 0.25f)
				.SetEase (Ease.OutBack);
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			yield return new WaitForSeconds (0.1f);
		}
		// Input is unblocked before the top buttons start their staggered entry.
		BlockLayer.Remove ();
		yield return new WaitForSeconds (0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		btnStore.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack);
		btnHome.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack).SetDelay (0.1f);
		btnMoregame.DOAnchorPosY (-170, 0.2f).SetEase (Ease.OutBack).SetDelay (0.2f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.2f);
		btnProgress.DOAnchorPosX (-88, 0.2f).SetEase (Ease.OutBack).SetDelay (0.5f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.5f);
	}

	//左侧道具栏隐藏 
	public void HideFirstBar () {
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		// Moves the bar off-screen to x -90 and deactivates it only after the tween completes.
		firstBar.DOAnchorPosX (-90, 0.4f).SetEase (Ease.InBack).OnComplete (() => {
			firstBar.gameObject.SetActive (false);
		});
	}

	public void HideUI () {
		HideFirstBar ();
		btnStore.gameObject.SetActive (false);
		btnHome.gameObject.SetActive (false);
		btnMoregame.gameObject.SetActive (false);
		btnProgress.gameObject.SetActive (false);
		tableCard.gameObject.SetActive (false);
	}

	//第二层出现 
	public void ShowSecondBar (RectTransform bar) {
		BlockLayer.Show ("BlockLayer2");
		// Keeps the content to one panel by moving any previous panel back out first.
		ClearSecondBarContent ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.4f);
		firstBar.DOAnchorPosX (-90, 0.4f).SetDelay (0.4f).SetEase (Ease.InBack).OnComplete (() => {
			firstBar.gameObject.SetActive (false);
		});

		secondBar.gameObject.SetActive (true);
		bar.gameObject.SetActive (true);
		bar.SetParent (m_SecondContent);
		bar.localScale = Vector3.one;
		bar.anchoredPosition = new Vector2 (0, bar.sizeDelta.y * 0.5f);
		m_SecondContent.sizeDelta = new Vector2 (m_SecondContent.sizeDelta.x, bar.sizeDelta.y );
		m_SecondContent.anchoredPosition = Vector2.zero;
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 1f);

		secondBar.DOAnchorPosX (85, 0.4f).SetDelay (1).SetEase (Ease.OutBack).OnComplete (() => {
			BlockLayer.Remove ();
		});
		bar.DOAnchorPosY (0, 0.75f).SetDelay (1.4f)
			.SetEase (Ease.InOutSine);
	}

	public void HideSecondBar () {
		BlockLayer.Show ("BlockLayer2");
		// Kills any second-bar tween without completing it, so a pending slide-in and its
		// OnComplete do not run.
		secondBar.DOKill (false);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.4f);
		// Reverse timeline: the second bar leaves at 0.4 seconds and the first bar returns at 0.9
		// seconds, which also unblocks input.
		secondBar.DOAnchorPosX (-120, 0.4f).SetDelay (0.4f).SetEase (Ease.InBack).OnComplete (() => {
			secondBar.gameObject.SetActive (false);
		});
		firstBar.gameObject.SetActive (true);
		firstBar.DOKill (false);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.9f);
		firstBar.DOAnchorPosX (85, 0.4f).SetDelay (0.9f).SetEase (Ease.OutBack).OnComplete (() => {
			BlockLayer.Remove ();
		});
	}

	/// <summary>
	/// Only child 0 is parked under this object at 2000, 2000 and deactivated.
	/// </summary>
	private void ClearSecondBarContent () {
		if (m_SecondContent.childCount > 0) {
			RectTransform bar = m_SecondContent.GetChild (0) as RectTransform;
			bar.SetParent (transform);

			bar.anchoredPosition = new Vector2 (2000, 2000);
			bar.gameObject.SetActive (false);
		}
	}

	public void ShowFacemaskPopup (Transform btn) {
		BasePopUp.Show<MakeupFacemaskController> ("MakeupFacemaskPopup", btn);
	}

	public void ShowProgressPopup (Transform btn) {
		BasePopUp.Show<CheckListPopup> ("CateenChecklistPopup", btn);
	}

	public void ShowProgressChangeAnim () {
		btnProgress.DOKill (false);
		// FastBeyond360 makes a full turn. DOKill restarts the spin on repeated calls, and the
		// rotation is reset to identity on completion.
		btnProgress.DOLocalRotate (new Vector3 (0f, 0f, 360f), 1f, RotateMode.FastBeyond360).SetEase (Ease.InOutQuart)
			.OnComplete (() => { btnProgress.localRotation = Quaternion.identity; });
	}
}
