using UnityEngine;

/// <summary>
/// Shows the carried piece's sprite on the cursor object. It is not "Cursor_item", whose sprite
/// turned on means a power-up is held.
/// </summary>
public class LZCursor : MonoBehaviour
{
	static LZCursor current;

	void Awake() {
		current = this;
	}

	public static void Set(string spriteName) {
		UISprite sprite = current.GetComponent<UISprite>();
		sprite.spriteName = spriteName;
		sprite.enabled = true;
	}

	public static void Clear() {
		current.GetComponent<UISprite>().enabled = false;
	}
}
