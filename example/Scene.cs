/*
 * Plays the Unity runtime around the game. The constructor builds every object the game finds by
 * name or reads through child indexes, then sends Awake to all objects before it sends Start to
 * any. Do parses one typed command and checks its arguments. It closes the popups for a popup
 * button, sends the matching message or call, then runs one Update frame. Screen renders the
 * board, hand, labels, popups and map as text, reading the same sprites, labels and tweeners the
 * game writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays Unity's part: builds the scene as the editor holds it, sends Awake and Start, runs the
/// player's typed commands with one frame of Update after each, and reads back what the screen
/// shows from its sprites, labels and tweeners.
/// </summary>
public class Scene
{
	/// <summary>
	/// Kept so that Do, Screen and the tests reach these parts directly instead of through Find.
	/// </summary>
	public G_Manage game;
	public UIHandling ui;
	public PopUPMn pop;
	public LZInventoryManager board;
	public Map map;
	public AudioSource music;
	public UISprite hand, cursorItem;

	// What each command takes: a number of arguments.
	static readonly Dictionary<string, int> Commands = new Dictionary<string, int> {
		{ "tap", 1 }, { "drag", 2 }, { "play", 1 }, { "unlock", 1 }, { "level", 1 }, { "next", 0 },
		{ "again", 0 }, { "undo", 0 }, { "item", 1 }, { "replay", 0 }, { "home", 0 }, { "keep", 0 } };

	/// <summary>
	/// GameObject's constructor adds the object to GameObject.scene, so each object made here later
	/// gets Awake, Start and Update; the name is what GameObject.Find matches, the first match
	/// winning.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null) where T : Component, new() {
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// PopUPMn.Show sets this label's text and plays the tweener forward, and Screen reports a
	/// popup while forward is set.
	/// </summary>
	static GameObject Popup(string name) {
		UITweener popup = Add<UITweener>(name);
		popup.gameObject.AddComponent<UILabel>();
		return popup.gameObject;
	}

	public Scene() {
		// Objects from an earlier Scene are dropped, so they get no messages and no name lookup
		// finds them when a second Scene is built.
		GameObject.scene.Clear();
		game = Add<G_Manage>("G_manage");
		ui = Add<UIHandling>("UI_manage");
		for (int i = 0; i < 6; i++)
			ui.Suggest[i] = Add<UISprite>("Suggest" + i);
		ui.Slide = Add<UISlider>("Slide");
		ui.LevelLabel = Add<UILabel>("Level");
		ui.ScoreLabel = Add<UILabel>("Score");
		ui.HighScoreLabel = Add<UILabel>("HighScore");
		ui.MoveLabel = Add<UILabel>("Move");
		for (int i = 0; i < 4; i++)
			ui.ItemLabels[i] = Add<UILabel>("Item" + i);
		pop = Add<PopUPMn>("Pop_Mn");
		pop.PopOver = Popup("PopOver");
		pop.PopLevel = Popup("PopLevel");
		pop.PopItem = Popup("PopItem");
		cursorItem = Add<UISprite>("Cursor_item");
		cursorItem.enabled = false;
		// The cursor sprite starts hidden; LZCursor.Set turns it on.
		Add<LZCursor>("Cursor").gameObject.AddComponent<UISprite>().enabled = false;
		Add<StartAdmob>("Admob");

		Soundmanager sound = Add<Soundmanager>("Sound");
		music = sound.gameObject.AddComponent<AudioSource>();
		for (int i = 0; i < 11; i++)
			Add<AudioSource>("Sound" + i, sound.gameObject);
		// Child 2 is "Sound2", the third of the eleven made above; UIPlaySound.Play starts that
		// object's AudioSource.
		sound.transform.GetChild(2).gameObject.AddComponent<UIPlaySound>();

		board = Add<LZInventoryManager>("Matrix");
		board.G_Manage = game.gameObject;
		board.UIManage = ui.gameObject;
		board.PopMN = pop.gameObject;
		board.Audio = sound.gameObject;
		board.Pool = new GameObject("Pool");
		// Creation order fixes the cell ids: the Pool's child i is cell i, and each cell's child 0
		// is the icon that Screen reads.
		for (int i = 0; i < 49; i++) {
			UISprite icon = Add<UISprite>("Icon", Add<LZItemSlot>("Cell" + i, board.Pool).gameObject);
			icon.enabled = false;
			icon.gameObject.AddComponent<UITweener>();
		}
		// Built from an array, so the list already holds 49 entries that can be set by index; Add
		// would append past entry 48.
		board.equipSlots = new List<LZItemSlot>(new LZItemSlot[49]);
		// Index 7, "O2", is the sprite Screen prints as x.
		board.itemSpriteNames = new List<string> { "1", "2", "3", "4", "5", "6", "7", "O2" };
		hand = Add<UISprite>("effec_choose");
		// Hidden by deactivating the object, so Shown prints "-" for the hand until it is set
		// active.
		hand.gameObject.SetActive(false);
		board.effec_choose = hand.gameObject;
		board.popInvite = Add<TweenPosition>("popInvite").gameObject;
		ShareAndInvite invite = Add<ShareAndInvite>("API_FB");
		invite.actveInviteface = true;
		board.API_FB = invite.gameObject;

		map = Add<Map>("Map");
		// The map starts shown; play hides it and home shows it again.
		map.gameObject.AddComponent<UITweener>().PlayForward();
		map.G_Manage = game.gameObject;
		map.G_Matrix = board.gameObject;
		// Each button gets three Star sprites at children 0 to 2 and its label at child 3, the
		// indexes Screen reads; the "lock" sprite is what Screen prints as locked.
		for (int i = 0; i < 9; i++) {
			UISprite button = Add<UISprite>("Level" + (i + 1), map.gameObject);
			button.spriteName = "lock";
			for (int j = 0; j < 3; j++)
				Add<UISprite>("Star", button.gameObject).enabled = false;
			UILabel label = Add<UILabel>("Label", button.gameObject);
			label.text = (i + 1).ToString();
			label.enabled = false;
			map.Btm_level[i] = button.gameObject;
		}
		pop.G_Map = map.gameObject;

		// A copy is walked because Awake may make objects, and changing the list while walking it
		// would throw.
		foreach (GameObject go in GameObject.scene.ToList())
			go.SendMessage("Awake");
		foreach (GameObject go in GameObject.scene.ToList())
			go.SendMessage("Start");
		// A piece in hand is kept in a static field, which outlives an earlier scene.
		board.equipSlots[0].resetDrag();
	}

	public GameObject Cell(int id) {
		return board.Pool.transform.GetChild(id).gameObject;
	}

	/// <summary>
	/// Runs one typed command, and one frame after it. Returns what was wrong with it, or null.
	/// </summary>
	public string Do(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// n takes at most two numbers. The count check runs before the parse, so the parse never
		// writes past n. For example, "drag 3" fails the count and "tap x" fails the parse.
		int[] n = new int[2];
		if (words.Length == 0 || !Commands.TryGetValue(words[0], out int count) || words.Length != count + 1
			|| !words.Skip(1).Select((w, i) => int.TryParse(w, out n[i])).All(ok => ok))
			return "unknown command: " + line;
		// Only cell commands are bounded; Take(count) skips the unused zero in n, so "tap 5"
		// checks 5 alone.
		if ((words[0] == "tap" || words[0] == "drag") && n.Take(count).Any(id => id < 0 || id > 48))
			return "no such cell: cells are 0 to 48";
		// A popup's buttons close it.
		if (new[] { "next", "again", "replay", "home", "keep" }.Contains(words[0])) {
			// Closing comes before the command runs, so any popup the command opens stays shown.
			foreach (GameObject popup in new[] { pop.PopOver, pop.PopLevel, pop.PopItem })
				popup.GetComponent<UITweener>().PlayReverse();
		}
		switch (words[0]) {
			case "tap": Cell(n[0]).SendMessage("OnPress", false); break;
			// A tap is a release on the cell; a drag sends the same release to the source, then
			// drops the source cell's object on the target.
			case "drag":
				Cell(n[0]).SendMessage("OnPress", false);
				Cell(n[1]).SendMessage("OnDrop", Cell(n[0]));
				break;
			case "play": map.loginLevel(n[0]); break;
			case "unlock": map.UnlockLevel(n[0]); break;
			case "level": map.Replaylevel(n[0]); break;
			case "next": map.NextLevel(); break;
			case "again": map.playagain(); break;
			case "undo": board.BackStep(); break;
			case "item": ui.ChooseItem(n[0]); break;
			case "replay": board.Replay(); break;
			case "home":
				board.GoHome();
				map.GetComponent<UITweener>().PlayForward();
				break;
			case "keep": board.NotReplay(); break;
		}
		// One frame of Update on every object after the command, as Unity would run between
		// inputs.
		foreach (GameObject go in GameObject.scene)
			go.SendMessage("Update");
		return null;
	}

	/// <summary>
	/// A sprite counts as shown only when both it and its object are on.
	/// </summary>
	static string Shown(UISprite sprite) {
		return sprite.enabled && sprite.gameObject.activeSelf ? sprite.spriteName : "-";
	}

	public string Screen() {
		StringBuilder s = new StringBuilder();
		for (int i = 0; i < 49; i++) {
			string piece = Shown(Cell(i).transform.GetChild(0).GetComponent<UISprite>());
			// Each row of seven begins with its first cell id padded to two places: cell 14 begins
			// "14 " and cell 7 begins " 7 ".
			s.Append(i % 7 == 0 ? i.ToString().PadLeft(2) + " " : "").Append(piece == "-" ? " ." : piece == "O2" ? " x" : " " + piece);
			s.Append(i % 7 == 6 ? "\n" : "");
		}
		s.Append("hand " + Shown(hand) + "  power-up " + Shown(cursorItem) + "  next");
		foreach (UISprite next in ui.Suggest.Where(n => n.enabled))
			s.Append(" " + next.spriteName);
		// Slide.value is a fraction: 0.333 prints as 33%.
		s.Append("\nscore " + ui.ScoreLabel.text + "  high " + ui.HighScoreLabel.text + "  moves " + ui.MoveLabel.text
			+ "  level " + ui.LevelLabel.text + "  lines " + (int)Math.Round(ui.Slide.value * 100) + "%\n");
		string[] items = { "undo", "one", "cross", "row" };
		for (int i = 0; i < 4; i++)
			s.Append(items[i] + " " + ui.ItemLabels[i].text + "  ");
		s.Append("music " + (music.isPlaying ? "on" : "off") + "\n");
		foreach (GameObject popup in new[] { pop.PopOver, pop.PopLevel, pop.PopItem, board.popInvite }) {
			// The invite popup has no label, so it gets fixed text.
			if (popup.GetComponent<UITweener>().forward)
				s.Append("popup: " + (popup == board.popInvite ? "Invite your friends" : popup.GetComponent<UILabel>().text) + "\n");
		}
		if (map.GetComponent<UITweener>().forward) {
			s.Append("map");
			foreach (GameObject button in map.Btm_level) {
				// Stars are the enabled Star children, so two print "**-"; a button still on
				// "lock" prints "locked" whatever its stars.
				int stars = Enumerable.Range(0, 3).Count(j => button.transform.GetChild(j).GetComponent<UISprite>().enabled);
				s.Append("  " + button.transform.GetChild(3).GetComponent<UILabel>().text + ":"
					+ (button.GetComponent<UISprite>().spriteName == "lock" ? "locked" : new string('*', stars).PadRight(3, '-')));
			}
			s.Append("\n");
		}
		return s.ToString();
	}
}
