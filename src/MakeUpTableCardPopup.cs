/*
 * Runs a two-stage table-card maker: the player picks a card shape, then decorates it. Decorating
 * means painting strokes through a RenderTexturePainter masked to the card's texture, tinting a
 * color layer, and loading a sticker image. The three tool bars take turns in one slot.
 * SelectIndex ties the card textures, shapes, places and mask children together, and on close the
 * finished parts go to the canteen UI if a card was clicked.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MakeUpTableCardPopup : BasePopUp
{
	public RectTransform selectCardContainer;
	public RectTransform paitCardContainer;
	public RenderTexturePainter lisptickPaint;
	public RectTransform secondContent;

	public RectTransform lisptickIcon;
	public RectTransform stickercolorIcons;
	public RectTransform tiezhiIcons;

	public Image Card;
	public Image CardColor;
	public Image Stick;
	public Image StickMask;

	/// <summary>
	/// Tints the card color layer; BackColor below holds the solid pen colors.
	/// </summary>
	public Color[] PaintColor;
	public Texture2D[] CardTexture;

	public Sprite[] CardShap;
	public Sprite[] CardShap2;
	public Sprite[] CardPlace;

	/// <summary>
	/// Card index parsed from the clicked card's name; it indexes CardTexture, CardShap and
	/// CardPlace.
	/// </summary>
	int SelectIndex;
	/// <summary>
	/// Set only by OnClickCard, and checked in Close before the card is sent on.
	/// </summary>
	bool IsSelectCard;
	int ClickTime;

	public string[] ClickSound;

	/// <summary>
	/// 19 pen colors, picked by the number after the last underscore in a color button's name.
	/// </summary>
	Color32[] BackColor = new Color32[]{
			new Color32(255,255,255,255),
			new Color32(255,98,216,255),
			new Color32(51,51,51,255),
			new Color32(150,90,41,255),
			new Color32(164,126,85,255),
			new Color32(124,124,124,255),
			new Color32(185,185,185,255),
			new Color32(255,157,98,255),

			new Color32(210,255,103,255),
			new Color32(241,228,104,255),
			new Color32(201,104,241,255),
			new Color32(104,207,241,255),
			new Color32(110,181,235,255),
			new Color32(110,235,201,255),
			new Color32(110,235,110,255),
			new Color32(255,207,98,255),
			new Color32(255,98,106,255),
			new Color32(98,255,137,255),
			new Color32(255,177,116,255)
			};

	protected override IEnumerator Start()
	{
		// The tool bars start hidden, and ShowSecondBar reveals one at a time.
		lisptickIcon.gameObject.SetActive(false);
		stickercolorIcons.gameObject.SetActive(false);
		tiezhiIcons.gameObject.SetActive(false);
		return base.Start();
	}

	protected override void OnUnlockContents()
	{
		UnlockToolIcons(lisptickIcon);
		UnlockToolIcons(stickercolorIcons);
		UnlockToolIcons(tiezhiIcons);
	}

	protected override void OnStart()
	{
		base.OnStart();
		lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
		lisptickPaint.Init();
		// Sets the canvas material's source blend factor to One.
		lisptickPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.One);
		transform.Find("Content/SelectCard/BG").GetComponent<Image>().sprite = loadedSprite["Level4/board_3_1.png"];
		transform.Find("Content/Paint/Container/BG").GetComponent<Image>().sprite = loadedSprite["Level4/ui_2_4.png"];
		transform.Find("Content/Paint/Container/Tools/ToolBg").GetComponent<Image>().sprite = loadedSprite["Level4/ui_2_3.png"];
		GamePageManager.gamePageInstance.ResetSoundRandCount();
	}

	protected override void OnShow()
	{
		base.OnShow();
	}

	void ShowPaintContainer()
	{
		selectCardContainer.gameObject.SetActive(false);
		paitCardContainer.gameObject.SetActive(true);
		// The paint surface is sized to the selected card texture, and that texture then becomes
		// the mask.
		lisptickPaint.RefreshRenderTexture(CardTexture[SelectIndex].width, CardTexture[SelectIndex].height);
		lisptickPaint.maskTexture = CardTexture[SelectIndex];
		Card.sprite = CardShap[SelectIndex];
		Card.SetNativeSize();
		StickMask.sprite = Card.sprite;
		StickMask.SetNativeSize();
		// Mask children are named from 1, so card 0 enables child "1".
		StickMask.transform.Find((SelectIndex + 1).ToString()).gameObject.SetActive(true);
		ShowSecondBar(lisptickIcon);
	}

	public void ShowSecondBar(RectTransform bar)
	{
		ClearSecondBarContent();
		bar.gameObject.SetActive(true);
		// Only one bar sits under secondContent at a time; ClearSecondBarContent has already moved
		// the previous one out.
		bar.SetParent(secondContent);
		bar.localScale = Vector3.one;
		// Starts the bar 30% of its width to the right (width 400 gives x 120), then slides it to
		// 0 over one second after 0.1 s.
		bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0f);
		secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
		secondContent.anchoredPosition = Vector2.zero;
		// Stops any running tween on this bar so repeated taps don't stack slides.
		bar.DOKill();
		bar.DOAnchorPosX(0f, 1f).SetDelay(0.1f).SetEase(Ease.OutBack);
	}

	void ClearSecondBarContent()
	{
		if (secondContent.childCount > 0)
		{
			// Only the first child moves out: it goes back under the popup, is parked at 2000,2000
			// and is hidden.
			RectTransform child = secondContent.GetChild(0) as RectTransform;
			child.SetParent(transform);
			child.anchoredPosition = new Vector2(2000, 2000);
			child.gameObject.SetActive(false);
		}
	}
	void Update()
	{
		// Painting happens only while the lipstick bar is the one shown and no purchase popup is
		// open.
		if (IapPopUp.Instance == null && secondContent.childCount > 0 && secondContent.GetChild(0) == lisptickIcon)
		{
			if (Input.GetMouseButton(0))
			{
				lisptickPaint.Drawing(Input.mousePosition);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				lisptickPaint.EndDraw();
			}
		}
	}

	void PalySound()
	{
		ClickTime++;
		// Plays a sound on every second click (count 1 is silent, count 2 plays). The integer
		// Random.Range picks 0 to 4, so ClickSound needs at least five entries.
		if (ClickTime % 2 == 0)
		{
			AudioManager.Instance.PlaySoundEffect(ClickSound[Random.Range(0, 5)]);
		}
	}

	public void OnClickCard(GameObject obj)
	{
		IsSelectCard = true;
		SelectIndex = int.Parse(obj.name);
		ShowPaintContainer();
		PalySound();
	}

	public void OnClickColor(GameObject obj)
	{
		PalySound();
		// A name such as "Color_3" gives "3", which selects PaintColor[3].
		string colorIndex = obj.name.Substring(obj.name.LastIndexOf("_") + 1);
		CardColor.color = PaintColor[int.Parse(colorIndex)];
		// Card 3 also tints its mask child "4" with the same color.
		if (SelectIndex == 3)
			StickMask.transform.Find((SelectIndex + 1).ToString()).GetComponent<Image>().color = PaintColor[int.Parse(colorIndex)];
	}

	public void OnClickPaitColor(GameObject obj)
	{
		PalySound();
		string colorIndex = obj.name.Substring(obj.name.LastIndexOf("_") + 1);
		// Suffix "-1" selects the multicolor line, and any other number picks a solid pen from
		// BackColor.
		if (colorIndex == "-1")
			lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
		else
		{
			lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawLine;
			lisptickPaint.penColor = BackColor[int.Parse(colorIndex)];
		}
	}

	public void OnClickDelete()
	{
		// Repeats the paint setup from ShowPaintContainer, resets the card tint, and makes the
		// sticker and color layer transparent; Close treats a sticker alpha of 0 as no sticker.
		lisptickPaint.RefreshRenderTexture(CardTexture[SelectIndex].width, CardTexture[SelectIndex].height);
		lisptickPaint.maskTexture = CardTexture[SelectIndex];
		Card.color = new Color32(255, 255, 255, 255);
		Stick.color = new Color32(255, 255, 255, 0);
		CardColor.color = new Color32(255, 255, 255, 0);
	}

	public void ChangeLipstick(GameObject go)
	{
		string index = go.name.Substring(go.name.LastIndexOf("_") + 1);
		// Suffix n loads Texture_(n+1), so "_0" loads Texture_1.png.
		StartCoroutine(LoadStick("Level4/Texture_" + (int.Parse(index) + 1) + ".png"));
	}

	IEnumerator LoadStick(string name)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + name);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			if (Stick.sprite != null)
			{
				// Each load replaces the previous sprite and its texture, which are created at
				// runtime, so they are destroyed first instead of being leaked.
				DestroyImmediate(Stick.sprite.texture);
				DestroyImmediate(Stick.sprite);
			}
			// Each read of www.texture makes a new texture, so it is read once.
			Texture2D texture = www.texture;
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
			Stick.sprite = sprite;
			www.Dispose();

			PalySound();
			// Shows the sticker group and makes the sticker opaque, which is what lets Close pass
			// it on.
			StickMask.transform.parent.gameObject.SetActive(true);
			Stick.color = new Color32(255, 255, 255, 255);
			Stick.SetNativeSize();
		}
		else
		{
			Debug.Log("LoadResources error-----" + www.error);
		}
	}

	public void OnSelectCardComplete()
	{
		PalySound();
		// Reopens painting with the current SelectIndex, which is 0 if no card was clicked; this
		// path does not set IsSelectCard.
		ShowPaintContainer();
	}

	public void OnClickExit()
	{
	}

	public override void Close()
	{
		base.Close();
		// Runs after the close animation. It returns the drag item and, if a card was clicked,
		// passes on the card place sprite, the sticker (null if transparent), the painter, the
		// color and the card number counted from 1.
		onCloseAnimCompleteEvent.AddListener(delegate ()
		{
			SchoolCanteenPageManager.Instance.schoolCanteenUIContoller.BackDragItem("TableCardMenu");
			// 设置桌卡
			if (IsSelectCard)
			{
				SchoolCanteenPageManager.Instance.quanpingParticle.Play();
				SchoolCanteenPageManager.Instance.schoolCanteenUIContoller.RefreshTableCard(
					CardPlace[SelectIndex], Stick.color.a > 0 ? Stick.sprite : null, lisptickPaint, CardColor.color, SelectIndex + 1);
			}
		});

	}

}
