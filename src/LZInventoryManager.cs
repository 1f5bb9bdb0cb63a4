/*
 * Runs a 7x7 colour-lines board. realMap holds each cell's value at index row*7+col: -1 means
 * empty, positive values are balls, and 8 is a blocker that BFS lays on cells the held ball cannot
 * reach. Slots call Tick after a drop. Tick spends a move and checks lines through checkscore; if
 * no line formed, it starts SetGroupSlot to drop the suggested colours. SetGroupSlot saves each
 * resulting board into the six-row ring backupMap at BM, and BackStep walks that ring backwards.
 * Score, lines, moves and level live on G_Manage and are copied to PlayerPrefs and the UIHandling
 * widgets after changes.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Collections.Generic;
using GameSparks.Core;

public class LZInventoryManager : MonoBehaviour
{
	public GameObject G_Manage;
	public GameObject UIManage;
	public GameObject PopMN;
	public GameObject popInvite;
	public GameObject Audio;
	public GameObject API_FB;
	G_Manage G_MN;
	public UIAtlas atlas;
	public GameObject Pool;
	public GameObject effec_choose;
	public List<LZItemSlot> equipSlots;
	public List<string> itemSpriteNames;
	/// <summary>
	/// Row of backupMap to write next; the latest snapshot sits at (BM+5)%6.
	/// </summary>
	int BM = 0;
	/// <summary>
	/// Cell id that BFS saves when the board is full, so GoHome can cancel that drag.
	/// </summary>
	int idDrag;
	int numstars;
	/// <summary>
	/// Cell the held ball was lifted from, set by LZItemSlot; Tick compares it to tell a real move
	/// from a drop back on the origin.
	/// </summary>
	public int lastID = 0;
	public int num_suggest = 0;
	UIHandling manage;
	public int[] realMap = new int[49];
	/// <summary>
	/// Start fills every row with -1, so undoing to a row never written gives an empty board.
	/// </summary>
	public int[,] backupMap = new int[6,49];
	/// <summary>
	/// Colour indices 0–6 for the next drop, and -1 for unused entries.
	/// </summary>
	public int[] NextSlotColor = new int[6];
	/// <summary>
	/// Set by innit and consumed by Update, so the music starts on the following frame.
	/// </summary>
	bool FlagMusic = false;

	void Start() {
		FlagMusic = false;
		G_MN = G_Manage.GetComponent<G_Manage>();
		// Balls per drop: levels 0–2 give 3, levels 3–5 give 4, levels 6–8 give 5.
		num_suggest = (G_MN.Level / 3) + 3;
		BM = 0;
		for (int i = 0; i < 6; i++) {
			for (int j = 0; j < 49; j++) {
				backupMap[i, j] = -1;
			}
		}
		manage = UIManage.transform.GetComponent<UIHandling>();
		// equipSlots must already hold 49 entries, and child i of Pool becomes cell i, so the
		// children must be in row-major order.
		for (int i = 0; i < 49; i++) {
			realMap[i] = -1;
			equipSlots[i] = Pool.transform.GetChild(i).GetComponent<LZItemSlot>();
			equipSlots[i].setID(i);
		}

		RandomNextColor(num_suggest);
		manage.Group_Suggest(NextSlotColor);

		// The float cast keeps the progress fraction from being truncated to 0 by integer
		// division.
		manage.Slide_UI((float)G_MN.Num_line / G_MN.NumLineWin);
	}
	void Update() {
		if (FlagMusic) {
			Audio.transform.GetComponent<AudioSource>().Play();
			FlagMusic = false;
		}
	}

	/// <summary>
	/// Starts a drop of num_suggest balls and flags the music to start if music is on.
	/// </summary>
	public void innit() {
		StartCoroutine(SetGroupSlot(num_suggest));
		if (Audio.transform.GetComponent<Soundmanager>().musicOn == 1) {
			FlagMusic = true;
		}
	}

	/// <summary>
	/// Empties every cell, restores the score saved under OldScore, resets lines and moves, then
	/// starts a fresh drop.
	/// </summary>
	public void Replay() {
		for (int i = 0; i < 49; i++) {
			FullUnTick(i);
		}
		G_MN.Score = PlayerPrefs.GetInt("OldScore");
		G_MN.Num_line = 0;
		G_MN.Num_move = G_MN.calculatorStep();
		manage.Slide_UI((float)G_MN.Num_line / G_MN.NumLineWin);
		manage.Group_Suggest(NextSlotColor);
		manage.Score_refresh();
		manage.NumItem_refresh();
		innit();
	}

	/// <summary>
	/// Saves the score as OldScore before zeroing it, so a later Replay resumes it, and cancels any
	/// ball still held.
	/// </summary>
	public void GoHome() {
		for (int i = 0; i < 49; i++) {
			FullUnTick(i);
		}
		PlayerPrefs.SetInt("OldScore" , G_MN.Score);
		G_MN.Score = 0;
		G_MN.Num_line = 0;
		G_MN.Num_move = G_MN.calculatorStep();
		manage.Slide_UI((float)G_MN.Num_line / G_MN.NumLineWin);
		manage.Score_refresh();

		Audio.transform.GetComponent<AudioSource>().Stop();

		removeDrag(idDrag);
	}

	/// <summary>
	/// Resets line progress and moves but keeps the board and the score.
	/// </summary>
	public void NotReplay() {
		G_MN.Num_line = 0;
		G_MN.Num_move = G_MN.calculatorStep();
		manage.Slide_UI((float)G_MN.Num_line / G_MN.NumLineWin);
		manage.Score_refresh();
		manage.NumItem_refresh();
	}

	/// <summary>
	/// Costs one item 0. It restores the snapshot before the latest and moves BM back one, so the
	/// next drop overwrites the undone row. For example, BM=3 restores row 1 and leaves BM=2; BM=1
	/// restores row 5 and leaves BM=0; BM=0 restores row 4 and leaves BM=5.
	/// </summary>
	public void BackStep() {
		if (G_MN.NumItem[0] > 0) {
			if (BM > 1) {
				for (int i = 0; i < 49; i++) {
					realMap[i] = backupMap[BM - 2, i];
					LZItemData item = new LZItemData();
					if (realMap[i] != -1)
						item.spriteName = itemSpriteNames[realMap[i] - 1];
					else
						item = null;
					equipSlots[i].SetSlot(item);
				}
				BM = BM - 1;
			} else {
				for (int i = 0; i < 49; i++) {
					realMap[i] = backupMap[BM + 4, i];
					LZItemData item = new LZItemData();
					if (realMap[i] != -1)
						item.spriteName = itemSpriteNames[realMap[i] - 1];
					else
						item = null;
					equipSlots[i].SetSlot(item);
				}
				BM = (BM + 5) % 6;
			}
			G_MN.NumItem[0]--;
			// An empty restored board gets a new drop so the player has balls to move.
			if (CheckEmptySlot() == 49)
			innit();
			PlayerPrefs.SetInt("Item0" , G_MN.NumItem[0]);
			manage.NumItem_refresh();
		}
	}

	public void RandomNextColor(int count) {
		for (int i = 0; i < 6; i++) {
			if (i < count) {
				// The integer overload of Random.Range excludes its maximum, giving colours 0–6.
				NextSlotColor[i] = Random.Range(0, 7);
			} else {
				NextSlotColor[i] = -1;
			}
		}
	}

	/// <summary>
	/// Places one ball every 0.1 s on a random empty cell, and each placement can complete a line
	/// through checkscore. If the board fills first, the game ends: the score is saved, an
	/// interstitial and the game-over popup are shown, music stops and placing ends. In either case
	/// the next colours are rerolled and shown, and the board is snapshotted.
	/// </summary>
	IEnumerator SetGroupSlot(int count) {
		for (int i = 0; i < count; i++) {
			yield return new WaitForSeconds(0.1f);
			if (CheckEmptySlot() > 0) {
				int temp;
				// This rejection sampling ends because at least one cell is known to be empty.
				do {
					temp = Random.Range(0, 49);
				} while (realMap[temp] != -1);
				if (Audio.transform.GetComponent<Soundmanager>().soundON == 1) {
					Audio.transform.GetChild(10).transform.GetComponent<AudioSource>().Play();
				}
				SetupEquiptOneSlot(temp, NextSlotColor[i]);
			} else {
				PlayerPrefs.SetInt("OldScore" , G_MN.Score);
				StartAdmob.current.ShowInterstitial();
				PopMN.transform.GetComponent<PopUPMn>().UIPopOver(G_MN.Score);
				Audio.transform.GetComponent<AudioSource>().Stop();
				break;
			}
		}
		RandomNextColor(count);
		manage.Group_Suggest(NextSlotColor);
		for (int i = 0; i < 49; i++) {
			backupMap[BM, i] = realMap[i];
		}
		BM = (BM + 1) % 6;
	}

	/// <summary>
	/// Stores colour+1 in realMap; colour 7 becomes the blocker value 8 and never scores.
	/// </summary>
	void SetupEquiptOneSlot(int id, int color) {
		LZItemData item = new LZItemData();
		item.spriteName = itemSpriteNames[color];
		equipSlots[id].SetSlot(item);
		realMap[id] = color + 1;
		if (color != 7) {
			checkscore(id);
		}
	}

	public void Tick(int id, int colorID) {
		realMap[id] = colorID;
		// When id equals lastID, the ball was dropped back where it was lifted, so only realMap is
		// restored and no move is spent; otherwise the drop follows only if no line was made.
		if (id != lastID) {
			G_MN.Num_move--;
			// The invite popup slides in when exactly 5 moves remain and ShareAndInvite allows it.
			if (G_MN.Num_move == 5 && API_FB.transform.GetComponent<ShareAndInvite>().actveInviteface) {
				popInvite.transform.GetComponent<TweenPosition>().PlayForward();
			}
			manage.Slide_UI((float)G_MN.Num_line / G_MN.NumLineWin);
			manage.NumItem_refresh();

			bool ok = checkscore(id);
			if (!ok)
				StartCoroutine(SetGroupSlot(num_suggest));
		}
	}

	/// <summary>
	/// Frees the cell and plays the reverse tween, but leaves the sprite shown; FullUnTick below
	/// frees the cell and hides the sprite at once.
	/// </summary>
	public void UnTick(int id) {
		realMap[id] = -1;
		equipSlots[id].EffectSet();
	}

	public void FullUnTick(int id) {
		realMap[id] = -1;
		equipSlots[id].SetSlot(null);
	}

	public void DelLastSlot(int id) {
		equipSlots[id].SetSlot(null);
	}

	public void BackLastSlot(int id) {
		equipSlots[id].RollBack();
	}

	public void removeDrag(int id) {
		equipSlots[id].resetDrag();
		UnChoose(id);
	}

	public void Choose(int id, string name) {
		effec_choose.SetActive(true);
		effec_choose.transform.localPosition = equipSlots[id].transform.localPosition;
		effec_choose.transform.GetComponent<UISprite>().spriteName = name;
	}

	public void UnChoose(int id) {
		effec_choose.SetActive(false);
	}

	/// <summary>
	/// With the ball lifted from id, every other empty cell that havePath cannot link to id gets a
	/// blocker, so a slot there holds an item and a drop on it is sent back. This runs before the
	/// caller's UnTick frees the origin, which does not matter because the search starts there.
	/// Blockers placed earlier in the loop are impassable, but only cells that were already
	/// unreachable receive them.
	/// </summary>
	public void BFS(int id) {
		if (CheckEmptySlot() > 0) {
			int row = id / 7;
			int col = id % 7;
			for (int i = 0; i < 49; i++) {
				if ((realMap[i] == -1) && (i != id)) {
					ArrayList arr = havePath(realMap, i / 7, i % 7, row, col);
					if (arr == null) {
						SetupEquiptOneSlot(i, 7);
					}
				}
			}
		} else {
			PlayerPrefs.SetInt("OldScore" , G_MN.Score);
			StartAdmob.current.ShowInterstitial();
			PopMN.transform.GetComponent<PopUPMn>().UIPopOver(G_MN.Score);
			idDrag = id;
			Audio.transform.GetComponent<AudioSource>().Stop();
		}
	}

	/// <summary>
	/// Only blockers ever hold 8, so this removes exactly the cells BFS filled.
	/// </summary>
	public void UnBFS() {
		for (int i = 0; i < 49; i++)
			if (realMap[i] == 8)
				FullUnTick(i);
	}
	
	/// <summary>
	/// levelName is ignored; the score is sent as a GameSparks event, and the response is only
	/// logged.
	/// </summary>
	public void PostScores(string levelName, int score) {
		new LogEventRequest_postscore().Set_score(score).Send( (response) => {
			if (response.HasErrors) {
				Debug.Log("Failed");
			} else {
				Debug.Log("Successful");
			}
		} );
	}

	/// <summary>
	/// Runs a breadth-first search from (i2,j2) toward (i1,j1), checking left, right, up and then
	/// down. Cells with a&lt;=0 are passable, and the target is accepted on adjacency even if it is
	/// occupied. dadi and dadj hold each cell's parent, with -1 for unvisited and -2 for the root.
	/// Queues of 49 suffice because each cell is enqueued once. Returns the path, or null if the
	/// target is unreachable.
	/// </summary>
	ArrayList havePath(int[] a, int i1, int j1, int i2, int j2) {
		int[,] dadi = new int[7,7];
		int[,] dadj = new int[7,7];
		int[] qi = new int[49];
		int[] qj = new int[49];
		int first = 0;
		int last = 0;
		for (int i = 0; i < 7; i++) {
			for (int j = 0; j < 7; j++)
				dadi[i, j] = -1;
		}
		qi[0] = i2;
		qj[0] = j2;
		dadi[i2, j2] = -2;
		while (first <= last) {
			int i = qi[first];
			int j = qj[first];
			first++;
			if (j > 0) {
				if ((i == i1) && (j - 1 == j1)) {
					dadi[i1, j1] = i;
					dadj[i1, j1] = j;
					return buildPath(dadi, dadj, i1, j1);
				}
				if ((dadi[i, j - 1] == -1) && (a[i * 7 + (j - 1)] <= 0)) {
					last++;
					qi[last] = i;
					qj[last] = j - 1;
					dadi[i, j - 1] = i;
					dadj[i, j - 1] = j;
				}
			}
			if (j < 6) {
				if ((i == i1) && (j + 1 == j1)) {
					dadi[i1, j1] = i;
					dadj[i1, j1] = j;
					return buildPath(dadi, dadj, i1, j1);
				}
				if ((dadi[i, j + 1] == -1) && (a[i * 7 + (j + 1)] <= 0)) {
					last++;
					qi[last] = i;
					qj[last] = j + 1;
					dadi[i, j + 1] = i;
					dadj[i, j + 1] = j;
				}
			}
			if (i > 0) {
				if ((i - 1 == i1) && (j == j1)) {
					dadi[i1, j1] = i;
					dadj[i1, j1] = j;
					return buildPath(dadi, dadj, i1, j1);
				}
				if ((dadi[i - 1, j] == -1) && (a[(i - 1) * 7 + j] <= 0)) {
					last++;
					qi[last] = i - 1;
					qj[last] = j;
					dadi[i - 1, j] = i;
					dadj[i - 1, j] = j;
				}
			}
			if (i < 6) {
				if ((i + 1 == i1) && (j == j1)) {
					dadi[i1, j1] = i;
					dadj[i1, j1] = j;
					return buildPath(dadi, dadj, i1, j1);
				}
				if ((dadi[i + 1, j] == -1) && (a[(i + 1) * 7 + j] <= 0)) {
					last++;
					qi[last] = i + 1;
					qj[last] = j;
					dadi[i + 1, j] = i;
					dadj[i + 1, j] = j;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Follows parents from the target back to the root, listing Vector2(row, col) with the target
	/// first and the root last; oldx keeps the row needed for dadj after i1 is overwritten.
	/// </summary>
	ArrayList buildPath(int[,] dadi, int[,] dadj, int i1, int j1) {
		ArrayList outp = new ArrayList();
		while (true) {
			outp.Add(new Vector2(i1, j1));
			int oldx = i1;
			i1 = dadi[i1, j1];
			if (i1 == -2) {
				break;
			}
			j1 = dadj[oldx, j1];
		}
		return outp;
	}

	/// <summary>
	/// Scores (n-3)*n for n removed cells: a line of 4 gives 4 and a line of 5 gives 10. Lines in
	/// two directions merge into one list, so two crossing lines of 4 remove 7 cells, score 28 and
	/// count as one line.
	/// </summary>
	bool checkscore(int id) {

		ArrayList arr = checkLines(realMap, id / 7, id % 7);
		if (arr != null) {
			G_MN.Num_line += 1;

			G_MN.Score += (arr.Count - 3) * arr.Count;
			StartCoroutine(EffectRemove(arr));

			manage.Score_refresh();
			manage.Slide_UI((float)G_MN.Num_line / G_MN.NumLineWin);

			PlayerPrefs.SetInt("OldScore", G_MN.Score);

			if (G_MN.Score > G_MN.HightScore) {
				G_MN.HightScore = G_MN.Score;
				PostScores("", G_MN.HightScore);
				PlayerPrefs.SetInt("HighScore", G_MN.HightScore);
			}
			if (G_MN.Num_line >= G_MN.NumLineWin) {
				G_MN.Level++;
				G_MN.Num_line = 0;
				manage.Slide_UI((float)G_MN.Num_line / G_MN.NumLineWin);

				// Stars from the moves left: 0–2 give 0, 3–4 give 1, 5–9 give 2, 10 or more give
				// 3.
				if (G_MN.Num_move < 3)
					numstars = 0;
				else if (G_MN.Num_move >= 3 && G_MN.Num_move < 5)
					numstars = 1;
				else if (G_MN.Num_move >= 5 && G_MN.Num_move < 10)
					numstars = 2;
				else if (G_MN.Num_move >= 10)
					numstars = 3;

				PopMN.transform.GetComponent<PopUPMn>().UIPoplevel(G_MN.Level - 1, G_MN.Score, numstars);
				// The return value is unused here; the move count is then taken from NumStep.
				G_MN.calculatorStep();
				G_MN.Num_move = G_MN.NumStep;
				manage.Score_refresh();
				manage.NumItem_refresh();
				
			}
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// The cells are freed in realMap after 0.3s and their sprites hidden after another 0.3s. A
	/// snapshot that SetGroupSlot took in between (BM has moved on from slot) is freed of them too.
	/// </summary>
	IEnumerator EffectRemove(ArrayList arr) {
		int slot = BM;
		yield return new WaitForSeconds(0.3f);
		for (int i = 0; i < arr.Count; i++) {
			UnTick((int)arr[i]);
			if (BM != slot)
				backupMap[slot, (int)arr[i]] = -1;
		}
		yield return new WaitForSeconds(0.3f);
		if (Audio.transform.GetComponent<Soundmanager>().soundON == 1) {
			Audio.transform.GetChild(2).transform.GetComponent<UIPlaySound>().Play();
		}
		for (int i = 0; i < arr.Count; i++) {
			equipSlots[(int)arr[i]].SetSlot(null);
		}

	}

	/// <summary>
	/// Scans four directions through the centre: horizontal, vertical, down-left and down-right.
	/// Each scan counts equal values on both sides and stops at the edge, a blocker or a different
	/// value; runs of 4 or more, centre included, are collected. Example: with the centre at (3,3)
	/// and the same value at (3,1), (3,2) and (3,4), counter reaches 4 and cells 22, 23 and 25 are
	/// added. The centre is appended once at the end, and null is returned if nothing matched.
	/// </summary>
	ArrayList checkLines(int[] a, int iCenter, int jCenter) {
		ArrayList arr = new ArrayList();
		int[] deltI = { 0, 1, 1, 1 };
		int[] deltJ = { 1, 0, -1, 1 };
		int tempI, tempJ;
		for (int i = 0; i < 4; i++) {
			int counter = 0;
			tempI = iCenter;
			tempJ = jCenter;
			while (true) {
				tempI = tempI + deltI[i];
				tempJ = tempJ + deltJ[i];
				if (!isInside(tempI, tempJ))
					break;
				if (a[tempI * 7 + tempJ] == 8)
					break;
				if (a[tempI * 7 + tempJ] != a[iCenter * 7 + jCenter])
					break;
				counter++;
			}
			tempI = iCenter;
			tempJ = jCenter;
			while (true) {
				tempI = tempI - deltI[i];
				tempJ = tempJ - deltJ[i];
				if (!isInside(tempI, tempJ))
					break;
				if (a[tempI * 7 + tempJ] == 8)
					break;
				if (a[tempI * 7 + tempJ] != a[iCenter * 7 + jCenter])
					break;
				counter++;
			}
			counter++;
			if (counter >= 4) {
				// After the backward scan, tempI/tempJ sit one step past the far end, so stepping
				// forward counter times covers the run exactly.
				while (counter-- > 0) {
					tempI = tempI + deltI[i];
					tempJ = tempJ + deltJ[i];
					if (tempI == iCenter && tempJ == jCenter) continue;
					arr.Add(7 * tempI + tempJ);
				}
			}
		}
		if (arr.Count > 0) {
			arr.Add(7 * iCenter + jCenter);
		} else {
			arr = null;
		}
		return arr;
	}

	bool isInside(int i, int j) {
		return i >= 0 && i < 7 && j >= 0 && j < 7;
	}

	/// <summary>
	/// Counts only -1 cells, so blockers count as filled.
	/// </summary>
	public int CheckEmptySlot() {
		int counter = 0;
		for (int i = 0; i < 49; i++)
			if (realMap[i] == -1)
				counter++;
		return counter;
	}
}

/// <summary>
/// The sprite name is both what a cell shows and, for balls, the number Tick stores after parsing
/// it.
/// </summary>
public class LZItemData
{
	public string spriteName;
}
