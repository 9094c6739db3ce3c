// Stand-in for NGUI: its widgets hold their values and the host lists them; Localization returns
// the key, since the keys are the English text and no translations are written.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1, 1, 1);
	public int depth;
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text;
	public Font trueTypeFont;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 720;
}

public static class Localization
{
	public static string language;

	public static string Get(string key)
	{
		return key;
	}
}
