/*
 * Lays out a tree of UI components in screen space. Layout takes the parent Control, or null at
 * the root, and computes this node's cumulative alpha, its size, and its position in layout units
 * (pixels divided by PixelScale) measured from the screen center. It then writes the pixel
 * position to the transform, runs the OnLayout hook, and recurses into each active child Transform
 * that carries a Control. Pointer input reaches subclasses through the virtual On* hooks after the
 * control registers with MouseManager, which OnEnable and the MouseControl setter do while
 * mouseControl is set.
 */
using UnityEngine;
using Evrerel.Interface.Menu;
using Evrerel.MathLib;
using System.Collections.Generic;
using System;

namespace Evrerel.Interface
{
    public enum ScaleMode
    {
        /// <summary>
        /// Потянуть без учета пропорцией
        /// </summary>
        SCALE_FILL,
        ASPECT_FILL,
        ASPECT_FIT,
        ASPECT_FILL_TO_FIT,
        ASPECT_FILL_TO_FIT_CALINFO,
        ASPECT_FILLPIXELPERF,
        ASPECT_FILLPIXELPERF_TO_FIT,
        ASPECT_FILLPIXELPERF_TO_FIT_CALINFO
    }

    public enum CropMode
    {
        CropAll,
        CropX,
        CropY,

        HorizontalBanner, //* Горизонтальный баннер
        StoreBanner       //* В Магазине
    }

    public enum TruncateMode
    {
        Truncate,
        Resize,
        DoNothing
    }
}

namespace Evrerel.Interface {
public class Control: MonoBehaviour {
	/// <summary>
	/// Per-axis anchoring read by get_expected_size and Layout: MIN_SIDE and MAX_SIDE keep
	/// DesignSize and pin to the parent's low or high edge. BOTH_SIDE stretches between the
	/// borders, CENTER keeps DesignSize, and both shift by half the border difference. RATIO scales
	/// size and offset by the parent's ratio.
	/// </summary>
	public enum anchor {
		MIN_SIDE = 0, //左　　0
		MAX_SIDE = 1, //　　　1
		BOTH_SIDE = 2, //左右　２
		CENTER = 3, //左右&&上下　３
		RATIO = 4, //比例４缩放
	};
	public bool keepProportions = false;
	public bool roundPixel = false;
	public bool mouseControl = false;
	
	// Horizontal and Vertical Anchor
	public anchor[] Anchor = {anchor.CENTER, anchor.CENTER};
	public Vector2 DesignSize = Vector2.zero; //默认设计尺寸
	[HideInInspector] //隐藏
	public Vector2 InitialSize = Vector2.zero;
	public Vector2 BorderMin = Vector2.zero; //左下边距的间距
	public Vector2 BorderMax = Vector2.zero;//右上边距的间距


	/// <summary>
	/// Size and position are in layout units, and position is measured from the screen center
	/// rather than from the parent.
	/// </summary>
	protected Vector2 size = Vector2.zero; //实际大小
	protected Vector2 position = Vector2.zero; //实际坐标
	public float alpha = 1;
	/// <summary>
	/// Product of alpha down the parent chain, set by Layout.
	/// </summary>
	protected float finalAlpha = 1;
	
	/// <summary>
	/// Caches Control lookups per Transform, null results included, so a Control added later to an
	/// already looked-up Transform is not found through this cache.
	/// </summary>
	private Dictionary<Transform, Control> components = new Dictionary<Transform, Control>();
	/// <summary>
	/// Last value written to transform.localPosition, so Layout can skip unchanged writes.
	/// </summary>
	private Vector3 local_position = Vector3.zero;
	public static float[] SupportedScales = {1, 1.5f, 2, 3};
	static float pixelScale = 0;
	public float FinalAlpha {
		get {return finalAlpha;}
	}
	public static float PixelScale {
		get {
			// Zero marks the scale as not yet computed; it is computed on the first read and then
			// reused.
			if (pixelScale == 0) {
				pixelScale = Utils.RoundPixelScale (); //计算正常像素单位
				Debug.Log ("pixelScale:" + pixelScale);
			}
			return pixelScale;
		}
	}
	public virtual bool MouseControl {
		get {
			return mouseControl;
		}
		
		set {
			// Registration changes only when the value flips and the object is active; an inactive
			// object is registered by OnEnable instead.
			if (mouseControl == value) {
				return;
			}
			
			mouseControl = value;
			if (gameObject.activeSelf) {
				if (value) {
					MouseManager.Register (this);
				} else {
					MouseManager.Unregister (this);
				}
			}
		}
	}
	

	public Control GetComponent (Transform tr)
	{
		Control ret;
		if (!components.TryGetValue (tr, out ret)) {
			ret = tr.GetComponent<Control> ();
			components [tr] = ret;
		}
		return ret;
	}
	
	void Register ()
	{
		MouseManager.Register (this);
	}
	
	void Unregister ()
	{
		MouseManager.Unregister (this);
	}
	
	public void SetActive (bool active)
	{
		GameObject go = gameObject;
		if (active == go.activeSelf) {
			return;
		}
		
		go.SetActive (active);
		// Layout skips inactive children, so a control that has just been activated is laid out
		// against its parent at once.
		if (active)	{
			Layout (get_parent ());
		}
	}

	void OnEnable ()
	{
		if (InitialSize == Vector2.zero) {
			InitialSize = DesignSize;
		}
		if (mouseControl) {
			Register ();
		}

		OnEnableImplEvrerel ();
	}
	
	void OnDisable ()
	{
		// Unregisters even when mouseControl is false.
		Unregister ();

		OnDisableImplEvrerel ();
	}
	
	public virtual void OnBegin (Vector2 pos)
	{
		

	}
	
	public virtual void OnEnd ()
	{
		

	}
	
	/*
	 * 重写此方法替代Unity的OnEnable方法
	 */
	public virtual void OnEnableImplEvrerel ()
	{
		
	}
	
	/*
	 * 重写此方法替代Unity的OnDisable方法
	 */
	public virtual void OnDisableImplEvrerel ()
	{
		
	}
	
	public virtual void OnClick (Vector2 pos)
	{

	}
	
	public virtual void OnMove (Vector2 pos, Vector2 deltaPos)
	{

	}
	
	public virtual void OnMoveRight (Vector2 pos, Vector2 deltaPos)
	{
		
	}
	
	public virtual void OnMove2 (Vector2[] pos, Vector2[] deltaPos)
	{

	}
	
	public virtual void OnSlide (Vector2 pos, Vector2 deltaPos, float deltaTime) //滑动
	{
		
	}
	
	public virtual void OnSlide2 (Vector2[] pos, Vector2[] speed)
	{

	}
	
	public virtual void OnWheel (float wheel)
	{

	}
	
	public virtual void OnLoseFocus ()
	{
		
	}
	
	public virtual bool IsScrollable ()
	{
		return false;
	}
	//获得实际大小
	public virtual Vector2 get_size ()
	{
		return size;
	}

	//获得适应父容器的大小
	public Vector2 get_expected_size (Control parent)
	{
		return get_expected_size (parent.size, parent.get_ratio ());
	}

	/// <summary>
	/// Example: a parent width of 320 with BorderMin.x 10 and BorderMax.x 20 gives 290 under
	/// BOTH_SIDE. A DesignSize.x of 100 with a parent ratio of 1.5 gives 150 under RATIO. Other
	/// anchors keep DesignSize.
	/// </summary>
	public Vector2 get_expected_size (Vector2 parent_size, Vector2 parent_ratio)
	{
		// 获得大小
		Vector2 ret = DesignSize;
		for (int j = 0; j != 2; j++) {
			if (Anchor[j] == anchor.BOTH_SIDE) {
				ret [j] = parent_size [j] - BorderMin [j] - BorderMax [j];
			} else if (Anchor [j] == anchor.RATIO) {
				ret [j] = DesignSize [j] * parent_ratio [j];
			}
		}
		
		// Scales InitialSize uniformly by the smaller axis ratio so it fits the anchored size.
		// InitialSize (100, 50) against (300, 100) gives ratios 3 and 2 and returns (200, 100); a
		// zero InitialSize axis borrows the other axis's ratio.
		if (keepProportions && InitialSize != Vector2.zero) {
			float ratioX = InitialSize.x > 0 ? ret.x / InitialSize.x : ret.y / InitialSize.y;
			float ratioY = InitialSize.y > 0 ? ret.y / InitialSize.y : ratioX;
			ret = InitialSize * Mathf.Min (ratioX, ratioY);
		}
		
		return ret;
	}
	//计算最大大小
	public Vector2 get_sufficient_size (bool self_include = true)
	{
		Vector2 ret = self_include ? DesignSize : Vector2.zero;
		for (int i = 0; i != transform.childCount; i++) {
			Transform t = transform.GetChild (i);
			if (!t.gameObject.activeSelf) {
				continue;
			}

			Control childControl = GetComponent (t);
			if (childControl == null) {
				continue;
			}

			ret = Vector2.Max (ret, childControl.get_sufficient_size () + childControl.BorderMin + childControl.BorderMax);
		}
		return ret;
	}
	//计算缩放比例
	public Vector2 get_ratio ()
	{
		// Reflects the size from the last Layout; an axis with zero InitialSize reports 1.
		Vector2 ret = Vector2.one;
		for (int j = 0; j != 2; j++) {
			if (InitialSize [j] != 0) {
				ret [j] = size [j] / InitialSize [j];
			}
		}
		return ret;
	}
	//计算坐标
	public Vector2 get_position ()
	{
		return position;
	}
	
	public Control get_parent ()
	{
		if (transform.parent != null) {
			return GetComponent (transform.parent);
		}
		
		return null;
	}

	public virtual void Awake ()
	{
	}

	public T GetChild<T> (string path) where T : Component
	{
		Transform child = transform.Find (path);
		return child == null ? null : child.GetComponent<T> ();
	}
	
	public void Layout (Control parent)
	{
		//计算透明度
		float final_alpha = parent == null ? alpha : parent.finalAlpha * alpha;
		// A node that was invisible and stays invisible returns before any size, position or child
		// work, so its whole subtree keeps its previous layout.
		if (finalAlpha == 0 && final_alpha == 0) {
			return;
		}
		finalAlpha = final_alpha;
		
		// At the root the parent is the whole screen in layout units, centered on the origin.
		Vector2 actual_parent_size = parent == null ? new Vector2 (Screen.width, Screen.height) / PixelScale : parent.size;
		Vector2 actual_parent_ratio = parent == null ? Vector2.one : parent.get_ratio ();

		// 获得大小
		size = get_expected_size (actual_parent_size, actual_parent_ratio);//计算实际大小

		//父容器 vs 坐标
		var actual_parent_position = parent == null ? Vector2.zero : parent.position;
		var actual_pos = Vector2.zero;
		for (int j = 0; j != 2; j++) {
			if (Anchor [j] == anchor.MIN_SIDE) {
				// Example: parent width 320, size 100 and BorderMin 10 give -160 + 50 + 10 = -100,
				// so the left edge sits at -150, 10 units inside the parent's edge at -160.
				actual_pos [j] = -actual_parent_size [j] / 2 + size [j] / 2 + BorderMin [j];
			} else if (Anchor [j] == anchor.MAX_SIDE) {
				actual_pos [j] = actual_parent_size [j] / 2 - size [j] / 2 - BorderMax [j];
			} else if (Anchor [j] == anchor.BOTH_SIDE || Anchor [j] == anchor.CENTER) {
				actual_pos [j] = BorderMin [j] / 2 - BorderMax [j] / 2;
			} else if (Anchor [j] == anchor.RATIO) {
				// Puts the left edge at BorderMin times the parent ratio from the parent's left
				// edge, with size already scaled by that ratio.
				actual_pos [j] = -actual_parent_size [j] / 2 + (DesignSize [j] / 2 + BorderMin [j]) * actual_parent_ratio [j];
			}
		}
		
		position = actual_parent_position + actual_pos;
		Vector2 scaled_position = position * PixelScale;
		// round pixel
		if (roundPixel) {
			// Rounds in bottom-left screen pixels so the result lands on whole pixels even when
			// the screen size is odd, then converts back to layout units.
			Vector2 screen = new Vector2 (Screen.width, Screen.height) / 2;
			Vector2 pos = scaled_position + screen;
			pos = new Vector2 (Mathf.RoundToInt (pos.x), Mathf.RoundToInt (pos.y));
			scaled_position = pos - screen;
			position = scaled_position / PixelScale;
		}

		Vector3 p = new Vector3 (scaled_position.x, scaled_position.y, transform.localPosition.z);
		// scaled_position is absolute, so the parent's world x and y are subtracted to get a local
		// offset; z keeps the current local depth.
		if (transform.parent != null) {
			p -= new Vector3 (transform.parent.position.x, transform.parent.position.y, 0);
		}
		if (local_position != p) {
			local_position = p;
			transform.localPosition = p;
		}

		// 先设置自己，再设置儿子，以保证儿子的大小不依赖父亲
		OnLayout ();
		
		// OnLayout has already run, so children it created or reconfigured (as CurveRoll does) are
		// laid out in this same pass.
		for (int i = 0; i != transform.childCount; i++) {
			Transform t = transform.GetChild (i);
			if (!t.gameObject.activeSelf) {
				continue;
			}

			Control childControl = GetComponent (t);
			if (childControl == null) {
				continue;
			}
			
			childControl.Layout (this);
		}

		
	}
	
	public virtual void OnLayout ()
	{
		
	}
	
	public static bool InRect (Vector2 position, Vector2 size, Vector2 screenPos)
	{
		Vector2 screenCenter = new Vector2 (Screen.width, Screen.height) / 2;
		// Converts bottom-left screen pixels to center-origin layout units; the test includes the
		// low edges but not the high ones.
		Vector2 pos = (screenPos - screenCenter) / PixelScale;
		return pos.x >= position.x - size.x / 2 && pos.x < position.x + size.x / 2
			&& pos.y >= position.y - size.y / 2 && pos.y < position.y + size.y / 2;
	}
	
	public virtual bool HitTest (Vector2 pos)
	{
		return InRect (position, size, pos); //看点击在不在对象上
	}
	
	/// <summary>
	/// Snaps to the nearest device pixel: with PixelScale 2, 10.3 becomes 20.6 pixels, rounds to 21
	/// and returns 10.5.
	/// </summary>
	public static float WholePixel (double x)
	{
		double pixelX = x * PixelScale;
		if ((float)pixelX == (int)pixelX) {
			return (float)x;
		} else {
			return (float)(Math.Floor (pixelX + 0.5) / PixelScale);
		}
	}
	
	public static float EvenSize (double x)
	{
		// Snaps half of x and doubles it so the pixel count is even: with PixelScale 2, 10.3 gives
		// 5.4, which snaps to 5.5 and returns 11, or 22 pixels.
		return WholePixel (x / 2 + 0.25) * 2;
	}
	
	public static Vector2 WholeVector (double x, double y)
	{
		return new Vector2 (WholePixel (x), WholePixel (y));
	}}

}
