/*
 * Draws a thin solid-color progress bar as a quad scaled to the screen. Add builds the object
 * once, and SetProgress clamps and stores the value, resizing the quad only while it exists. Any
 * progress set before Add is applied when Add runs.
 */
using UnityEngine;

/// <summary>
/// ロード中プログレス表示を管理するクラス。
/// </summary>
public class LoadingIndicator
{
	private const float barHeight = 4f;

	private Color color;

	private GameObject bar;

	private float progress = 0f;

	/// <summary>
	/// プログレス表示を作成。
	/// </summary>
	public LoadingIndicator(Color color)
	{
		this.color = color;
	}

	/// <summary>
	/// 追加。
	/// </summary>
	public void Add()
	{
		if (bar != null)
		{
			return;
		}
		bar = new GameObject("LoadingIndicator", typeof(MeshFilter), typeof(MeshRenderer));
		var mesh = new Mesh();
		// A unit quad centered on the origin, so localScale gives its width and height directly.
		mesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
		mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
		bar.GetComponent<MeshFilter>().sharedMesh = mesh;
		var material = new Material(Shader.Find("Unlit/Color"));
		material.color = color;
		bar.GetComponent<MeshRenderer>().sharedMaterial = material;
		SetProgress(progress);
	}

	/// <summary>
	/// 削除。
	/// </summary>
	public void Remove()
	{
		if (bar == null)
		{
			return;
		}
		Object.Destroy(bar);
		bar = null;
	}

	/// <summary>
	/// 値をセット。
	/// </summary>
	public void SetProgress(float progress)
	{
		this.progress = Mathf.Clamp01(progress);
		if (bar == null)
		{
			return;
		}
		float width = Screen.width * this.progress;
		float height = barHeight * Evrerel.Interface.Control.PixelScale;
		bar.transform.localScale = new Vector3(width, height, 1);
		// Half the width minus half the screen puts the left edge at -Screen.width/2; with width
		// 320 on a 1280 screen, x is -480, spanning -640 to -160.
		bar.transform.position = new Vector3((width - Screen.width) / 2, (height - Screen.height) / 2, 0);
	}
}
