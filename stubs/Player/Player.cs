// The start, a stand-in for the Unity player: builds the scene (a "Main Camera", left out with
// --no-camera, and an object holding Init), calls Awake and Start, then reads typed commands, one a
// line, until the input ends. Each frame lasts 1/60 s.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class Player
{
	static Init init=null;
	static Dictionary<byte[],string> DicRes = new Dictionary<byte[],string>();

	static void Main(string[] args)
	{
		if (Array.IndexOf(args, "--no-camera")<0)
		{
			new GameObject("Main Camera").AddComponent<Camera>();
		}
		init=new GameObject("Init").AddComponent<Init>();
		foreach (FieldInfo f in typeof(Res).GetFields())
		{
			DicRes[(byte[])f.GetValue(null)]=f.Name;
		}
		Call("Awake");
		Call("Start");
		string line;
		while ((line=Console.ReadLine())!=null)
		{
			if (!Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
			{
				Console.WriteLine("unknown command: "+line);
			}
		}
	}

	static bool Command(string[] w)
	{
		string cmd = w.Length>0 ? w[0] : "";
		float x=0.0f, y=0.0f;
		bool fXY = w.Length==3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
		KeyCode key=KeyCode.Escape;
		bool fKey = w.Length==2 && Enum.TryParse(w[1], out key) && Enum.IsDefined(key);
		if (cmd=="frames" && w.Length==2 && int.TryParse(w[1], out int n))
		{
			for (int i=0; i<n; i++)
			{
				Call("Update");
				Input.NextFrame();
			}
		}
		else if (cmd=="down" && fKey)
		{
			Input.keysDown.Add(key);
		}
		else if (cmd=="up" && fKey)
		{
			Input.keysUp.Add(key);
		}
		else if (cmd=="mousedown" && fXY)
		{
			Input.mousePosition=new Vector3(x,y,0.0f);
			Input.mouseDown=true;
		}
		else if (cmd=="mouseup" && w.Length==1)
		{
			Input.mouseUp=true;
		}
		else if (cmd=="touch" && fXY)
		{
			Input.touch=new Touch(){position=new Vector2(x,y), phase=TouchPhase.Began};
			Input.touchCount=1;
		}
		else if (cmd=="touchend" && w.Length==1)
		{
			Input.touch.phase=TouchPhase.Ended;
		}
		else if (cmd=="show" && w.Length==1)
		{
			Show();
		}
		else
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A line per active object in the order made: name, position, scale, then what it shows.
	/// </summary>
	static void Show()
	{
		foreach (GameObject go in GameObject.all)
		{
			if (!go.activeSelf)
			{
				continue;
			}
			string line=go.name+" "+Num(go.transform.position)+" scale "+Num(go.transform.localScale);
			Camera cam=go.GetComponent<Camera>();
			SpriteRenderer sr=go.GetComponent<SpriteRenderer>();
			TextMesh tm=go.GetComponent<TextMesh>();
			if (cam!=null)
			{
				Color c=cam.backgroundColor;
				line+=(cam.orthographic ? " orthographic " : " perspective ")+cam.clearFlags+" background "+Num(new Vector3(c.r,c.g,c.b));
			}
			if (sr!=null)
			{
				line+=" "+DicRes[sr.sprite.texture.png];
			}
			if (tm!=null)
			{
				line+=" text \""+tm.text+"\"";
			}
			Console.WriteLine(line);
		}
	}

	static string Num(Vector3 v)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:0.#####}, {1:0.#####}, {2:0.#####})", v.x, v.y, v.z);
	}

	/// <summary>
	/// Init's Awake, Start and Update are private, as Unity allows: they are found by name.
	/// </summary>
	static void Call(string name)
	{
		typeof(Init).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(init, null);
	}
}
