using UnityEngine;

/// <summary>
/// The game's state. Level is 1-based; NumItem holds the power-ups: 0 undo, 1 one piece, 2 cross,
/// 3 row. UnlockLV per level: 0 locked, -1 unlocked with no stars, k &gt; 0 stars.
/// </summary>
public class G_Manage : MonoBehaviour
{
	public int Level = 1;
	public int Num_line;
	public int NumLineWin = 3;
	public int Num_move;
	public int NumStep;
	public int Score;
	public int HightScore;
	public int[] NumItem = new int[4];
	public int[] UnlockLV = new int[9];

	void Awake() {
		HightScore = PlayerPrefs.GetInt("HighScore");
		for (int i = 0; i < 4; i++) {
			NumItem[i] = PlayerPrefs.GetInt("Item" + i, 3);
		}
		for (int i = 0; i < 9; i++) {
			UnlockLV[i] = PlayerPrefs.GetInt("Level" + i, i == 0 ? -1 : 0);
		}
		Num_move = calculatorStep();
	}

	/// <summary>
	/// Each level allows five moves more than the one before it: 20 on level 1.
	/// </summary>
	public int calculatorStep() {
		NumStep = 15 + Level * 5;
		return NumStep;
	}
}
