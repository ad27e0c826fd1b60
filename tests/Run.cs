using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// One object on the screen, as the start's "show" prints it.
/// </summary>
public record Obj(float x, float y, float z, float sx, float sy, string what);

public class Screen : Dictionary<string,Obj>
{
	public static string[] Balls = {"ball0","ball1","ball2","ball3"};

	/// <summary>
	/// The score as the three digit sprites show it: c2 c1 c0.
	/// </summary>
	public int Score()
	{
		return int.Parse(this["c2"].what.Substring(1)+this["c1"].what.Substring(1)+this["c0"].what.Substring(1));
	}

	/// <summary>
	/// Parked objects wait far outside the field, at x 100.
	/// </summary>
	public static bool Parked(Obj o)
	{
		return o.x>50.0f;
	}
}

/// <summary>
/// The start (stubs/Player) in a process of its own, since Init keeps its state in static fields.
/// </summary>
public class Run : IDisposable
{
	Process p;

	public Run(params string[] args)
	{
		ProcessStartInfo psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet"){RedirectStandardInput=true, RedirectStandardOutput=true};
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		foreach (string a in args)
		{
			psi.ArgumentList.Add(a);
		}
		p=Process.Start(psi);
	}

	public void Send(string commands)
	{
		p.StandardInput.WriteLine(commands);
	}

	/// <summary>
	/// The lines printed up to the command "end", which the start answers as an unknown command.
	/// </summary>
	public List<string> Read()
	{
		Send("end");
		List<string> lines = new List<string>();
		string line;
		while ((line=p.StandardOutput.ReadLine())!=null && line!="unknown command: end")
		{
			lines.Add(line);
		}
		return lines;
	}

	public Screen Show()
	{
		Send("show");
		Screen s = new Screen();
		foreach (string line in Read())
		{
			Match m = Regex.Match(line, @"^(.+) \((\S+), (\S+), (\S+)\) scale \((\S+), (\S+), \S+\) ?(.*)$");
			Func<int,float> f = i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
			s.Add(m.Groups[1].Value, new Obj(f(2), f(3), f(4), f(5), f(6), m.Groups[7].Value));
		}
		return s;
	}

	/// <summary>
	/// Ends the input and returns what the start printed after it, and its exit code.
	/// </summary>
	public (string, int) End()
	{
		p.StandardInput.Close();
		string rest=p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return (rest, p.ExitCode);
	}

	public void Dispose()
	{
		if (!p.HasExited)
		{
			p.Kill();
		}
	}

	/// <summary>
	/// Starts play with the right arrow, then runs a frame at a time. After each frame, step sees
	/// the screen before and after it and gives the commands for the next frame, or null to stop.
	/// False when all four balls were lost or the frames ran out first.
	/// </summary>
	public bool Play(int frames, Func<Screen,Screen,string> step)
	{
		Screen before=Show();
		Send("down RightArrow\nframes 1\nup RightArrow");
		for (int i=0; i<frames; i++)
		{
			Screen now=Show();
			if (Screen.Balls.All(b => Screen.Parked(now[b])))
			{
				return false;
			}
			string commands=step(before, now);
			if (commands==null)
			{
				return true;
			}
			Send(commands+"frames 1");
			before=now;
		}
		return false;
	}

	/// <summary>
	/// The game is random: a player who loses it plays again, three games at most. True when one
	/// game was won.
	/// </summary>
	public static bool Replay(Func<Run,bool> game)
	{
		for (int i=0; i<3; i++)
		{
			using Run run=new Run();
			if (game(run))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Plays as a player would: touches where the falling ball that comes first will meet the
	/// paddle top (y -4.76), reckoned from its last step and the side walls at x ±2.35.
	/// </summary>
	public static string Aim(Screen before, Screen now)
	{
		float tFirst=float.MaxValue;
		string commands="";
		foreach (string b in Screen.Balls)
		{
			Obj a=before[b], c=now[b];
			float vy=c.y-a.y;
			if (Screen.Parked(a) || Screen.Parked(c) || vy>=0.0f)
			{
				continue;
			}
			float t=(c.y+4.76f)/-vy;
			float x=c.x+(c.x-a.x)*t;
			while (x>2.35f || x<-2.35f)
			{
				x = x>0.0f ? 4.7f-x : -4.7f-x;
			}
			if (t<tFirst)
			{
				tFirst=t;
				commands="touch "+((int)(x*100.0f+300.0f)).ToString()+" 100\n";
			}
		}
		return commands;
	}
}
