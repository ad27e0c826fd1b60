/*
 * Runs a brick-breaking game in one Unity MonoBehaviour. Start sets up the camera, the buttons, a
 * three-digit score display, the paddle, four balls and the block grid, then leaves play paused.
 * Each frame, Update runs the button press feedback, turns touch, mouse and arrow-key input into
 * paddle motion, moves the balls, tests them against blocks, and rebuilds the grid once it is
 * empty. All state is static and shared. Each ball record keeps a state string in t ("0" waiting
 * to launch, "1" in play, "2" dropped below the panel) and its x and y velocity factors in n and
 * l. Blocks move between an in-play list and a reuse pool parked at heap_pos.
 */
using System;    // Exception
using UnityEngine;
using System.Collections.Generic;    //List

public class Init : MonoBehaviour
{
	/// <summary>
	/// The camera sits 10 units in front of the z = 0 plane, so a point 10 units along a camera ray
	/// lands near that plane; MoveHurl relies on this for pointer targets.
	/// </summary>
	static Vector3 beginCamera=new Vector3(0.0f,0.0f,-10.0f);

	/// <summary>
	/// Arrow-key and pointer flags. Pointer input clears the key flags and key input clears the
	/// pointer flags, so only one way of steering drives the paddle at a time.
	/// </summary>
	static bool fLeft = false;
	static bool fRight = false;
	static bool fMouse = false;
	static bool fTouch = false;
	/// <summary>
	/// Screen position taken when the touch or click began. It is not refreshed while the button is
	/// held.
	/// </summary>
	static Vector3 posTarget = new Vector3(0.0f,0.0f,0.0f);
	/// <summary>
	/// Pending world-space goal for the paddle, held in l as a Vector3. Null means the paddle is
	/// not seeking a point.
	/// </summary>
	static ACL CTarget = null;

	/// <summary>
	/// Digit images indexed by value, so LstCif[7] shows a 7. The counter and SetCount index it
	/// with single characters of a zero-padded number.
	/// </summary>
	public static List<byte[]> LstCif = new List<byte[]>(){Res.c0,Res.c1,Res.c2,Res.c3,Res.c4,Res.c5,Res.c6,Res.c7,Res.c8,Res.c9};
	/// <summary>
	/// Button being shown pressed: k is the object, n the seconds left and l the scale to restore.
	/// While it is non-null, further button clicks are ignored.
	/// </summary>
	static ACL CClick=null;
	/// <summary>
	/// Holds the three digit sprites. SetCount expects LstC[0] to be the units sprite c0 and
	/// LstC[2] the hundreds sprite c2.
	/// </summary>
	static ACL Ccount=null;
	static int count=0;
	
	/// <summary>
	/// Ensures GO.ONrepUpdate is called once, even if Update keeps throwing every frame.
	/// </summary>
	static bool fErrorUpdate=false;	

	/// <summary>
	/// While true, MoveBalls neither launches nor moves balls. Any paddle input sets it false, and
	/// Start and Refr set it true.
	/// </summary>
	static bool stop=false;

	/// <summary>
	/// Parking spot for unused balls and blocks, at x = 100, far outside the panel's x range of
	/// -2.3 to 2.3.
	/// </summary>
	static Vector3 heap_pos=new Vector3(100.0f,10.0f,-1.0f);
	static GameObject hurl=null;
	static Vector3 hurl_startpos=new Vector3(0.0f,-4.94f,-2.0f);
	/// <summary>
	/// Paddle contact width. MoveBall tests half of it, 0.575, on each side of the paddle centre.
	/// </summary>
	static float hurl_width=1.15f;
	static float hurl_speed=3.8f;
	/// <summary>
	/// Play area limits shared by the paddle clamps and the ball bounces.
	/// </summary>
	static float minXPanel=-2.3f;
	static float maxXPanel=2.3f;
	static float minYPanel=-5.0f;
	static float maxYPanel=4.0f;
	/// <summary>
	/// Current ball speed multiplier, picked by SetSpeed from the table below according to count.
	/// </summary>
	static float ball_speed=1.0f;
	static float ball_speed0=1.0f;
	static float ball_speed1=1.2f;
	static float ball_speed2=1.4f;
	static float ball_speed3=1.6f;
	static float ball_speed4=1.8f;
	static float ball_speed5=2.0f;
	static float ball_speed6=2.2f;
	static float ball_speed7=2.4f;
	static float ball_speed8=2.6f;
	static float ball_speed9=2.8f;
	static float ball_speed10=3.0f;
	static float ball_speed11=3.2f;
	static float ball_speed12=3.4f;
	static float ball_speed13=3.6f;
	static float ball_speed14=3.7f;
	static float ball_speed15=3.8f;
	static float ball_speed16=3.9f;
	static float ball_speed17=3.95f;
	/// <summary>
	/// The four balls start as empty records and get their sprites in Start.
	/// </summary>
	static ACL CBall0 = new ACL();	
	static ACL CBall1 = new ACL();
	static ACL CBall2 = new ACL();
	static ACL CBall3 = new ACL();

	static float zBlock=-1.0f;
	/// <summary>
	/// Pool of every block ever created. Entries with t "0" are free to reuse.
	/// </summary>
	static ACL CHeapBlock = new ACL();
	/// <summary>
	/// Blocks currently in play. CheckBlock removes hit blocks and Update refills the grid once
	/// this is empty.
	/// </summary>
	static ACL CLstBlock = new ACL();

	void Awake()
	{
	}

	void Start()
	{
		// Any failure here, including a missing camera from InitCamera, goes to GO.ONrepStart
		// instead of stopping the component.
		try
		{
			InitCamera();

			GO.CreateSprite("backspace" , Res.backspace , new Vector3(-2.0f , 4.65f , -1.0f) , new Vector3(1.8f,1.8f,1.0f), true);
			GO.CreateSprite("question" , Res.question , new Vector3(-0.5f , 4.65f , -1.0f) , new Vector3(1.8f,1.8f,1.0f), true);
			GO.CreateSprite("refr" , Res.refr , new Vector3(0.9f , 4.65f , -1.0f) , new Vector3(1.8f,1.8f,1.0f), true);
			GO.CreateSprite("ver2" , Res.c3 , new Vector3(-1.2f , 4.7f , 0.0f) , new Vector3(0.7f,0.7f,0.0f), false);
			GO.CreateSprite("ver1" , Res.point , new Vector3(-1.28f , 4.7f , 0.0f) , new Vector3(0.7f,0.7f,0.0f), false);
			GO.CreateSprite("ver0" , Res.c2 , new Vector3(-1.36f , 4.7f , 0.0f) , new Vector3(0.7f,0.7f,0.0f), false);


			GO.CreateSprite("panel" , Res.panel , new Vector3(0.0f , -0.35f , 1.0f) , new Vector3(2.8f,3.0f,1.0f), false);

			// Zero-pads the score to three characters, e.g. 0 gives "000", so every digit position
			// has a character to index LstCif with.
			string tcount = System.Convert.ToString(count).PadLeft(3,'0');
			Ccount = new ACL();
			// Digits are stored units first, matching the LstC order SetCount expects: c0 at x 2.0
			// on the right, c2 at x 1.5 on the left.
			Ccount.C = new ACL(){k=GO.CreateSprite("c0" , Init.LstCif[System.Convert.ToInt32(tcount.Substring(2,1))] , new Vector3(2.0f , 4.6f , 0.0f) , new Vector3(1.9f,1.9f,0.0f) , false)};
			Ccount.C = new ACL(){k=GO.CreateSprite("c1" , Init.LstCif[System.Convert.ToInt32(tcount.Substring(1,1))] , new Vector3(1.75f , 4.6f , 0.0f) , new Vector3(1.9f,1.9f,0.0f) , false)};
			Ccount.C = new ACL(){k=GO.CreateSprite("c2" , Init.LstCif[System.Convert.ToInt32(tcount.Substring(0,1))] , new Vector3(1.5f , 4.6f , 0.0f) , new Vector3(1.9f,1.9f,0.0f) , false)};

			hurl=GO.CreateSprite("hurl" , Res.hurl , hurl_startpos , new Vector3(3.0f,4.0f,1.0f) , false);

			// Balls begin parked with state "0", so the first unpaused MoveBalls call launches all
			// of them from above the paddle's start position.
			CBall0 = new ACL(){text="ball0",t="0",k=GO.CreateSprite("ball0" , Res.ball , heap_pos , new Vector3(2.1f,2.1f,1.0f) , false)};
			CBall1 = new ACL(){text="ball1",t="0",k=GO.CreateSprite("ball1" , Res.ball , heap_pos , new Vector3(2.1f,2.1f,1.0f) , false)};
			CBall2 = new ACL(){text="ball2",t="0",k=GO.CreateSprite("ball2" , Res.ball , heap_pos , new Vector3(2.1f,2.1f,1.0f) , false)};
			CBall3 = new ACL(){text="ball3",t="0",k=GO.CreateSprite("ball3" , Res.ball , heap_pos , new Vector3(2.1f,2.1f,1.0f) , false)};

			CreateLstBlock();

			// Play waits until the first paddle input clears this.
			stop=true;	
		}		
		catch
		{
			GO.ONrepStart();
		}
	}

	void Update()
	{
		try
		{

			// Counts down the press feedback. When the 0.3 s run out, the original scale saved in
			// l is restored.
			if (CClick!=null)
			{
				float t = (float)CClick.n; 
				t-=Time.deltaTime;
				if (t>0.0f)
				{
					CClick.n = t;
				}
				else
				{
					(CClick.k as GameObject).transform.localScale=(Vector3)CClick.l;
					CClick=null;
				}
			}

			// Touch takes priority over the mouse. Only the first touch is read, and only its
			// Began phase raycasts for a button.
			if (Input.touchCount > 0)
			{
				TouchPhase p = Input.GetTouch(0).phase;
				if (p == TouchPhase.Began)
				{
					posTarget=Input.GetTouch(0).position;
					fTouch=true;
					RaycastHit hit;
					if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out hit))
					{
						OnClick(hit.collider.gameObject);
					}
				}
				else if (p == TouchPhase.Ended)
				{
					fTouch=false;
				}
			}
			else if (Input.GetMouseButtonDown(0))
			{
				posTarget=Input.mousePosition;
				fMouse=true;
				RaycastHit hit;
				if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
				{
					OnClick(hit.collider.gameObject);
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				fMouse=false;
			}
			// Escape, Q, Backspace, Question and Right arrow form one else-if chain, so only the
			// first of them pressed this frame is handled. Left arrow is tested separately.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Escape();
			}	
			else if (Input.GetKeyDown(KeyCode.Q))
			{
				Quit();
			}
			else if (Input.GetKeyDown(KeyCode.Backspace))
			{
				Backspace();
			}
			else if (Input.GetKeyDown(KeyCode.Question))
			{
				Question();
			}
			else if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				fRight=true;
			}
			if (Input.GetKeyDown(KeyCode.LeftArrow))
			{
				fLeft=true;
			}

			if (Input.GetKeyUp(KeyCode.RightArrow))
			{
				fRight=false;
			}
			if (Input.GetKeyUp(KeyCode.LeftArrow))
			{
				fLeft=false;
			}

			// The paddle is moved before the balls so that MoveBall tests against this frame's
			// paddle position. Blocks are checked after the balls have moved.
			MoveHurl();
			ToTarget();
			MoveBalls();
			CheckBallsBlock();

			// Refills the grid once all blocks are gone while play is running. The ball test keeps
			// this from running while every ball is still waiting in state "0".
			if (stop==false)
			{
				if (CBall0.t!="0" || CBall1.t!="0" || CBall2.t!="0" || CBall3.t!="0")
				{
					if (CLstBlock.LstC.Count==0)
					{
						CreateLstBlock();
					}
				}
			}
		}
		catch
		{
			// Only the first exception is reported; later ones are swallowed silently.
			if (fErrorUpdate==false)
			{
				GO.ONrepUpdate();
				fErrorUpdate=true;
			}
		}
	}

	/// <summary>
	/// Dispatches by object name. Objects other than the three buttons are ignored, as are clicks
	/// made while a press animation is still running.
	/// </summary>
	static void OnClick(GameObject goClick)
	{
		if (goClick.name=="backspace")
		{
			if (CClick==null)
			{
				OnClickSetScale(goClick);
				Backspace();
			}
		}
		else if (goClick.name=="question")
		{
			if (CClick==null)
			{
				OnClickSetScale(goClick);
				Question();
			}
		}
		else if (goClick.name=="refr")
		{
			if (CClick==null)
			{
				OnClickSetScale(goClick);
				Refr();
			}
		}
		return;
	}

	static void OnClickSetScale(GameObject goClick)
	{
		Vector3 scale_new=goClick.transform.localScale;
		// Shrinks x and y by a factor of 1.3, e.g. 1.8 becomes about 1.385. The z component is set
		// from the old y.
		goClick.transform.localScale=new Vector3(scale_new.x/1.3f,scale_new.y/1.3f,scale_new.y);
		// The unshrunk scale is saved in l so Update can restore it after 0.3 s.
		CClick=new ACL(){k=goClick , n = 0.3f , l = scale_new};
	}

	/// <summary>
	/// Lays out 97 block positions in ten rows from y 4.0 down to 2.2. Rows of ten use x steps of
	/// 0.45 and leave a gap at x = 0. Rows of nine are centred on 0 with steps of 0.5.
	/// </summary>
	static void CreateLstBlock()
	{
		List<Vector3> LstPos = new List<Vector3>();
		LstPos.Add(new Vector3(-2.20f,4.0f,zBlock));
		LstPos.Add(new Vector3(-1.75f,4.0f,zBlock));
		LstPos.Add(new Vector3(-1.3f,4.0f,zBlock));
		LstPos.Add(new Vector3(-0.85f,4.0f,zBlock));
		LstPos.Add(new Vector3(-0.4f,4.0f,zBlock));
		LstPos.Add(new Vector3(0.4f,4.0f,zBlock));
		LstPos.Add(new Vector3(0.85f,4.0f,zBlock));
		LstPos.Add(new Vector3(1.3f,4.0f,zBlock));
		LstPos.Add(new Vector3(1.75f,4.0f,zBlock));
		LstPos.Add(new Vector3(2.20f,4.0f,zBlock));

		LstPos.Add(new Vector3(-2.00f,3.8f,zBlock));
		LstPos.Add(new Vector3(-1.5f,3.8f,zBlock));
		LstPos.Add(new Vector3(-1.0f,3.8f,zBlock));
		LstPos.Add(new Vector3(-0.5f,3.8f,zBlock));
		LstPos.Add(new Vector3(0.0f,3.8f,zBlock));
		LstPos.Add(new Vector3(0.5f,3.8f,zBlock));
		LstPos.Add(new Vector3(1.0f,3.8f,zBlock));
		LstPos.Add(new Vector3(1.5f,3.8f,zBlock));
		LstPos.Add(new Vector3(2.0f,3.8f,zBlock));

		LstPos.Add(new Vector3(-2.20f,3.6f,zBlock));
		LstPos.Add(new Vector3(-1.75f,3.6f,zBlock));
		LstPos.Add(new Vector3(-1.3f,3.6f,zBlock));
		LstPos.Add(new Vector3(-0.85f,3.6f,zBlock));
		LstPos.Add(new Vector3(-0.4f,3.6f,zBlock));
		LstPos.Add(new Vector3(0.4f,3.6f,zBlock));
		LstPos.Add(new Vector3(0.85f,3.6f,zBlock));
		LstPos.Add(new Vector3(1.3f,3.6f,zBlock));
		LstPos.Add(new Vector3(1.75f,3.6f,zBlock));
		LstPos.Add(new Vector3(2.20f,3.6f,zBlock));

		LstPos.Add(new Vector3(-2.20f,3.4f,zBlock));
		LstPos.Add(new Vector3(-1.75f,3.4f,zBlock));
		LstPos.Add(new Vector3(-1.3f,3.4f,zBlock));
		LstPos.Add(new Vector3(-0.85f,3.4f,zBlock));
		LstPos.Add(new Vector3(-0.4f,3.4f,zBlock));
		LstPos.Add(new Vector3(0.4f,3.4f,zBlock));
		LstPos.Add(new Vector3(0.85f,3.4f,zBlock));
		LstPos.Add(new Vector3(1.3f,3.4f,zBlock));
		LstPos.Add(new Vector3(1.75f,3.4f,zBlock));
		LstPos.Add(new Vector3(2.20f,3.4f,zBlock));

		LstPos.Add(new Vector3(-2.20f,3.2f,zBlock));
		LstPos.Add(new Vector3(-1.75f,3.2f,zBlock));
		LstPos.Add(new Vector3(-1.3f,3.2f,zBlock));
		LstPos.Add(new Vector3(-0.85f,3.2f,zBlock));
		LstPos.Add(new Vector3(-0.4f,3.2f,zBlock));
		LstPos.Add(new Vector3(0.4f,3.2f,zBlock));
		LstPos.Add(new Vector3(0.85f,3.2f,zBlock));
		LstPos.Add(new Vector3(1.3f,3.2f,zBlock));
		LstPos.Add(new Vector3(1.75f,3.2f,zBlock));
		LstPos.Add(new Vector3(2.20f,3.2f,zBlock));

		LstPos.Add(new Vector3(-2.00f,3.0f,zBlock));
		LstPos.Add(new Vector3(-1.5f,3.0f,zBlock));
		LstPos.Add(new Vector3(-1.0f,3.0f,zBlock));
		LstPos.Add(new Vector3(-0.5f,3.0f,zBlock));
		LstPos.Add(new Vector3(0.0f,3.0f,zBlock));
		LstPos.Add(new Vector3(0.5f,3.0f,zBlock));
		LstPos.Add(new Vector3(1.0f,3.0f,zBlock));
		LstPos.Add(new Vector3(1.5f,3.0f,zBlock));
		LstPos.Add(new Vector3(2.0f,3.0f,zBlock));

		LstPos.Add(new Vector3(-2.00f,2.8f,zBlock));
		LstPos.Add(new Vector3(-1.5f,2.8f,zBlock));
		LstPos.Add(new Vector3(-1.0f,2.8f,zBlock));
		LstPos.Add(new Vector3(-0.5f,2.8f,zBlock));
		LstPos.Add(new Vector3(0.0f,2.8f,zBlock));
		LstPos.Add(new Vector3(0.5f,2.8f,zBlock));
		LstPos.Add(new Vector3(1.0f,2.8f,zBlock));
		LstPos.Add(new Vector3(1.5f,2.8f,zBlock));
		LstPos.Add(new Vector3(2.0f,2.8f,zBlock));

		LstPos.Add(new Vector3(-2.20f,2.6f,zBlock));
		LstPos.Add(new Vector3(-1.75f,2.6f,zBlock));
		LstPos.Add(new Vector3(-1.3f,2.6f,zBlock));
		LstPos.Add(new Vector3(-0.85f,2.6f,zBlock));
		LstPos.Add(new Vector3(-0.4f,2.6f,zBlock));
		LstPos.Add(new Vector3(0.4f,2.6f,zBlock));
		LstPos.Add(new Vector3(0.85f,2.6f,zBlock));
		LstPos.Add(new Vector3(1.3f,2.6f,zBlock));
		LstPos.Add(new Vector3(1.75f,2.6f,zBlock));
		LstPos.Add(new Vector3(2.20f,2.6f,zBlock));

		LstPos.Add(new Vector3(-2.20f,2.4f,zBlock));
		LstPos.Add(new Vector3(-1.75f,2.4f,zBlock));
		LstPos.Add(new Vector3(-1.3f,2.4f,zBlock));
		LstPos.Add(new Vector3(-0.85f,2.4f,zBlock));
		LstPos.Add(new Vector3(-0.4f,2.4f,zBlock));
		LstPos.Add(new Vector3(0.4f,2.4f,zBlock));
		LstPos.Add(new Vector3(0.85f,2.4f,zBlock));
		LstPos.Add(new Vector3(1.3f,2.4f,zBlock));
		LstPos.Add(new Vector3(1.75f,2.4f,zBlock));
		LstPos.Add(new Vector3(2.20f,2.4f,zBlock));

		LstPos.Add(new Vector3(-2.20f,2.2f,zBlock));
		LstPos.Add(new Vector3(-1.75f,2.2f,zBlock));
		LstPos.Add(new Vector3(-1.3f,2.2f,zBlock));
		LstPos.Add(new Vector3(-0.85f,2.2f,zBlock));
		LstPos.Add(new Vector3(-0.4f,2.2f,zBlock));
		LstPos.Add(new Vector3(0.4f,2.2f,zBlock));
		LstPos.Add(new Vector3(0.85f,2.2f,zBlock));
		LstPos.Add(new Vector3(1.3f,2.2f,zBlock));
		LstPos.Add(new Vector3(1.75f,2.2f,zBlock));
		LstPos.Add(new Vector3(2.20f,2.2f,zBlock));

		FromHeapLstBlock(LstPos);
		return;
	}

	/// <summary>
	/// Only balls in state "1" can hit blocks. Waiting and dropped balls are skipped.
	/// </summary>
	static void CheckBallsBlock()
	{
		if (CBall0.t=="1")
		{
			CheckBlock(CBall0);
		}
		if (CBall1.t=="1")
		{
			CheckBlock(CBall1);
		}
		if (CBall2.t=="1")
		{
			CheckBlock(CBall2);
		}
		if (CBall3.t=="1")
		{
			CheckBlock(CBall3);
		}
		return;
	}

	static void CheckBlock(ACL CBall)	//АКТИВЕН CBall
	{
		// A block counts as hit when the ball centre lies within 0.35 of it in x and 0.15 in y. At
		// most one block is taken per ball per frame.
		Vector3 posBall=(CBall.k as GameObject).transform.position;
		foreach(ACL v in CLstBlock.LstC)	//ПАССИВЕН v БЛОК
		{
			Vector3 pos = (v.k as GameObject).transform.position;
			if ((pos.x-0.35f)<posBall.x && (pos.x+0.35f)>posBall.x && (pos.y-0.15f)<posBall.y && (pos.y+0.15f)>posBall.y)	//	ЭТО НАШ БЛОК
			{
				// Only the vertical factor flips, so a side hit still bounces the ball back
				// vertically.
				CBall.l=-(float)CBall.l;	//	ПОМЕНЯЛИ НАПРАВЛЕНИЕ МЯЧИКА
				v.t="0";	//БЛОК ВЫШЕЛ ИЗ ИГРЫ
				(v.k as GameObject).transform.position = heap_pos;
				// The list is changed during the foreach. The break below leaves the loop at once,
				// before the enumerator can be advanced over the changed list.
				CLstBlock.LstC.Remove(v);
				count++;
				// Each hit updates the displayed score and may raise the ball speed tier.
				SetCount();
				SetSpeed();
				break;
			}
		}
	}

	//ДЕМЕД БЛОКИ В ИГРУ
	static void FromHeapLstBlock(List<Vector3> LstPos)
	{
	 	// Pulls one block from the pool for each position and appends it to the in-play list
	 	// through CLstBlock.C.
	 	foreach(Vector3 v in LstPos)
		{
			CLstBlock.C=FromHeapBlock(v);
		}
		return;
	}

	/// <summary>
	/// Reuses the first pooled block whose state is "0". Only if none is free does it create a new
	/// sprite, named after the pool's current size, e.g. "block97" when 97 already exist.
	/// </summary>
	static ACL FromHeapBlock(Vector3 pos)
	 {
		foreach(ACL v in CHeapBlock.LstC)
		{
			if (v.t=="0")
			{
				v.t="1";
				(v.k as GameObject).transform.position = pos;
				return v;
			}
		}
		return CHeapBlock.C = new ACL(){text="block"+CHeapBlock.LstC.Count.ToString() , t="1" , k = GO.CreateSprite("block"+CHeapBlock.LstC.Count.ToString() , Res.block , pos , new Vector3(1.9f,2.0f,1.0f) , false)};
	}
	//УЛИНУТЬ БЛОКИ ИЗ ИГРЫ В КУЧУ
	static void LstBlockToHeap()
	{
		// Returns every in-play block to the pool: it marks each one free, parks it at heap_pos,
		// then empties the in-play list.
		foreach(ACL v in CLstBlock.LstC)
		{
			v.t="0";
			(v.k as GameObject).transform.position = heap_pos;
		}
		CLstBlock.LstC.Clear();
	}

	/// <summary>
	/// Pointer input only sets a target, which ToTarget then follows. Arrow keys move the paddle
	/// directly and cancel any target. Both ways of steering unpause the game.
	/// </summary>
	static void MoveHurl()
	{
		if (fTouch==true)
		{
			// The target is recomputed every frame from the press-time screen position, so holding
			// the button keeps the paddle heading to that same point.
			CTarget=new ACL(){l=Camera.main.ScreenPointToRay(posTarget).GetPoint(10.0f)};
			fRight=false;
			fLeft=false;
			stop=false;
			return;
		}
		else if (fMouse==true)
		{
			CTarget=new ACL(){l=Camera.main.ScreenPointToRay(posTarget).GetPoint(10.0f)};
			fRight=false;
			fLeft=false;
			stop=false;
			return;
		}
		else if (fRight==true || fLeft==true)
		{
			// Each frame the paddle moves j = deltaTime * 3.8, e.g. 0.076 at 0.02 s. A step is
			// skipped if it would bring the paddle within 0.27 of a panel edge, i.e. beyond ±2.03.
			Vector3 pos=hurl.transform.position;
			float j = Time.deltaTime * hurl_speed;
			if (fRight==true)
			{
				if (pos.x+j<(maxXPanel-0.27f))
				{
					pos.x += j;
				}
				fTouch=false;
				fMouse=false;
				CTarget=null;
				stop = false;
			}
			if (fLeft==true)
			{
				if (pos.x-j>(minXPanel+0.27f))
				{
					pos.x -= j;
				}
				fTouch=false;
				fMouse=false;
				CTarget=null;
				stop = false;
			}
			hurl.transform.position=pos;
		}
	}

	/// <summary>
	/// Steps the paddle toward CTarget's x. It gives up at the ±2.03 limits and stops once within
	/// 0.1 of the target. At 0.02 s a step is 0.076, which is narrower than that 0.2-wide window,
	/// so the paddle settles instead of jumping across it.
	/// </summary>
	static void ToTarget()
	{
		if (CTarget==null)
		{
			return;
		}
		Vector3 pos=hurl.transform.position;
		Vector3 target=(Vector3)CTarget.l;
		float j = Time.deltaTime * hurl_speed;
		if (pos.x<target.x)
		{
			if (pos.x+j<(maxXPanel-0.27f))
			{
				pos.x += j;
			}
			else
			{
				CTarget=null;
			}
		}
		if (pos.x>target.x)
		{
			if (pos.x-j>(minXPanel+0.27f))
			{
				pos.x -= j;
			}
			else
			{
				CTarget=null;
			}
		}
		hurl.transform.position=pos;
		if (pos.x<(target.x+0.1f) && pos.x>(target.x-0.1f))
		{
			CTarget=null;
		}
	}

	/// <summary>
	/// Any ball in state "0" is launched from 0.3 above the paddle's start position with random
	/// factors from 1.02 to 1.47. It goes right if the Right arrow is held and left otherwise,
	/// always upward. Then every ball is moved.
	/// </summary>
	static void MoveBalls()
	{
		if (stop==true)
		{
			return;
		}
		if (CBall0.t=="0")
		{
			CBall0.t="1";
			if (fRight==true)
			{
				CBall0.n=UnityEngine.Random.Range(1.02f , 1.47f);
				CBall0.l=UnityEngine.Random.Range(1.02f , 1.47f);
			}
			else
			{
				CBall0.n=-UnityEngine.Random.Range(1.02f , 1.47f);
				CBall0.l=UnityEngine.Random.Range(1.02f , 1.47f);
			}
			(CBall0.k as GameObject).transform.position = new Vector3(hurl_startpos.x,hurl_startpos.y+0.3f,hurl_startpos.z);
		}
		MoveBall(CBall0);

		if (CBall1.t=="0")
		{
			CBall1.t="1";
			if (fRight==true)
			{
				CBall1.n=UnityEngine.Random.Range(1.02f , 1.47f);
				CBall1.l=UnityEngine.Random.Range(1.02f , 1.47f);
			}
			else
			{
				CBall1.n=-UnityEngine.Random.Range(1.02f , 1.47f);
				CBall1.l=UnityEngine.Random.Range(1.02f , 1.47f);
			}
			(CBall1.k as GameObject).transform.position = new Vector3(hurl_startpos.x,hurl_startpos.y+0.3f,hurl_startpos.z);
		}
		MoveBall(CBall1);

		if (CBall2.t=="0")
		{
			CBall2.t="1";
			if (fRight==true)
			{
				CBall2.n=UnityEngine.Random.Range(1.02f , 1.47f);
				CBall2.l=UnityEngine.Random.Range(1.02f , 1.47f);
			}
			else
			{
				CBall2.n=-UnityEngine.Random.Range(1.02f , 1.47f);
				CBall2.l=UnityEngine.Random.Range(1.02f , 1.47f);
			}
			(CBall2.k as GameObject).transform.position = new Vector3(hurl_startpos.x,hurl_startpos.y+0.3f,hurl_startpos.z);
		}
		MoveBall(CBall2);

		if (CBall3.t=="0")
		{
			CBall3.t="1";
			if (fRight==true)
			{
				CBall3.n=UnityEngine.Random.Range(1.02f , 1.47f);
				CBall3.l=UnityEngine.Random.Range(1.02f , 1.47f);
			}
			else
			{
				CBall3.n=-UnityEngine.Random.Range(1.02f , 1.47f);
				CBall3.l=UnityEngine.Random.Range(1.02f , 1.47f);
			}
			(CBall3.k as GameObject).transform.position = new Vector3(hurl_startpos.x,hurl_startpos.y+0.3f,hurl_startpos.z);
		}
		MoveBall(CBall3);

		return;
	}

	/// <summary>
	/// Moves the ball by j = deltaTime * ball_speed times its factors, e.g. 0.02 * 1.0 * 1.2 =
	/// 0.024 in x. On a wall bounce or a paddle bounce the new position is not stored, so the ball
	/// stays where it was for that frame.
	/// </summary>
	static void MoveBall(ACL CBall)
	{
		GameObject go = (CBall.k as GameObject);
		Vector3 pos = go.transform.position;
		float j = Time.deltaTime * ball_speed;
		pos.x+=j*(float)CBall.n;
		pos.y+=j*(float)CBall.l;

		
		// Walls lie 0.05 beyond the panel on the sides and top. When both x and y pass a limit in
		// the same frame, only the x factor is flipped.
		if (pos.x > (maxXPanel+0.05f) || pos.x < (minXPanel-0.05f) || pos.y > (maxYPanel+0.05f) || pos.y < (minYPanel-0.5f))
		{
			if (pos.x > (maxXPanel+0.05f))
			{
				CBall.n=-(float)CBall.n;
			}
			else if (pos.y > (maxYPanel+0.05f))
			{
				CBall.l=-(float)CBall.l;
			}
			//пропустили
			if (pos.x < (minXPanel-0.05f))
			{
				CBall.n=-(float)CBall.n;
			}
			else if (pos.y < minYPanel)
			{
				CBall.t="2";
				go.transform.position = heap_pos;
			}
		}
		else
		{
			Vector3 posHurl=hurl.transform.position;
			// Paddle zone: within 0.575 of the paddle centre in x and below 0.18 above the paddle
			// in y.
			if (pos.y < posHurl.y+0.18f && pos.x<posHurl.x+(hurl_width/2.0f) && pos.x>posHurl.x-(hurl_width/2.0f))
			{
				// A ball more than two steps below the contact line entered from the side, so it
				// keeps moving instead of bouncing.
				if (pos.y < posHurl.y+0.18f-(2.0f*j))
				{
					go.transform.position = pos;
				}
				else
				{
				// Reverses the vertical factor with a small change. A ball falling at -1.2 leaves
				// at 1.18 if it hit right of centre, and at 1.22 if it hit left of centre.
				if (pos.x>posHurl.x)
				{
					CBall.l=-( (float)CBall.l + 0.02f);
				}
				else
				{
					CBall.l=-( (float)CBall.l - 0.02f);
				}

				}
			}
			else
			{
				go.transform.position = pos;
			}
		}
		return;
	}

	/// <summary>
	/// Picks a speed tier from the score. Tiers are 10 points wide below 100, 50 points wide up to
	/// 400, then 100 wide, e.g. a score of 25 gives 1.4 and 120 gives 3.0.
	/// </summary>
	static void SetSpeed()
	{
		if (count<10)
		{
			ball_speed=ball_speed0;
		}
		else if (count<20)
		{
			ball_speed=ball_speed1;
		}
		else if (count<30)
		{
			ball_speed=ball_speed2;
		}
		else if (count<40)
		{
			ball_speed=ball_speed3;
		}
		else if (count<50)
		{
			ball_speed=ball_speed4;
		}
		else if (count<60)
		{
			ball_speed=ball_speed5;
		}
		else if (count<70)
		{
			ball_speed=ball_speed6;
		}
		else if (count<80)
		{
			ball_speed=ball_speed7;
		}
		else if (count<90)
		{
			ball_speed=ball_speed8;
		}
		else if (count<100)
		{
			ball_speed=ball_speed9;
		}
		else if (count<150)
		{
			ball_speed=ball_speed10;
		}
		else if (count<200)
		{
			ball_speed=ball_speed11;
		}
		else if (count<250)
		{
			ball_speed=ball_speed12;
		}
		else if (count<300)
		{
			ball_speed=ball_speed13;
		}
		else if (count<350)
		{
			ball_speed=ball_speed14;
		}
		else if (count<400)
		{
			ball_speed=ball_speed15;
		}
		else if (count<500)
		{
			ball_speed=ball_speed16;
		}
		else
		{
			ball_speed=ball_speed17;
		}
	}

	/// <summary>
	/// Escape and Q both quit the application.
	/// </summary>
	static void Escape()
	{
		Application.Quit();
	}

	static void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// The Backspace and question mark buttons and keys each open a fixed web page.
	/// </summary>
	static void Backspace()
	{
		Application.OpenURL("https://games.example/GP/GamePortal/index.html");
	}

	static void Question()
	{
		Application.OpenURL("https://games.example/Pg/Index/PgF-PgFGP_PopcornAbout-GP");
	}

	/// <summary>
	/// Puts the game back to its opening layout: it clears input, returns blocks to the pool, parks
	/// the balls with cleared factors in state "0", rebuilds the grid and zeroes the score.
	/// </summary>
	static void Refr()
	{
		fMouse=false;
		fTouch=false;	
		CTarget=null;
		GO.OFFrepStart();
		GO.OFFrepUpdate();

		LstBlockToHeap();
		hurl.transform.position=hurl_startpos;

		(CBall0.k as GameObject).transform.position = heap_pos;
		CBall0.n=null;
		CBall0.l=null;
		CBall0.t="0";

		(CBall1.k as GameObject).transform.position = heap_pos;
		CBall1.n=null;
		CBall1.l=null;
		CBall1.t="0";

		(CBall2.k as GameObject).transform.position = heap_pos;
		CBall2.n=null;
		CBall2.l=null;
		CBall2.t="0";

		(CBall3.k as GameObject).transform.position = heap_pos;
		CBall3.n=null;
		CBall3.l=null;
		CBall3.t="0";

		CreateLstBlock();

		count=0;
		SetCount();
		SetSpeed();

		// Pauses again, so the balls relaunch only after the next paddle input.
		stop=true;	
	}

	static void SetCount()
	{
		// The score is capped at 999 for display, so every value fits the three digit sprites,
		// e.g. 1200 shows as "999".
		string t = System.Convert.ToString(System.Math.Min(count,999)).PadLeft(3,'0');
		GO.SetSprite( Init.LstCif[System.Convert.ToInt32(t.Substring(0,1))]  , Ccount.LstC[2].k as GameObject);
		GO.SetSprite( Init.LstCif[System.Convert.ToInt32(t.Substring(1,1))]  , Ccount.LstC[1].k as GameObject);
		GO.SetSprite( Init.LstCif[System.Convert.ToInt32(t.Substring(2,1))]  , Ccount.LstC[0].k as GameObject);
	}

	/// <summary>
	/// Throws if no object named "Main Camera" exists; Start catches it. The camera is set to
	/// orthographic with a solid background colour.
	/// </summary>
	static void InitCamera()
	{
		GameObject goCamera = GameObject.Find( "Main Camera");
		if (goCamera == null)
		    throw new System.Exception("Camera is absent");

		goCamera.isStatic = true;
		goCamera.transform.position = beginCamera;
		Camera cam = goCamera.GetComponent<Camera>();
		cam.orthographic = true;
		cam.clearFlags = CameraClearFlags.SolidColor;
		cam.backgroundColor = GO.Color_bg;
	}   
}
