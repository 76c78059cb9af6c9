/*
 * Scrolls items along a curve that subclasses define through CurveOffset and CurveSize over
 * progress 0 to 1, measured from the control's low corner (position minus half its size).
 * scrollPosition counts items, and OnLayout maps each index to a progress value, creating items
 * that enter the window and dropping those that leave. Drags move scrollPosition through
 * NearestProgress. Slides, ScrollToItem and StopScrolling store a release speed, which Update
 * decays exponentially to a chosen end point while another control is the scrolled one.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Evrerel.Interface
{
    public interface ICurveRoll
    {
        Control CreateItem(int index);
        bool WillItemDestroy(Control ctrl, int index);
        void OnItemClick(int index);
        UnityEngine.Vector2 CurveOffset(float progress);
        UnityEngine.Vector2 CurveSize(float progress);
    }

    public interface ICurveRollItem
    {
        void VisualProgressDidChanged(float visualProgress);
    }
}

namespace Evrerel.Interface {

public class CurveRoll: Control, ICurveRoll {
	/// <summary>
	/// Decay rate per second; a release speed v travels v / 5 items before stopping.
	/// </summary>
	const float scrollFriction = 5;
	public float scrollPosition = 0;
	private float scrollSpeed = 0;
	
	/// <summary>
	/// Snapshot taken at release; Update derives position from it and the elapsed time, so the
	/// motion is frame-rate independent. A releaseTime of 0 means no motion is pending.
	/// </summary>
	private float releasePosition = 0;
	private float releaseSpeed = 0;
	private float releaseTime = 0;
	
	public int VisibleCount = 5;
	public float ColliderMargin = 20;
	/// <summary>
	/// Items in the window by index; a null entry marks an index whose CreateItem returned null,
	/// and it is not retried until that index leaves the window.
	/// </summary>
	private Dictionary<int, Control> visibleItems = new Dictionary<int, Control> ();
	
	public virtual Control CreateItem (int index)
	{
		return null;
	}
	
	public virtual bool WillItemDestroy (Control ctrl, int index) {
		return true;
	}
	
	public virtual void OnItemClick (int index)
	{
		
	}
	
	public virtual Vector2 CurveOffset (float progress)
	{
		return Vector2.zero;
	}
	
	public virtual Vector2 CurveSize (float progress)
	{
		return Vector2.zero;
	}
	
	/// <summary>
	/// Coarse-to-fine search: the first pass steps 0.1 across -0.5 to 1.5, and each later pass
	/// steps ten times finer within one old step of the best value. It stops once a step covers
	/// under one unit of the diagonal, so a 300 by 400 control stops after the 0.001 pass.
	/// </summary>
	public float NearestProgress (Vector2 pos)
	{
		Vector2 screenCenter = new Vector2 (Screen.width, Screen.height) / 2;
		Vector2 newPos = (pos - screenCenter) / PixelScale;
		float maxLength = size.magnitude;
		
		// up to five iterations, each narrowing the range and refining the step
		float origin = 0.5f;
		float minSqrMagnitude = float.PositiveInfinity;
		for (int iter = 0; iter < 5; iter++) {
			float delta = Mathf.Pow (10, -iter - 1);
			float start = Mathf.Clamp (origin - Mathf.Pow (10, -iter), -0.5f, 1.5f);
			float end = Mathf.Clamp (origin + Mathf.Pow (10, -iter), -0.5f, 1.5f);
			for (float progress = start; progress <= end; progress += delta) {
				Vector2 curvePos = CurveOffset (progress) + position - size / 2;
				float sqrMagnitude = (curvePos - newPos).sqrMagnitude;
				if (sqrMagnitude < minSqrMagnitude) {
					minSqrMagnitude = sqrMagnitude;
					origin = progress;
				}
			}
			if (maxLength * delta < 1) {
				break;
			}
		}
		return origin;
	}
	
	/// <summary>
	/// Distance to the nearest curve point minus half the item diagonal there; negative values lie
	/// inside the item band.
	/// </summary>
	public float DistanceToCurve (Vector2 pos)
	{
		float progress = NearestProgress (pos);
		Vector2 curvePos = CurveOffset (progress) + position - size / 2;
		Vector2 curveSize = CurveSize (progress);
		
		Vector2 screenCenter = new Vector2 (Screen.width, Screen.height) / 2;
		Vector2 newPos = (pos - screenCenter) / PixelScale;
		return (curvePos - newPos).magnitude - curveSize.magnitude / 2;
	}
	
	public override void OnClick (Vector2 pos)
	{
		Vector2 screenCenter = new Vector2 (Screen.width, Screen.height) / 2;
		Vector2 newPos = (pos - screenCenter) / PixelScale;
		int closestIndex = 0;
		float closestLength = float.PositiveInfinity;
		foreach (int index in visibleItems.Keys) {
			Control ctrl = visibleItems [index];
			if (ctrl == null) {
				continue;
			}
			var length = (ctrl.get_position () - newPos).sqrMagnitude;
			if (length < closestLength) {
				closestLength = length;
				closestIndex = index;
			}
		}
		if (visibleItems.ContainsKey (closestIndex)) {
			OnItemClick (closestIndex);
		}
	}
	
	void SaveReleaseState ()
	{
		releasePosition = scrollPosition;
		releaseSpeed = scrollSpeed;
		releaseTime = Time.time;
	}
	
	public override void OnMove (Vector2 pos, Vector2 deltaPos)
	{
		// Items follow the pointer: dragging from progress 0.5 to 0.6 with VisibleCount 5 lowers
		// scrollPosition by 0.5, which raises each item's progress by 0.1.
		float previousProgress = NearestProgress (pos - deltaPos);
		float progress = NearestProgress (pos);
		
		float delta = (previousProgress - progress) * VisibleCount;
		scrollPosition += delta;
		if (delta != 0 && Time.deltaTime != 0) {
			scrollSpeed = delta / Time.deltaTime;
		}
		SaveReleaseState ();
	}
	
	float TargetPos ()
	{
		// Exponential decay travels speed / scrollFriction in total, so this is the release stop
		// rounded to an item: 2.3 with speed 5 gives 3.3, so the target is 3.
		float releasePos = scrollPosition + scrollSpeed / scrollFriction;
		return Mathf.Floor (releasePos + 0.5f);
	}
	
	public override void OnSlide (Vector2 pos, Vector2 deltaPos, float deltaTime)
	{
		float previousProgress = NearestProgress (pos - deltaPos);
		float progress = NearestProgress (pos);
		if (previousProgress != progress && deltaTime != 0) {
			scrollSpeed = (previousProgress - progress) * VisibleCount / deltaTime;
		}
		// Overrides the gesture speed so the decay ends exactly on TargetPos; the gesture speed
		// only picks which item that is.
		scrollSpeed = (TargetPos () - scrollPosition) * scrollFriction;
		SaveReleaseState ();
	}
	
	public override bool IsScrollable ()
	{
		return true;
	}
	
	public override void OnLayout ()
	{
		// 显示需要显示的child
		int firstVisibleIndex = (int)Math.Floor (scrollPosition);
		// The window reaches half an item beyond 0 and 1: with VisibleCount 5 and scrollPosition
		// 2.3, indices 2 to 7 get progress 0.04 to 1.04 and are kept, while index 1 at -0.16 is
		// removed.
		float minOffset = -0.5f / VisibleCount;
		float maxOffset = 1 + 0.5f / VisibleCount;
		for (int i = firstVisibleIndex; i <= firstVisibleIndex + VisibleCount; i++) {
			float offset = (i + 0.5f - scrollPosition) / VisibleCount;
			if (offset <= minOffset || offset >= maxOffset) {
				continue;
			}
			
			if (!visibleItems.ContainsKey (i)) {
				visibleItems [i] = CreateItem (i);
				if (visibleItems[i] != null) {
					visibleItems [i].transform.parent = gameObject.transform;
					Utils.SetLayerRecursively (visibleItems [i].gameObject, gameObject.layer);
				}
			}
			if (visibleItems [i] != null) {
				// Zeroed anchors mean MIN_SIDE on both axes, so with this BorderMin the item's
				// center lands at CurveOffset from the roll's low corner.
				visibleItems [i].Anchor = new Control.anchor[2];
				visibleItems [i].DesignSize = CurveSize (offset);
				Vector2 expectedSize = visibleItems [i].get_expected_size (this);
				visibleItems [i].BorderMin = CurveOffset (offset) - expectedSize / 2;
			}
		}
		
		// 删除不需要显示的child
		List<int> removeIndex = new List<int> ();
		// Indices are collected first because the dictionary cannot change while it is enumerated.
		foreach (int index in visibleItems.Keys) {
			float offset = (index + 0.5f - scrollPosition) / VisibleCount;
			if (offset <= minOffset || offset >= maxOffset) {
				removeIndex.Add (index);
			}
		}
		for (int i = 0; i != removeIndex.Count; i++) {
			int index = removeIndex [i];
			if (visibleItems.ContainsKey (index)) {
				// An item refused by WillItemDestroy stays alive but still leaves the window.
				if (visibleItems [index] != null && WillItemDestroy(visibleItems [index], index)) {
					UnityEngine.Object.Destroy (visibleItems [index].gameObject);
				}
				visibleItems.Remove (index);
			}
		}
	}
	
	public virtual void Update ()
	{
		// Runs only for a pending release, and only while this control is not the one being
		// scrolled.
		if (MouseManager.ScrolledControl != this && releaseTime > 0) {
			
			// no scrolled control, always keep moving to target pos
			float deltaTime = Time.time - releaseTime;
			// Closed form: speed is v·e^(-5t) and position is start + v/5·(1 - e^(-5t)), which
			// ends at start + v/5.
			scrollSpeed = releaseSpeed * Mathf.Exp (-scrollFriction * deltaTime);
			float pixelDeltaValue = Mathf.Max (1, size.x + size.y) / VisibleCount;
			// Below half a unit per second, converted by an estimate of units per item, the roll
			// snaps to the end point and clears releaseTime.
			if (Mathf.Abs (scrollSpeed) * pixelDeltaValue < 0.5f) {
				scrollSpeed = 0;
				scrollPosition = releasePosition + releaseSpeed / scrollFriction;
				releaseTime = 0;
			} else {
				scrollPosition = releasePosition + releaseSpeed / scrollFriction * (1 - Mathf.Exp (-scrollFriction * deltaTime));
			}
		}
	}
	
	public Control GetItem (int index)
	{
		if (visibleItems.ContainsKey (index)) {
			return visibleItems [index];
		} else {
			return null;
		}
	}
	
	public void ResetContent ()
	{
		foreach (int index in visibleItems.Keys) {
			if (visibleItems [index] != null && WillItemDestroy(visibleItems [index], index)) {
				UnityEngine.Object.Destroy (visibleItems [index].gameObject);
			}
		}
	
		visibleItems.Clear ();
	}
	
	public void ScrollToItem (int index, bool animated)
	{
		if (animated) {
			float delta = index - scrollPosition;
			// The speed is chosen so the decay ends exactly at index: going from 2 to 5 gives
			// speed 15 and an end of 2 + 15 / 5.
			scrollSpeed = delta * scrollFriction;
		} else {
			scrollPosition = index;
			scrollSpeed = 0;
		}
		SaveReleaseState ();
	}
	
	public void StopScrolling ()
	{
		scrollSpeed = 0;
		// Speed is zeroed first, so TargetPos only rounds the current position.
		scrollPosition = TargetPos ();
		SaveReleaseState ();
	}
	
	public void OnDisable ()
	{
		StopScrolling ();
	}
	
	public override bool HitTest (Vector2 pos)
	{
		return InRect (position, size + Vector2.one * ColliderMargin, pos) && DistanceToCurve (pos) < ColliderMargin;
	}
}
}
