/*
 * Each board cell routes pointer release and drop to Calculate, which either applies the power-up
 * shown on Cursor_item or moves a ball. A lifted ball goes into the static mDraggedItem, shared by
 * every cell, so only one ball can be held at a time. Releasing over an empty cell places the ball
 * and calls Tick; releasing over a filled cell sends it back to the origin through RollBack. Start
 * finds the manager objects by scene name, so those objects must exist by then.
 */
using UnityEngine;

public class LZItemSlot : MonoBehaviour
{

	UISprite icon;

	int ID;

	LZItemData mItem;

	GameObject Manage, Cursor_item, UImanage, G_manage;

	int lastID;

	LZInventoryManager Lzmanager;
	UIHandling Handling;
	G_Manage G_MNscript;
	GameObject G_popup;
	GameObject Audio;
	static LZItemData mDraggedItem;

	void Start() {
		G_popup = GameObject.Find("Pop_Mn");
		G_manage = GameObject.Find("G_manage");
		G_MNscript = G_manage.transform.GetComponent<G_Manage>();
		UImanage = GameObject.Find("UI_manage");
		Handling = UImanage.transform.GetComponent<UIHandling>();
		Manage = GameObject.Find("Matrix");
		Lzmanager = Manage.transform.GetComponent<LZInventoryManager>();
		Cursor_item = GameObject.Find("Cursor_item");
		Audio = GameObject.Find("Sound");
	}

	public void setID(int id) {
		ID = id;
	}

	public void resetDrag() {
		mDraggedItem = null;
	}

	/// <summary>
	/// Passing null hides the icon and empties the slot's item; realMap is left to the manager. The
	/// icon is looked up on first call rather than in Start.
	/// </summary>
	public void SetSlot(LZItemData itemData = null) {
		mItem = itemData;
		if (icon == null) {
			icon = transform.GetChild(0).GetComponent<UISprite>();
		}
		if (itemData == null) {
			icon.enabled = false;
		} else {
			icon.enabled = true;
			icon.transform.localScale = new Vector3(1, 1, 1);
			icon.spriteName = mItem.spriteName;
			if (mItem.spriteName != "O2")
				icon.transform.GetComponent<UITweener>().PlayForward();
		}
	}

	public void EffectSet() {
		icon.transform.GetComponent<UITweener>().PlayReverse();
	}

	void OnPress(bool isDown) {
		if (!isDown) {
			Calculate();
		}
	}

	void OnDrop(GameObject go) {
		Calculate();
	}

	void Update() {

	}

	/// <summary>
	/// Cursor_item showing means power-up mode; otherwise this call lifts or drops the held ball.
	/// </summary>
	public void Calculate() {
		if (Cursor_item.GetComponent<UISprite>().enabled) {
			UISprite cursorIcon = Cursor_item.GetComponent<UISprite>();
			if (mItem != null) {
				// Power-up item1 clears only this cell.
				if ((cursorIcon.spriteName == "item1") && (G_MNscript.NumItem[1] > 0)) {
					SetSlot(null);
					Lzmanager.UnTick(ID);
					cursorIcon.enabled = false;
					G_MNscript.NumItem[1]--;
					Lzmanager.CheckEmptySlot();
					if (Audio.transform.GetComponent<Soundmanager>().soundON == 1) {
						Audio.transform.GetChild(5).transform.GetComponent<AudioSource>().Play();
					}
					PlayerPrefs.SetInt("Item1" , G_MNscript.NumItem[1]);
				}
				// Power-up item2 clears the cell and its four orthogonal neighbours. The row and
				// column checks stop wrapping: at ID 14 (row 2, col 0) it clears 14, 7, 21 and 15
				// but not 13.
				if ((cursorIcon.spriteName == "item2") && (G_MNscript.NumItem[2] > 0)) {
					Lzmanager.FullUnTick(ID);
					if (ID / 7 > 0)
						Lzmanager.FullUnTick(ID - 7);
					if (ID / 7 < 6)
						Lzmanager.FullUnTick(ID + 7);
					if (ID % 7 > 0)
						Lzmanager.FullUnTick(ID - 1);
					if (ID % 7 < 6)
						Lzmanager.FullUnTick(ID + 1);

					cursorIcon.enabled = false;
					G_MNscript.NumItem[2]--;
					Lzmanager.CheckEmptySlot();
					if (Audio.transform.GetComponent<Soundmanager>().soundON == 1) {
						Audio.transform.GetChild(6).transform.GetComponent<AudioSource>().Play();
					}
					PlayerPrefs.SetInt("Item2" , G_MNscript.NumItem[2]);
				}
				// Power-up item3 clears the whole row.
				if ((cursorIcon.spriteName == "item3") && (G_MNscript.NumItem[3] > 0)) {
					for (int i = 0; i < 7; i++) {
						Lzmanager.FullUnTick((ID / 7) * 7 + i);
					}
					cursorIcon.enabled = false;
					G_MNscript.NumItem[3]--;
					Lzmanager.CheckEmptySlot();
					if (Audio.transform.GetComponent<Soundmanager>().soundON == 1) {
						Audio.transform.GetChild(7).transform.GetComponent<AudioSource>().Play();
					}
					PlayerPrefs.SetInt("Item3" , G_MNscript.NumItem[3]);
				}
				Handling.NumItem_refresh();
			} else {
				// A power-up released over an empty cell is cancelled without being spent.
				cursorIcon.enabled = false;
			}

		} else {
			lastID = Lzmanager.lastID;

			if (mDraggedItem != null) {
				if (mItem == null) {
					mItem = mDraggedItem;
					mDraggedItem = null;
					Lzmanager.UnChoose(lastID);
					// Blockers are removed before Tick so line checks and later drops see the real
					// board.
					Lzmanager.UnBFS();
					SetSlot(mItem);
					UpdateCursor();
					// int.Parse throws unless the sprite name is an integer string.
					Lzmanager.Tick(ID, int.Parse(mItem.spriteName));
					if (Audio.transform.GetComponent<Soundmanager>().soundON == 1) {
						Audio.transform.GetChild(0).transform.GetComponent<AudioSource>().Play();
					}
				} else {
					// The target is filled, possibly by a blocker, so the ball returns to lastID;
					// the Tick there sees id == lastID and spends no move.
					Lzmanager.UnBFS();
					Lzmanager.UnChoose(lastID);
					Lzmanager.BackLastSlot(lastID);
					if (Audio.transform.GetComponent<Soundmanager>().soundON == 1) {
						Audio.transform.GetChild(1).transform.GetComponent<AudioSource>().Play();
					}
				}
			} else if (mItem != null) {
				if (G_MNscript.Num_move > 0) {
					mDraggedItem = mItem;
					Lzmanager.Choose(ID, mDraggedItem.spriteName);
					mItem = null;
					SetSlot(null);
					UpdateCursor();
					// BFS runs before this cell is freed and before lastID is updated.
					Lzmanager.BFS(ID);
					Lzmanager.UnTick(ID);
					Lzmanager.lastID = ID;

				} else {
					G_popup.transform.GetComponent<PopUPMn>().UIPopItem(-1,"Step");
				}
			}
		}
	}

	public void RollBack() {
		if (mDraggedItem != null) {
			mItem = mDraggedItem;
			mDraggedItem = null;
			SetSlot(mItem);
			Lzmanager.Tick(ID, int.Parse(mItem.spriteName));
		}
	}

	void UpdateCursor() {
		if (mDraggedItem != null) {
			LZCursor.Set(mDraggedItem.spriteName);
		} else {
			LZCursor.Clear();
		}
	}
}
