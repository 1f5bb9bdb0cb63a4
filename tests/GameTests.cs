/*
 * Drives the game through Scene's typed commands, then asserts on the game state, the screen text
 * and the saved store. Tests run one at a time because GameObject.scene, PlayerPrefs.path, the
 * seeded Random and the posted-score board are all static. The helpers write a board straight into
 * realMap and the slots, and a command then plays the move under test.
 */
using System;
using System.IO;
using System.Linq;
using GameSparks.Api.Requests;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene as the start program builds it, from a new PlayerPrefs store and a
/// fixed seed, with the player's typed commands.
/// </summary>
public class GameTests
{
	Scene scene;
	G_Manage game;
	LZInventoryManager board;

	public GameTests() {
		// A new empty temp file for each test: Load reads no lines from it, so every GetInt gives
		// its default.
		PlayerPrefs.path = Path.GetTempFileName();
		// Seeded before the Scene is built, so the pieces that play spawns repeat from run to run.
		UnityEngine.Random.InitState(1);
		scene = new Scene();
		game = scene.game;
		board = scene.board;
	}

	void Do(params string[] commands) {
		foreach (string command in commands)
			Assert.Null(scene.Do(command));
	}

	// Puts value (a piece's realMap value, or -1) on the cells, as BackStep lays a board.
	void Put(int value, params int[] cells) {
		foreach (int id in cells) {
			board.realMap[id] = value;
			// The sprite name is the value's digits; -1 empties the slot.
			board.equipSlots[id].SetSlot(value == -1 ? null : new LZItemData { spriteName = value.ToString() });
		}
	}

	// Rows from the top, '.' for empty; rows left out are empty.
	void Lay(params string[] rows) {
		for (int i = 0; i < 49; i++) {
			char c = i / 7 < rows.Length ? rows[i / 7][i % 7] : '.';
			// Row i / 7 and column i % 7; '3' - '0' gives 3.
			Put(c == '.' ? -1 : c - '0', i);
		}
	}

	// A full board with no line: neighbours differ in every direction.
	void LayFull() {
		// Each cell's value is (3r + c) % 7 + 1. Neighbours differ by 1 across, by 3 down and by 2
		// or 4 on the diagonals, none of them a multiple of 7. For example, cell 24 gets 6.
		Lay(Enumerable.Range(0, 7).Select(r => string.Concat(Enumerable.Range(0, 7).Select(c => (r * 3 + c) % 7 + 1))).ToArray());
	}

	// Cell 48 is walled in, so it has no free path from anywhere.
	void LayWalled(string firstRow) {
		// Cell 48's two neighbours, 41 and 47, hold 2.
		Lay(firstRow, ".......", ".......", ".......", ".......", "......2", ".....2.");
	}

	UISprite Icon(int id) {
		return scene.Cell(id).transform.GetChild(0).GetComponent<UISprite>();
	}

	int Pieces() {
		return board.realMap.Count(v => v != -1);
	}

	// A line of four on the top row, made by the move from 17 to 3.
	void ScoreLine(int movesBefore, int linesBefore = 0) {
		Do("play 1");
		game.Num_move = movesBefore;
		game.Num_line = linesBefore;
		Lay("111....", ".......", "...1...");
		// Cells 0 to 2 hold 1 and cell 17 holds 1; the move puts it on 3, making four in a row.
		Do("drag 17 3");
	}

	void CompleteLevel(int movesBefore) {
		// Starts one line short of NumLineWin, so this line wins the level.
		ScoreLine(movesBefore, game.NumLineWin - 1);
	}

	[Fact]
	public void PlayStartsTheLevel() {
		Do("play 1");
		Assert.False(scene.map.GetComponent<UITweener>().forward);
		Assert.Equal(3, Pieces());
		Assert.Contains("moves 20  level 1", scene.Screen());
		Assert.True(scene.music.isPlaying);
	}

	[Fact]
	public void APickUpMarksCellsWithNoPathAndTheMoveClearsThem() {
		Do("play 1");
		LayWalled("1......");
		Do("tap 0");
		// The walled cell is marked 8, which shows as x from the sprite "O2"; cell 47 beside it
		// prints 2.
		Assert.Equal(8, board.realMap[48]);
		Assert.Contains(" 2 x", scene.Screen());
		Assert.Contains("hand 1", scene.Screen());
		Do("tap 3");
		Assert.Equal(1, board.realMap[3]);
		Assert.DoesNotContain(8, board.realMap);
		// Three laid pieces, at cells 0, 41 and 47, plus three spawned by the move.
		Assert.Equal(3 + 3, Pieces());
		Assert.Equal(19, game.Num_move);
		Assert.Contains("hand -", scene.Screen());
	}

	[Fact]
	public void RefusedAndReturnedDropsCostNoMoveAndSpawnNothing() {
		Do("play 1");
		LayWalled("12.....");
		// The drops go to an occupied cell, to the walled-in cell and back to the cell the piece
		// came from.
		foreach (string drop in new[] { "tap 1", "tap 48", "tap 0" }) {
			Do("tap 0", drop);
			Assert.Equal(1, board.realMap[0]);
			Assert.Equal(4, Pieces());
			Assert.Equal(20, game.Num_move);
			Assert.Contains("hand -", scene.Screen());
		}
	}

	[Fact]
	public void ALineScoresAndPostsTheHighScore() {
		ScoreLine(20);
		Assert.Equal(0, Pieces());
		Assert.Contains("score 4  high", scene.Screen());
		Assert.Equal(19, game.Num_move);
		Assert.Equal(4, PlayerPrefs.GetInt("OldScore"));
		Assert.Equal(4, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(4, LogEventRequest_postscore.board.Last());
	}

	[Theory]
	[InlineData(new[] { 21, 22, 23 }, 4)]
	[InlineData(new[] { 3, 10, 17, 31 }, 10)]
	[InlineData(new[] { 6, 12, 18, 30, 36 }, 18)]
	[InlineData(new[] { 0, 8, 16 }, 4)]
	[InlineData(new[] { 21, 22, 23, 3, 10, 17 }, 28)]
	public void LinesScoreInEachDirectionAndWhereTheyCross(int[] line, int points) {
		Do("play 1");
		Lay();
		// Each line gets the value 5 plus cell 48, which then moves to 24 to close it. The points
		// match cells × (cells − 3): 4 cells give 4, 5 give 10, 6 give 18 and the crossing's 7
		// cells give 28.
		Put(5, line.Append(48).ToArray());
		Do("drag 48 24");
		Assert.Equal(points, game.Score);
		Assert.Equal(0, Pieces());
	}

	[Fact]
	public void ALevelCompletesWithStarsAndNextOpensTheNextLevel() {
		CompleteLevel(7);
		Assert.Contains("popup: Level 1 complete. Score 4, stars 2", scene.Screen());
		// Already level 2's count: 15 + 2 × 5.
		Assert.Equal(25, game.Num_move);
		Do("next");
		// Level 1 keeps its 2 stars, level 2 opens with none and level 3 stays locked.
		Assert.Equal(new[] { 2, -1, 0 }, game.UnlockLV.Take(3));
		Assert.Equal(2, PlayerPrefs.GetInt("Level0"));
		Do("home");
		Assert.Contains("map  1:**-  2:---  3:locked", scene.Screen());
		Assert.DoesNotContain("complete", scene.Screen());
	}

	[Theory]
	[InlineData(3, 0)]
	[InlineData(4, 1)]
	[InlineData(6, 2)]
	[InlineData(11, 3)]
	public void StarsComeFromTheMovesLeft(int movesBefore, int stars) {
		CompleteLevel(movesBefore);
		// Moves before the line's move: 3 give no star and 11 give three.
		Assert.Equal(stars, scene.map.M_stars);
	}

	[Fact]
	public void WithNoMoveLeftAPickUpShowsTheStepPopup() {
		Do("play 1");
		Lay("1......");
		// With no move left the pick-up is refused and the Step popup shows; keep gives back level
		// 1's 20 moves.
		game.Num_move = 0;
		Do("tap 0");
		Assert.Contains("hand -", scene.Screen());
		Assert.Contains("popup: No Step left", scene.Screen());
		Do("keep");
		Assert.Equal(20, game.Num_move);
		Assert.DoesNotContain("popup", scene.Screen());
	}

	[Fact]
	public void AFullBoardEndsTheGameThenHomeAndReplay() {
		Do("play 1");
		game.Score = 9;
		// A full board with no line, so this tap ends the game.
		LayFull();
		Do("tap 24");
		Assert.Contains("popup: Game over. Score 9", scene.Screen());
		Assert.False(scene.music.isPlaying);
		Do("home");
		Assert.Equal(0, Pieces());
		Assert.Contains("score 0", scene.Screen());
		Assert.Contains("map  1:---", scene.Screen());
		Do("replay");
		// Replay brings back the score from before home and a new start of three pieces.
		Assert.Equal(9, game.Score);
		Assert.Equal(3, Pieces());
	}

	[Fact]
	public void UndoBringsBackTheBoardBeforeTheLastTurn() {
		Do("play 1");
		int[] before = (int[])board.realMap.Clone();
		// The first piece moves to the first empty cell and is then undone.
		int from = Array.FindIndex(before, v => v != -1);
		Do("drag " + from + " " + Array.IndexOf(before, -1), "undo");
		Assert.Equal(before, board.realMap);
		Assert.True(Icon(from).enabled);
		Assert.Equal(2, PlayerPrefs.GetInt("Item0"));
		Assert.Contains("undo 2", scene.Screen());
	}

	[Fact]
	public void UndoWrapsAroundTheRingAtBM1And0() {
		Do("play 1");
		// The first undo after play lays row 5 of backupMap, and the next undo lays row 4.
		board.backupMap[5, 10] = 3;
		Do("undo");
		Assert.Equal(3, board.realMap[10]);
		Assert.Equal(1, Pieces());
		board.backupMap[4, 11] = 4;
		Do("undo");
		Assert.Equal(4, board.realMap[11]);
		Assert.Equal(1, Pieces());
	}

	[Theory]
	[InlineData(1, 24, new[] { 24 })]
	[InlineData(2, 6, new[] { 5, 6, 13 })]
	[InlineData(3, 24, new[] { 21, 22, 23, 24, 25, 26, 27 })]
	public void EachPowerUpClearsWhatItNames(int item, int cell, int[] cleared) {
		Do("play 1");
		LayFull();
		Do("item " + item);
		Assert.Contains("power-up item" + item, scene.Screen());
		Do("tap " + cell);
		// Item 2 at corner cell 6 clears only 5, 6 and 13, its cross cut off by the edges; item 3
		// clears all of row 3, cells 21 to 27.
		Assert.Equal(cleared, Enumerable.Range(0, 49).Where(i => board.realMap[i] == -1));
		Assert.All(cleared, i => Assert.False(Icon(i).enabled));
		Assert.Equal(2, PlayerPrefs.GetInt("Item" + item));
		Assert.Contains("power-up -", scene.Screen());
	}

	[Fact]
	public void TheInvitePopupShowsAtFiveMovesLeft() {
		Do("play 1");
		Lay("1......");
		// One move from 6 leaves 5, which shows the invite.
		game.Num_move = 6;
		Do("drag 0 1");
		Assert.Contains("popup: Invite your friends", scene.Screen());
	}

	[Fact]
	public void SavedValuesAreShownAgainAtTheNextStart() {
		// Written before the Scene is built, so Awake reads them; Level1 at -1 is open with no
		// stars, and Level2 is unset and so stays locked.
		PlayerPrefs.SetInt("HighScore", 40);
		PlayerPrefs.SetInt("Item2", 1);
		PlayerPrefs.SetInt("Level0", 3);
		PlayerPrefs.SetInt("Level1", -1);
		string screen = new Scene().Screen();
		Assert.Contains("high 40", screen);
		Assert.Contains("undo 3  one 3  cross 1  row 3", screen);
		Assert.Contains("map  1:***  2:---  3:locked", screen);
	}
}
