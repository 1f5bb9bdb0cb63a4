/*
 * Draws a nine-button level map from G_Manage.UnlockLV and copies each value to PlayerPrefs as
 * Level0 to Level8. In UnlockLV, 0 leaves a button locked, -1 shows it unlocked without stars, and
 * a positive value shows that many star sprites. The public methods change UnlockLV or Level,
 * redraw, then restart the board on LZInventoryManager with num_suggest set to Level/3+3.
 */
using UnityEngine;

public class Map : MonoBehaviour {
	public GameObject G_Manage;
	public GameObject G_Matrix;
	public GameObject[] Btm_level = new GameObject[9];
	public int M_level;
	public int M_stars;
	// Use this for initialization
	void Start () {
		Unlocked();
	}
	
	void Unlocked () {		
		for (int i = 0; i < 9; i++)
		{
			int k = G_Manage.transform.GetComponent<G_Manage>().UnlockLV[i];
			if(k!=0){
				Btm_level[i].transform.GetComponent<UISprite>().spriteName = "unlock";
				Btm_level[i].transform.GetChild(3).transform.GetComponent<UILabel>().enabled = true;
				if(k!=-1) {
					// A positive k enables children 0 to k-1 as stars.
					for(int j = 0;j<k;j++){
						Btm_level[i].transform.GetChild(j).transform.GetComponent<UISprite>().enabled = true;
					}
				}
			}
			PlayerPrefs.SetInt("Level"+i.ToString(),k);
		}
	}

	public void NextLevel () {		
		// M_level indexes the level being unlocked, and M_level-1 the finished one, which records
		// M_stars.
		this.G_Manage.transform.GetComponent<G_Manage>().UnlockLV[M_level] = -1;
		this.G_Manage.transform.GetComponent<G_Manage>().UnlockLV[M_level-1] = M_stars;
		Unlocked();
		G_Matrix.transform.GetComponent<LZInventoryManager>().RandomNextColor(this.G_Manage.transform.GetComponent<G_Manage>().Level / 3 + 3);
		G_Matrix.transform.GetComponent<LZInventoryManager>().num_suggest = this.G_Manage.transform.GetComponent<G_Manage>().Level / 3 + 3;
		G_Matrix.transform.GetComponent<LZInventoryManager>().Replay();
	}
	/// <summary>
	/// level is 1-based, hence the index level-1.
	/// </summary>
	public void UnlockLevel (int level) {
		this.G_Manage.transform.GetComponent<G_Manage>().UnlockLV[level-1] = -1;
		this.G_Manage.transform.GetComponent<G_Manage>().Level = level;
		Unlocked();
		loginLevel(level);
	}
	
	public void loginLevel(int level) {
		this.transform.GetComponent<UITweener>().PlayReverse();
		// NotReplay keeps the board and score, and innit then drops new balls.
		G_Matrix.transform.GetComponent<LZInventoryManager>().NotReplay();
		G_Matrix.transform.GetComponent<LZInventoryManager>().RandomNextColor(this.G_Manage.transform.GetComponent<G_Manage>().Level / 3 + 3);
		G_Matrix.transform.GetComponent<LZInventoryManager>().num_suggest = this.G_Manage.transform.GetComponent<G_Manage>().Level / 3 + 3;
		G_Matrix.transform.GetComponent<LZInventoryManager>().innit();
	}

	public void Replaylevel (int level) {
		this.G_Manage.transform.GetComponent<G_Manage>().UnlockLV[level-1] = -1;
		this.G_Manage.transform.GetComponent<G_Manage>().Level = level;
		Unlocked();
		this.transform.GetComponent<UITweener>().PlayReverse();
		G_Matrix.transform.GetComponent<LZInventoryManager>().RandomNextColor(this.G_Manage.transform.GetComponent<G_Manage>().Level / 3 + 3);
		G_Matrix.transform.GetComponent<LZInventoryManager>().num_suggest = this.G_Manage.transform.GetComponent<G_Manage>().Level / 3 + 3;
		// Replay empties the board and restores the score saved under OldScore.
		G_Matrix.transform.GetComponent<LZInventoryManager>().Replay();
	}

	public void playagain() {
		G_Matrix.transform.GetComponent<LZInventoryManager>().Replay();
	}
	// Update is called once per frame
	void Update () {
	
	}
}
