/*
 * Routes mouse and touch input to registered Control components. Each Update reads Unity input,
 * hit-tests on press to pick a current control and a scroll target, then sends begin, move, slide,
 * click, wheel and end events; release calls OnEnd and clears both targets. A press also moves
 * focus to the hit control. As a static class it needs some caller to run Update every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Evrerel.Interface;

public static class MouseManager
{
	private static List<Control> _controls=new List<Control>();
	private static Control _currentControl=null;
	private static Control _scrolledControl=null;
	private static Control _focusControl=null;
	/// <summary>
	/// The last two single-pointer positions, oldest first.
	/// </summary>
	private static List<Vector2> mousePos=new List<Vector2>();
	private static List<Vector2[]> mousePos2=new List<Vector2[]>();
	/// <summary>
	/// Position at the start of the current press, used for clicks and Track.
	/// </summary>
	private static Vector2 beginPos=Vector2.zero;
	
	/// <summary>
	/// OnLoseFocus is skipped when the new control is the focused one or one of its descendants,
	/// found by walking up from the new control's transform.
	/// </summary>
	public static void SetFocus(Control control)
	{
		if (_focusControl!=null)
		{
			bool found=false;
			if (control!=null)
			{
				Transform tr=control.transform;
				while(true)
				{
					if (tr==_focusControl.transform)
					{
						found=true;
						break;
					}
					if (tr.parent==null)
						break;
					tr=tr.parent;
				}
			}
			if (!found)
			{
				_focusControl.OnLoseFocus();
			}
		}
		_focusControl=control;
	}
	
	public static Control CurrentControl
	{
		get
		{
			return _currentControl;
		}
	}
	public static Control ScrolledControl
	{
		get
		{
			return _scrolledControl;
		}
	}
	
	/// <summary>
	/// Keeps controls that accept mouse input, are active, contain pos and are at least half
	/// opaque. Any candidate that is an ancestor of another candidate is dropped, so the innermost
	/// hit wins, and among those the smallest world z is picked.
	/// </summary>
	private static void HitTest(Vector2 pos)
	{
		_currentControl=null;
		_scrolledControl=null;
		List<Transform> allTrans=new List<Transform>();
		foreach(Control control in _controls)
		{
			if (control==null || !control.MouseControl || control.gameObject==null || !control.gameObject.activeInHierarchy
				|| !control.HitTest(pos) || control.FinalAlpha<0.5f)
				continue;
			allTrans.Add(control.transform);
		}
		if (allTrans.Count==0)
			return;
		List<Transform> hasParents=new List<Transform>();
		foreach(Transform tr in allTrans)
		{
			Transform p=tr;
			while(true)
			{
				if (p.parent==null)
					break;
				if (allTrans.Contains(p.parent))
				{
					hasParents.Add(p.parent);
				}
				p=p.parent;
			}
		}
		Transform sel=null;
		float minz=Mathf.Infinity;
		foreach(Transform tr in allTrans)
		{
			if (hasParents.Contains(tr))
				continue;
			float z=tr.position.z;
			if (minz>z)
			{
				minz=z;
				sel=tr;
			}
		}
		if (sel==null)
			return;
		_currentControl=sel.GetComponent<Control>();
		_scrolledControl=_currentControl;
		// A control that cannot scroll passes movement to its nearest mouse-enabled scrollable
		// ancestor, or keeps it if there is none.
		if (!_scrolledControl.IsScrollable())
		{
			for(Control control=_currentControl;control!=null;control=control.transform.parent.GetComponent<Control>())
			{
				if (control.mouseControl && control.IsScrollable())
				{
					_scrolledControl=control;
					break;
				}
				if (control.transform.parent==null)
					break;
			}
		}
	}
	
	private static void OnBegin(Vector2 pos)
	{
		beginPos=pos;
		HitTest(pos);
		if (_currentControl!=null)
		{
			SetFocus(_currentControl);
			_currentControl.OnBegin(pos);
		}
	}
	
	private static void OnEnd()
	{
		if (_currentControl!=null)
			_currentControl.OnEnd();
		
		_currentControl=null;
		_scrolledControl=null;
	}
	
	private static void OnClick(Vector2 pos)
	{
		if (_currentControl!=null)
			_currentControl.OnClick(pos);
	}
	private static void OnMove(Vector2 pos,Vector2 deltaPos)
	{
		if (_scrolledControl!=null)
			_scrolledControl.OnMove(pos,deltaPos);
	}
	private static void OnMoveRight(Vector2 pos,Vector2 deltaPos)
	{
		if (_scrolledControl!=null)
			_scrolledControl.OnMoveRight(pos,deltaPos);
	}
	private static void OnMove2(Vector2[] pos,Vector2[] deltaPos)
	{
		if (_currentControl!=null)
			_currentControl.OnMove2(pos,deltaPos);
	}
	private static void OnSlide(Vector2 pos,Vector2 deltaPos,float deltaTime)
	{
		if (_scrolledControl!=null)
			_scrolledControl.OnSlide(pos,deltaPos,deltaTime);
	}
	private static void OnSlide2(Vector2[] pos,Vector2[] speed)
	{
		if (_currentControl!=null)
			_currentControl.OnSlide2(pos,speed);
	}
	
	/// <summary>
	/// A wheel turn without a press has no current control yet, so one is hit-tested at the
	/// pointer.
	/// </summary>
	private static void OnWheel(float wheel)
	{
		if (_currentControl==null)
		{
			HitTest(Input.mousePosition);
		}
		if (_currentControl!=null)
			_currentControl.OnWheel(wheel);
	}
	
	public static void Register(Control control)
	{
		bool found=false;
		for(int i=0;i!=_controls.Count;++i)
		{
			if (_controls[i]==control)
			{
				found=true;
				break;
			}
		}
		if (!found)
			_controls.Add(control);
	}
	/// <summary>
	/// Clears any held reference so that events stop reaching a removed control.
	/// </summary>
	public static void Unregister(Control control)
	{
		_controls.Remove(control);
		if (control==_currentControl)
			_currentControl=null;
		if (control==_scrolledControl)
			_scrolledControl=null;
		if (control==_focusControl)
			_focusControl=null;
	}
	public static void UnregisterAll()
	{
		_controls.Clear();
		_currentControl=null;
		_scrolledControl=null;
		_focusControl=null;
	}
	
	/// <summary>
	/// Offset from the press start to the latest position, only while exactly one touch is down;
	/// zero otherwise.
	/// </summary>
	public static Vector2 Track
	{
		get{
			if (mousePos.Count>1 && Input.touchCount==1)
				return mousePos[1]-beginPos;
			return Vector2.zero;
		}
	}
	
	public static void Update()
	{
		float wheel=Input.GetAxis("Mouse ScrollWheel");
		if (wheel!=0f)
			OnWheel(wheel);
		if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
		{
			if (Input.touchCount<2)
			{
				mousePos2.Clear();
				Vector2 p=Input.mousePosition;
				// The buffer holds at most two samples; the first sample of a press starts it, and
				// later ones send a move only if the pointer changed.
				mousePos.Add(p);
				if (mousePos.Count>2)
					mousePos.RemoveAt(0);
				if (mousePos.Count==1)
				{
					OnBegin(p);
				}
				else if (mousePos.Count==2 && p!=mousePos[0])
				{
					if (Input.GetMouseButton(0))
						OnMove(p,p-mousePos[0]);
					else
						OnMoveRight(p,p-mousePos[0]);
				}
			}
			else if (Input.touchCount==2)
			{
				mousePos.Clear();
				Touch[] ts=new Touch[]{Input.GetTouch(0),Input.GetTouch(1)};
				Vector2[] p=new Vector2[]{ts[0].position,ts[1].position};
				mousePos2.Add(new Vector2[]{p[0],p[1]});
				if (mousePos2.Count>2)
					mousePos2.RemoveAt(0);
				
				if (mousePos2.Count==1)
				{
					// A two-finger press begins at the midpoint of the touches.
					OnBegin((mousePos2[0][0]+mousePos2[0][1])/2);
				}
				
				Vector2[] deltaPos=new Vector2[]{ts[0].deltaPosition,ts[1].deltaPosition};
				if (mousePos2.Count==2)
					deltaPos=new Vector2[]{mousePos2[1][0]-mousePos2[0][0],mousePos2[1][1]-mousePos2[0][1]};
				float deltaTime=Mathf.Max(ts[0].deltaTime,ts[1].deltaTime);
				if (deltaPos[0].magnitude>0f || deltaPos[1].magnitude>0f)
				{
					if (ts[0].phase==TouchPhase.Moved || ts[1].phase==TouchPhase.Moved)
					{
						OnMove2(p,deltaPos);
					}
					
					if (deltaTime>0f)
					{
						if (ts[0].phase==TouchPhase.Ended || ts[1].phase==TouchPhase.Ended)
						{
							// Speed is delta over time, e.g. a delta of (6,0) over 0.02 s gives
							// (300,0).
							OnSlide2(p,new Vector2[]{deltaPos[0]/deltaTime,deltaPos[1]/deltaTime});
						}
					}
				}
			}
		}
		else
		{
			if (Input.touchCount<2 && mousePos.Count>0)
			{
				// The click threshold is a fifth of an inch, e.g. 32 pixels at 160 dpi; without
				// dpi it falls back to 20 scaled pixels.
				float minDistToClick=Screen.dpi==0f?20*Control.PixelScale:Screen.dpi/5;
				// A release is a click if there was one sample, or if the last position is within
				// the threshold of both the press start and the previous sample; otherwise the
				// last movement becomes a slide.
				if (mousePos.Count==1 || Mathf.Max((beginPos-mousePos[1]).magnitude,(mousePos[0]-mousePos[1]).magnitude)<minDistToClick)
				{
					OnClick(beginPos);
				}
				else if (mousePos.Count==2)
				{
					OnSlide(mousePos[1],mousePos[1]-mousePos[0],Time.deltaTime);
				}
			}
			OnEnd();
			mousePos.Clear();
			mousePos2.Clear();
		}
	}
}
