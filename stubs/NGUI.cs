// Stand-in for the NGUI toolkit, which can't be had here: the widgets hold what they show, and
// nothing is drawn. Only the members that the game calls.
using UnityEngine;

public class UIAtlas : MonoBehaviour {
}

public class UISprite : MonoBehaviour {
	public string spriteName;
}

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISlider : MonoBehaviour {
	public float value;
}

// It keeps which way it last played: forward shows, reverse hides.
public class UITweener : MonoBehaviour {
	public bool forward;
	public void PlayForward() { forward = true; }
	public void PlayReverse() { forward = false; }
}

public class TweenPosition : UITweener {
}

public class UIPlaySound : MonoBehaviour {
	public void Play() { GetComponent<AudioSource>().Play(); }
}
