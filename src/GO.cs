using UnityEngine;

/// <summary>
/// Scene helpers for Init: sprites made from PNG bytes, the camera's background colour, and the
/// reports of a failed Start or Update, which need no camera.
/// </summary>
public class GO
{
	public static Color Color_bg = new Color(0.1f,0.1f,0.2f);
	static GameObject repStart=null;
	static GameObject repUpdate=null;

	/// <summary>
	/// A clickable sprite gets a BoxCollider, sized to the sprite, for the raycast in Init.Update.
	/// </summary>
	public static GameObject CreateSprite(string name, byte[] image, Vector3 pos, Vector3 scale, bool fClick)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.transform.localScale = scale;
		go.AddComponent<SpriteRenderer>();
		SetSprite(image, go);
		if (fClick==true)
		{
			go.AddComponent<BoxCollider>();
		}
		return go;
	}

	public static void SetSprite(byte[] image, GameObject go)
	{
		Texture2D tex = new Texture2D(2,2);
		tex.LoadImage(image);
		go.GetComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0.0f,0.0f,tex.width,tex.height), new Vector2(0.5f,0.5f), 100.0f);
	}

	public static void ONrepStart()
	{
		repStart=ShowRep(repStart, "repStart", "Start failed", new Vector3(0.0f,0.5f,-3.0f));
	}

	public static void ONrepUpdate()
	{
		repUpdate=ShowRep(repUpdate, "repUpdate", "Update failed", new Vector3(0.0f,-0.5f,-3.0f));
	}

	public static void OFFrepStart()
	{
		if (repStart!=null)
		{
			repStart.SetActive(false);
		}
	}

	public static void OFFrepUpdate()
	{
		if (repUpdate!=null)
		{
			repUpdate.SetActive(false);
		}
	}

	static GameObject ShowRep(GameObject go, string name, string text, Vector3 pos)
	{
		if (go==null)
		{
			go = new GameObject(name);
			go.transform.position = pos;
			go.AddComponent<TextMesh>().text = text;
		}
		go.SetActive(true);
		return go;
	}
}
