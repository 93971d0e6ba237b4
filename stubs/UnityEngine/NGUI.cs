// Stand-in for NGUI, written from the scripts' calls: the widgets keep the values set on them
// and draw nothing; a UIButton's click runs the handler wired to it, as NGUI's inspector does.
using System;
using UnityEngine;

public static class Localization {
	public static string language = "English";
}

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 20;
}

public class UISprite : UIWidget {
	public string spriteName = "";
}

public class UISlider : MonoBehaviour {
	public float value;
}

public class UIToggle : MonoBehaviour {
	public bool value;
}

public class UIButton : MonoBehaviour {
	/// <summary>
	/// The button whose click is being handled.
	/// </summary>
	public static UIButton current;
	public bool isEnabled = true;
	public Action onClick;

	/// <summary>
	/// A tap on the button; a disabled button does nothing.
	/// </summary>
	public void OnClick() {
		if (!isEnabled) return;
		current = this;
		try {
			if (onClick != null) onClick();
		} finally {
			current = null;
		}
	}
}

/// <summary>
/// Tweens are not animated here: playing forward ends at once.
/// </summary>
public class UITweener : MonoBehaviour {
	public int tweenGroup;
	public float tweenFactor;

	public void ResetToBeginning() { tweenFactor = 0f; }

	public void PlayForward() { tweenFactor = 1f; }
}
