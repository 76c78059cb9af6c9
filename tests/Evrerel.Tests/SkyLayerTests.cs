using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Evrerel.Network;
using Evrerel.StarWalk;
using UnityEngine;
using Xunit;

public class SkyLayerTests
{
	const string Small = "http://content.sky-data.example/dso/small/";

	// Frames with real time between them, for the downloads.
	static bool Wait(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			EngineHost.Frame();
			Thread.Sleep(10);
		}
		return done();
	}

	static string TempFolder()
	{
		return Path.Combine(Path.GetTempPath(), "SkyLayerTests-" + Guid.NewGuid().ToString("N"));
	}

	[Fact]
	public void DownloadReportsCompleteNotModifiedAndFailure()
	{
		GameHost.Setup();
		string folder = TempFolder();
		string file = Path.Combine(folder, "M13.png"), missing = Path.Combine(folder, "None.png");
		byte[] served = File.ReadAllBytes(Path.Combine(GameHost.Server.DataFolder, "dso/small/M13.png"));
		var statuses = new List<DownloadFile.DownloadStatus>();
		DownloadFile.EnqueueLoadWithCheck(new Uri(Small + "M13.png"), file, statuses.Add);
		DownloadFile.EnqueueLoadWithCheck(new Uri(Small + "None.png"), missing, statuses.Add);
		Assert.True(Wait(delegate { return statuses.Count == 2; }));
		Assert.Equal(new[] { DownloadFile.DownloadStatus.Complete, DownloadFile.DownloadStatus.Failed }, statuses);
		Assert.Equal(served, File.ReadAllBytes(file));
		Assert.False(File.Exists(missing));

		// The saved file is current: nothing is written. An older one is fetched again.
		File.WriteAllBytes(file, new byte[] { 1 });
		DownloadFile.EnqueueLoadWithCheck(new Uri(Small + "M13.png"), file, statuses.Add);
		Assert.True(Wait(delegate { return statuses.Count == 3; }));
		Assert.Equal(DownloadFile.DownloadStatus.NotModified, statuses[2]);
		Assert.Single(File.ReadAllBytes(file));
		File.SetLastWriteTimeUtc(file, new DateTime(2000, 1, 1));
		DownloadFile.EnqueueLoadWithCheck(new Uri(Small + "M13.png"), file, statuses.Add);
		Assert.True(Wait(delegate { return statuses.Count == 4; }));
		Assert.Equal(DownloadFile.DownloadStatus.Complete, statuses[3]);
		Assert.Equal(served, File.ReadAllBytes(file));
		Directory.Delete(folder, true);
	}

	[Theory]
	[InlineData(1280, 720)]
	[InlineData(720, 1280)]
	public void FieldOfViewFollowsScaleAndTheLongerSide(int width, int height)
	{
		GameHost.Setup(width, height);
		GameHost.BuildSky();
		var viewer = GameObject.Find("/SkyViewer").GetComponent<SkyViewerScript>();
		float wide = SkyViewerScript.FovByScale(0), middle = SkyViewerScript.FovByScale(0.5f), narrow = SkyViewerScript.FovByScale(1);
		Assert.True(wide > middle && middle > narrow && narrow > 0);
		float vertical = viewer.cameraFOVbyUniversal(60);
		if (width > height)
			Assert.Equal(2 * Mathf.Atan(Mathf.Tan(30 * Mathf.Deg2Rad) * 720f / 1280f) * Mathf.Rad2Deg, vertical, 3);
		else
			Assert.Equal(60f, vertical, 3);
		var camera = GameObject.Find("/SkyViewer/MainCamera").GetComponent<Camera>();
		var progress = new List<float>();
		int finished = 0;
		viewer.SetObserverCamera(Vector3.right, 0.5f, true, progress.Add, delegate { finished++; }, 1);
		EngineHost.RunFrames(40);
		Assert.Equal(1, finished);
		Assert.InRange(progress.Count, 29, 31);
		for (int i = 1; i < progress.Count; i++)
			Assert.True(progress[i] > progress[i - 1]);
		Assert.Equal(1f, progress[progress.Count - 1]);
		Assert.Equal(0.5f, viewer.Scale, 4);
		Assert.Equal(viewer.cameraFOVbyUniversal(middle), camera.fieldOfView, 3);
		Assert.True(Vector3.Angle(camera.transform.forward, Vector3.right) < 0.01f);
	}
}
