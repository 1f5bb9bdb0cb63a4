using UnityEngine;

/// <summary>
/// The game screen: the next pieces, the level and its line progress, the score, the power-ups
/// and the moves left.
/// </summary>
public class UIHandling : MonoBehaviour
{
	public UISprite[] Suggest = new UISprite[6];
	public UISlider Slide;
	public UILabel LevelLabel;
	public UILabel ScoreLabel;
	public UILabel HighScoreLabel;
	public UILabel MoveLabel;
	public UILabel[] ItemLabels = new UILabel[4];
	G_Manage G_MN;
	LZInventoryManager Lzmanager;
	GameObject Cursor_item;

	void Awake() {
		G_MN = GameObject.Find("G_manage").GetComponent<G_Manage>();
		Lzmanager = GameObject.Find("Matrix").GetComponent<LZInventoryManager>();
		Cursor_item = GameObject.Find("Cursor_item");
	}

	void Start() {
		Score_refresh();
		NumItem_refresh();
	}

	/// <summary>
	/// colors holds one color per sprite; -1 hides it.
	/// </summary>
	public void Group_Suggest(int[] colors) {
		for (int i = 0; i < 6; i++) {
			Suggest[i].enabled = colors[i] != -1;
			if (colors[i] != -1)
				Suggest[i].spriteName = Lzmanager.itemSpriteNames[colors[i]];
		}
	}

	public void Slide_UI(float value) {
		Slide.value = value;
		LevelLabel.text = G_MN.Level.ToString();
	}

	public void Score_refresh() {
		ScoreLabel.text = G_MN.Score.ToString();
		HighScoreLabel.text = G_MN.HightScore.ToString();
	}

	public void NumItem_refresh() {
		for (int i = 0; i < 4; i++) {
			ItemLabels[i].text = G_MN.NumItem[i].ToString();
		}
		MoveLabel.text = G_MN.Num_move.ToString();
	}

	/// <summary>
	/// The buttons of power-ups 1 to 3 call this. The next tap on a piece spends the power-up
	/// (LZItemSlot.Calculate).
	/// </summary>
	public void ChooseItem(int id) {
		UISprite cursorIcon = Cursor_item.GetComponent<UISprite>();
		cursorIcon.spriteName = "item" + id;
		cursorIcon.enabled = true;
	}
}
