using System;
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// ロード画面のカメラ。
/// </summary>
public class LoadingCamera : Evrerel.Interface.Control
{
	/// <summary>
	/// スプラッシュ画像。
	/// </summary>
	public Evrerel.Interface.Control splashImage = null;

	/// <summary>
	/// カメラ。
	/// </summary>
	Camera loadingCamera = null;

	/// <summary>
	/// 表示されているメッセージ。
	/// </summary>
	public SpriteText message = null;

	/// <summary>
	/// 起動してからの秒数。
	/// </summary>
	float timer = 0f;

	/// <summary>
	/// タイマーのインターバル。
	/// </summary>
	float timerInterval = 0f;

	/// <summary>
	/// タイマーで実行されるアクション。
	/// </summary>
	Action timerAction = null;

	/// <summary>
	/// 前回の時刻。
	/// </summary>
	float lastTime = 0f;

	/// <summary>
	/// 起動時。
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// メッセージを表示する。
	/// </summary>
	public void ShowMessage()
	{
		this.message.SetActive(true);
		// The width fits the shorter screen side in layout units, minus the message borders, so
		// the text fits in either orientation.
		this.message.SetExpectedWidth(Math.Min(Screen.width, Screen.height) / PixelScale - this.message.BorderMin.x - this.message.BorderMax.x);
		this.Layout(null);
	}

	/// <summary>
	/// 描画更新時。
	/// </summary>
	private void Update()
	{
		if (null == this.loadingCamera)
		{
			this.loadingCamera = this.GetComponent<Camera>();
		}
		// Half the screen height makes one world unit equal one screen pixel, e.g. a
		// 720-pixel-high screen gives size 360.
		this.loadingCamera.orthographicSize = Screen.height / 2;
		this.loadingCamera.transform.position = new Vector3(0, 0, -100);

		// This is recomputed every frame, so the message follows screen size changes.
		this.message.SetExpectedWidth(Math.Min(Screen.width, Screen.height) / PixelScale - this.message.BorderMin.x - this.message.BorderMax.x);
		this.Layout(null);

		this.UpdateTimer();
	}

	/// <summary>
	/// タイマーの設定。
	/// </summary>
	public void ResetTimer(Action action, float seconds)
	{
		this.timerAction = action;
		this.timerInterval = seconds;
		this.timer = 0f;
		this.lastTime = 0f;
	}

	/// <summary>
	/// タイマーを刻む。
	/// </summary>
	void UpdateTimer()
	{
		if (null == this.timerAction)
		{
			return;
		}

		float currentTime = Time.realtimeSinceStartup;
		// A lastTime of zero means no tick has run since ResetTimer, so the first tick adds
		// nothing and only starts the clock; measuring from then avoids counting time spent before
		// the reset.
		float deltaTime = (0 == this.lastTime ? 0 : currentTime - this.lastTime);
		this.timer += deltaTime;
		this.lastTime = currentTime;
		if (this.timer > this.timerInterval)
		{
			// The action is cleared after raising, so it runs only once per ResetTimer call.
			this.timerAction.Raise();
			this.timerAction = null;
		}
	}
}
