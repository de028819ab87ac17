/*
 * Feeds food icons to the player three at a time on a sliding plate bar, and only one plate can be
 * dragged at a time. Dropping a plate on the canteen view's food box lights its completion icon
 * and then unlocks the next plate or slides in the next batch. After index 8 it shows the food in
 * the view and closes. Each plate object is renamed to its food index, which PickUpFood parses
 * back, and lastIndex keeps the last accepted index for the repeat check and for PlayFoodSound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MakeUpSandwichPopup : BasePopUp
{
	public Sprite[] FoodIcons;
	public Image[] CompleteIcons;
	public Image[] FoodPlate;
	public RectTransform PlateNode;
	/// <summary>
	/// Starts at -1 so the first drop, index 0, is not rejected as a repeat; PlayFoodSound also
	/// treats -1 as below 3.
	/// </summary>
	int lastIndex = -1;
	BoxCollider2D FoodTrigger;

	protected override System.Collections.IEnumerator Start()
	{
		// The first batch waits 2 seconds; later batches use the 0.5-second default.
		StartCoroutine(ShowFood(0, 2f));

		FoodTrigger = SchoolCanteenPageManager.Instance.schoolCanteenViewController.transform.Find("FoodBox").GetComponent<BoxCollider2D>();
		// The view's food box becomes the first collider each plate's trigger tool checks, which
		// is what makes a drop there count.
		FoodPlate[0].transform.parent.GetComponent<CollisionTriggerTool>().colliders[0] = FoodTrigger;
		FoodPlate[1].transform.parent.GetComponent<CollisionTriggerTool>().colliders[0] = FoodTrigger;
		FoodPlate[2].transform.parent.GetComponent<CollisionTriggerTool>().colliders[0] = FoodTrigger;

		// When the close animation ends, the food-menu drag item is handed back to the canteen UI.
		onCloseAnimCompleteEvent.AddListener(delegate ()
		{
			SchoolCanteenPageManager.Instance.schoolCanteenUIContoller.BackDragItem("FoodMenu");
		});

		return base.Start();
	}

	protected override void OnStart()
	{
		base.OnStart();
		transform.Find("Content/SelectCard/BG").GetComponent<Image>().sprite = loadedSprite["Level4/board_3_1.png"];
	}

	System.Collections.IEnumerator ShowFood(int index, float delay = 0.5f)
	{
		yield return new WaitForSeconds(delay);
		PlateNode.gameObject.SetActive(true);
		if (index != 0)
		{
			// Later batches first slide the bar down to -700 and wait for it before the icons
			// swap.
			PlateNode.DOAnchorPosY(-700, 0.25f);
			yield return new WaitForSeconds(0.3f);
		}
		// The slot is i % 3, so batch 3..5 puts icons 3, 4 and 5 into slots 0, 1 and 2, and each
		// plate is named after its icon index.
		for (int i = index; i < index + 3; i++)
		{
			FoodPlate[i % 3].sprite = FoodIcons[i];
			FoodPlate[i % 3].SetNativeSize();
			FoodPlate[i % 3].gameObject.name = i.ToString();
			FoodPlate[i % 3].gameObject.SetActive(true);
		}
		// Only slot 0 starts draggable, while slots 1 and 2 show their Selected overlay and stay
		// locked.
		Selected(0, false);
		Selected(1, true);
		Selected(2, true);
		PlateNode.DOAnchorPosY(-202, 0.3f).SetEase(Ease.OutBack).OnComplete(delegate ()
		{
			if (index == 0)
				PlateNode.Find("Image/Arrow").gameObject.SetActive(true);
		});
	}

	public void PickUpFoodBefore()
	{
		PlateNode.Find("Image/Arrow").gameObject.SetActive(false);
	}

	void Selected(int index, bool isSelect)
	{
		// True means locked: it shows the overlay and disables the drag on the plate's parent, if
		// the parent has one.
		FoodPlate[index].transform.Find("Selected").gameObject.SetActive(isSelect);
		if (FoodPlate[index].transform.parent.GetComponent<UGUIDrag>() != null)
			FoodPlate[index].transform.parent.GetComponent<UGUIDrag>().enabled = !isSelect;
	}

	public void PickUpFood(CollisionTriggerTool collision)
	{
		int index = int.Parse(collision.drager.dragTarget.name);
		if (lastIndex == index)
			return;
		lastIndex = index;
		SchoolCanteenPageManager.Instance.PlayParticuler(0, SchoolCanteenPageManager.Instance.quanpingsmallParticle, new Vector3(0, 1.1f, 0));
		AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
		CompleteIcons[index].color = new Color32(255, 255, 255, 255);
		CompleteIcons[index].transform.parent.GetComponent<Animation>().Play("Food" + (index + 1));
		collision.drager.dragTarget.gameObject.SetActive(false);
		if (index == 8)
		{
			SchoolCanteenPageManager.Instance.quanpingParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 1f);
			SchoolCanteenPageManager.Instance.schoolCanteenViewController.ShowFood();
			Close();
		}
		else
		{
			Selected(index % 3, true);
			// Example: index 4 locks slot 1 and unlocks slot 2. Index 5 gives (5+1)%3 == 0, so the
			// batch starting at 6 slides in instead.
			if ((index + 1) % 3 == 0)
			{
				StartCoroutine(ShowFood(index + 1));
			}
			else
			{
				Selected(index % 3 + 1, false);
			}
		}
	}

	public override void Close()
	{
		base.Close();
	}

	public void PlayFoodSound()
	{
		// Below 3, including -1 before any drop, plays the first clip; 3 and 4 play the second
		// clip, and 5 and above play the third.
		if (lastIndex < 3)
		{
			AudioManager.Instance.PlayMusic("lv4/person_flavor", 1f, false, false);
		}
		else if (lastIndex < 5)
		{
			AudioManager.Instance.PlayMusic("lv4/great", 1f, false, false);
		}
		else
		{
			AudioManager.Instance.PlayMusic("lv4/amazing", 1f, false, false);
		}
	}
}
