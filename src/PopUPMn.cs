using UnityEngine;

/// <summary>
/// The popups. Each is an object with a UITweener that shows it and a UILabel for its text; the
/// popup's own buttons close it.
/// </summary>
public class PopUPMn : MonoBehaviour
{
	public GameObject PopOver;
	public GameObject PopLevel;
	public GameObject PopItem;
	public GameObject G_Map;

	public void UIPopOver(int score) {
		Show(PopOver, "Game over. Score " + score);
	}

	/// <summary>
	/// level is the level just completed, 1-based. Map.NextLevel reads it with the stars.
	/// </summary>
	public void UIPoplevel(int level, int score, int stars) {
		Map map = G_Map.GetComponent<Map>();
		map.M_level = level;
		map.M_stars = stars;
		Show(PopLevel, "Level " + level + " complete. Score " + score + ", stars " + stars);
	}

	/// <summary>
	/// name is what ran out; id is the power-up, or -1 for "Step", no move left.
	/// </summary>
	public void UIPopItem(int id, string name) {
		Show(PopItem, "No " + name + " left");
	}

	void Show(GameObject popup, string text) {
		popup.GetComponent<UILabel>().text = text;
		popup.GetComponent<UITweener>().PlayForward();
	}
}
