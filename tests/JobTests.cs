/*
 * End-to-end checks of the game, each driving a separate Player process through typed commands and
 * reading the scene back with show. Fixed-input tests cover the scene build, the failure reports,
 * paddle steering and the buttons. The random-play tests use Run.Replay and Run.Play: after each
 * frame, a lambda checks the screen before and after it, then steers with Run.Aim or stops the
 * game. Screen positions map to world units at 0.01 a pixel around (300, 500), so pixel y 965 is
 * world y 4.65, the row of the buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// One test a job of ../shared/jobs.md, each through the start as a player types to it.
/// </summary>
public class JobTests
{
	const string Portal="open URL https://games.example/GP/GamePortal/index.html";
	const string About="open URL https://games.example/Pg/Index/PgF-PgFGP_PopcornAbout-GP";
	/// <summary>
	/// One frame of paddle travel: 3.8 units a second over the stub's 1/60 s frame.
	/// </summary>
	const float Step=3.8f/60.0f;

	/// <summary>
	/// The block keys that are parked (fParked true) or that are in the field (false).
	/// </summary>
	static List<string> Blocks(Screen s, bool fParked)
	{
		return s.Keys.Where(k => k.StartsWith("block") && Screen.Parked(s[k])==fParked).ToList();
	}

	[Fact]
	public void StartBuildsTheScene()
	{
		using Run run=new Run();
		Screen s=run.Show();
		Assert.Equal(new Obj(0.0f,0.0f,-10.0f,1.0f,1.0f,"orthographic SolidColor background (0.1, 0.1, 0.2)"), s["Main Camera"]);
		Assert.Equal(new[]{"backspace","question","refr"}, new[]{"backspace","question","refr"}.Select(k => s[k].what));
		Assert.Equal(new[]{"c2","point","c3"}, new[]{"ver0","ver1","ver2"}.OrderBy(k => s[k].x).Select(k => s[k].what));
		Assert.Equal("panel", s["panel"].what);
		Assert.Equal(new[]{"c0","c0","c0"}, new[]{"c0","c1","c2"}.Select(k => s[k].what));
		Assert.Equal((0.0f,-4.94f), (s["hurl"].x, s["hurl"].y));
		// Before any key is pressed, all four balls wait parked at (100, 10).
		Assert.All(Screen.Balls, b => Assert.Equal((100.0f,10.0f), (s[b].x, s[b].y)));
		Assert.Equal(97, Blocks(s,false).Count);
		Assert.Equal(10, Blocks(s,false).Select(k => s[k].y).Distinct().Count());
	}

	[Fact]
	public void StartWithoutCameraReports()
	{
		using Run run=new Run("--no-camera");
		Screen s=run.Show();
		Assert.Equal("text \"Start failed\"", s["repStart"].what);
		Assert.False(s.ContainsKey("repUpdate"));
		// Without a camera, the frames and inputs make Update fail, which shows the second report.
		run.Send("frames 3\nmousedown 390 965\nframes 2\ndown RightArrow\nframes 2");
		s=run.Show();
		Assert.Equal("text \"Update failed\"", s["repUpdate"].what);
		Assert.True(s.ContainsKey("repStart"));
		Assert.Equal(("",0), run.End());
	}

	/// <summary>
	/// The paddle's centre stays inside x ±2.03: a step that would cross it is dropped.
	/// </summary>
	[Fact]
	public void ArrowsMoveThePaddleInsideTheWalls()
	{
		using Run run=new Run();
		run.Send("down RightArrow\nframes 30");
		Screen s=run.Show();
		// Holding RightArrow for 30 frames moves the paddle 30 steps (about 1.9); the first press
		// also launches the balls.
		Assert.Equal(30*Step, s["hurl"].x, 3);
		Assert.All(Screen.Balls, b => Assert.False(Screen.Parked(s[b])));
		run.Send("frames 30");
		Assert.InRange(run.Show()["hurl"].x, 2.03f-Step, 2.03f);
		run.Send("up RightArrow\ndown LeftArrow\nframes 1\nup LeftArrow\nframes 10");
		Assert.InRange(run.Show()["hurl"].x, 2.03f-2*Step, 2.03f-Step);
		run.Send("down LeftArrow\nframes 120");
		Assert.InRange(run.Show()["hurl"].x, -2.03f, -2.03f+Step);
	}

	[Fact]
	public void MouseAndTouchSetATarget()
	{
		using Run run=new Run();
		// Pixel x 400 is world x 1.0, so the paddle settles near 1.0 and stays put once it is
		// there.
		run.Send("mousedown 400 100\nframes 1\nmouseup\nframes 40");
		Screen s=run.Show();
		Assert.InRange(s["hurl"].x, 0.9f, 1.1f);
		Assert.All(Screen.Balls, b => Assert.True(s[b].x<0.0f));
		run.Send("frames 10");
		Assert.Equal(s["hurl"].x, run.Show()["hurl"].x);
		// Pixel x 50 is world x -2.5, beyond the wall, so the paddle stops at the left limit.
		run.Send("touch 50 100\nframes 90");
		Assert.InRange(run.Show()["hurl"].x, -2.03f, -2.03f+Step);
	}

	/// <summary>
	/// A paddle bounce leaves the ball in place for a frame; then its vertical step is turned back,
	/// 0.02 smaller on the paddle's right side and 0.02 larger on its left (times the speed).
	/// </summary>
	[Fact]
	public void BallsBounceAndAreLost()
	{
		Assert.True(Run.Replay(run =>
		{
			// fFirst marks the launch frame, on which each ball leaves (0, -4.64) by a positive
			// step of 1.02/60 to 1.47/60 on each axis.
			bool fFirst=true, fWall=false, fPaddle=false;
			string lost=null;
			Dictionary<string,float> dxLast=new Dictionary<string,float>(), dyLast=new Dictionary<string,float>(), dyMove=new Dictionary<string,float>();
			if (!run.Play(30000, (before, now) =>
			{
				foreach (string b in Screen.Balls)
				{
					Obj a=before[b], c=now[b];
					if (fFirst)
					{
						Assert.InRange(c.x, 1.02f/60.0f-1e-4f, 1.47f/60.0f+1e-4f);
						Assert.InRange(c.y+4.64f, 1.02f/60.0f-1e-4f, 1.47f/60.0f+1e-4f);
					}
					// A ball is lost only from below the paddle top (y -4.76).
					if (Screen.Parked(c) && !Screen.Parked(a))
					{
						Assert.True(a.y<-4.76f);
						lost ??= b;
					}
					if (Screen.Parked(a) || Screen.Parked(c))
					{
						continue;
					}
					Assert.True(Math.Abs(c.x)<=2.35f && c.y<=4.05f);
					float dx=c.x-a.x, dy=c.y-a.y;
					if (dx!=0.0f && dxLast.ContainsKey(b) && dx*dxLast[b]<0.0f)
					{
						Assert.True(Math.Abs(c.x)>2.2f);
						fWall=true;
					}
					// A paddle bounce is a rise after a frame with no vertical move (dyLast
					// defaults to 1, so a ball with no history never counts) that follows a fall,
					// near the paddle and off its centre.
					if (dy>0.0f && dyLast.GetValueOrDefault(b,1.0f)==0.0f && dyMove.GetValueOrDefault(b)<0.0f && c.y<-4.5f && Math.Abs(c.x-before["hurl"].x)>0.01f)
					{
						float change=Math.Abs(dy)-Math.Abs(dyMove[b]);
						Assert.InRange(c.x>before["hurl"].x ? -change : change, 0.0002f, 0.0014f);
						fPaddle=true;
					}
					if (dx!=0.0f)
					{
						dxLast[b]=dx;
					}
					if (dy!=0.0f)
					{
						dyMove[b]=dy;
					}
					dyLast[b]=dy;
				}
				fFirst=false;
				if (fWall && fPaddle && lost!=null)
				{
					return null;
				}
				// Once a wall bounce and a paddle bounce have been seen, "" stops the aiming so
				// that a ball falls and is lost.
				return fWall && fPaddle ? "" : Run.Aim(before, now);
			}))
			{
				return false;
			}
			run.Send("frames 120");
			// The lost ball stays parked 120 frames later.
			Assert.True(Screen.Parked(run.Show()[lost]));
			return true;
		}));
	}

	/// <summary>
	/// Each frame a ball moves by its own direction times the speed of the table in SetSpeed, picked
	/// by the score before that frame.
	/// </summary>
	[Fact]
	public void BlocksBreakAndTheScoreAndSpeedRise()
	{
		Assert.True(Run.Replay(run =>
		{
			// Speed by score: 0–9 gives 1.0, 10–19 gives 1.2, 20–29 gives 1.4; play stops at 30,
			// so the index never exceeds 2.
			float[] speed={1.0f,1.2f,1.4f};
			Dictionary<string,float> n=new Dictionary<string,float>(), turn=new Dictionary<string,float>();
			return run.Play(30000, (before, now) =>
			{
				List<string> broken=Blocks(before,false).Intersect(Blocks(now,true)).ToList();
				Assert.Equal(now.Score()-before.Score(), broken.Count);
				foreach (string b in Screen.Balls.Where(b => !Screen.Parked(now[b])))
				{
					float dx=Math.Abs(now[b].x-before[b].x), dy=now[b].y-before[b].y;
					if (Screen.Parked(before[b]))
					{
						// A ball leaves from x 0, so on its launch frame |x| × 60 is its own
						// horizontal rate n. For example, with n 1.2 at score 14, each later frame
						// has dx = 1.2 × 1.2 / 60 = 0.024.
						n[b]=Math.Abs(now[b].x)*60.0f;
						continue;
					}
					if (dx!=0.0f)
					{
						Assert.InRange(dx, n[b]*speed[before.Score()/10]/60.0f-1e-4f, n[b]*speed[before.Score()/10]/60.0f+1e-4f);
					}
					if (turn.ContainsKey(b))
					{
						Assert.True(dy*turn[b]<=0.0f);
						turn.Remove(b);
					}
					// A ball within 0.35 in x and 0.15 in y of a block broken this frame must not
					// keep its vertical direction on the next frame.
					if (broken.Any(k => Math.Abs(now[b].x-before[k].x)<0.35f && Math.Abs(now[b].y-before[k].y)<0.15f))
					{
						turn[b]=dy;
					}
				}
				// There must be no more broken blocks in a frame than balls that are next to them.
				Assert.True(broken.Count<=turn.Count);
				return now.Score()>=30 ? null : Run.Aim(before, now);
			});
		}));
	}

	[Fact]
	public void EmptyFieldIsRefilledFromParkedBlocks()
	{
		Assert.True(Run.Replay(run =>
		{
			Screen start=null;
			return run.Play(60000, (before, now) =>
			{
				start ??= before;
				// The score reaches 97 only when every block has broken once, so 97 blocks back in
				// the field means the field was refilled.
				if (now.Score()>=97 && Blocks(now,false).Count==97)
				{
					Assert.Equal(start.Keys.Where(k => k.StartsWith("block")), now.Keys.Where(k => k.StartsWith("block")));
					Assert.All(Blocks(start,false), k => Assert.Equal((start[k].x, start[k].y), (now[k].x, now[k].y)));
					return null;
				}
				return Run.Aim(before, now);
			});
		}));
	}

	[Fact]
	public void RefrRestartsTheGame()
	{
		Assert.True(Run.Replay(run =>
		{
			// The screen before play, which a restart must reproduce exactly.
			Screen start=run.Show();
			if (!run.Play(30000, (before, now) => now.Score()>=20 ? null : Run.Aim(before, now)))
			{
				return false;
			}
			// A target far right is pending when refr is touched; the restart drops it.
			run.Send("touch 550 100\nframes 1\ntouch 390 965\nframes 1");
			Screen s=run.Show();
			// While pressed, refr is shrunk from 1.8 to 1.8/1.3, and it stays so through the touch
			// end and 16 more frames.
			Assert.Equal(1.8f/1.3f, s["refr"].sx, 4);
			run.Send("touchend\nframes 16");
			Assert.Equal(1.8f/1.3f, run.Show()["refr"].sx, 4);
			run.Send("frames 4");
			s=run.Show();
			// Four frames later, after about 0.3 s in all, everything (score, blocks, paddle,
			// balls) matches the start.
			Assert.Equal(start.Values, s.Values);
			run.Send("down LeftArrow\nframes 1");
			s=run.Show();
			// A LeftArrow launch after the restart sends balls left at the score-0 rate.
			Assert.All(Screen.Balls, b => Assert.InRange(-s[b].x*60.0f, 1.02f-1e-3f, 1.47f+1e-3f));
			return true;
		}));
	}

	/// <summary>
	/// A click on a button while the last pressed one is still shrunk (0.3 s) is ignored.
	/// </summary>
	[Fact]
	public void BackspaceOpensThePortal()
	{
		using Run run=new Run();
		// Pixel (100, 965) is the backspace button at world (-2.0, 4.65). The second click, one
		// frame after the first, falls inside the shrink and is ignored.
		run.Send("mousedown 100 965\nframes 1\nmouseup\nmousedown 100 965\nframes 1\nmouseup\nframes 20\nmousedown 100 965\nframes 1\nmouseup\nframes 20\ndown Backspace\nframes 1");
		// There are three openings: the first click, the third click and the key.
		Assert.Equal(Portal+"\n"+Portal+"\n"+Portal+"\n", run.End().Item1);
	}

	[Fact]
	public void QuestionOpensTheAbout()
	{
		using Run run=new Run();
		// Pixel x 250 is world x -0.5, the question button.
		run.Send("mousedown 250 965\nframes 1\nmouseup\nframes 20\ndown Question\nframes 1");
		Assert.Equal(About+"\n"+About+"\n", run.End().Item1);
	}

	[Theory]
	[InlineData("Escape")]
	[InlineData("Q")]
	public void KeyQuits(string key)
	{
		using Run run=new Run();
		run.Send("down "+key+"\nframes 1\nshow");
		// The quit line is the only output: the process exits with code 0 before show runs.
		Assert.Equal(("quit\n",0), run.End());
	}
}
