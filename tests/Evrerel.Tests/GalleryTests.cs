using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrerel;
using Evrerel.Interface;
using Evrerel.MathLib;
using UnityEngine;
using Xunit;
using GallerySprite = Evrerel.Interface.Sprite;

public class GalleryTests
{
	class Probe : InfoGalleryProvider
	{
		public Probe() : base(new GalleryProvider()) { }
		public string Attachment(GalleryPictureData data, bool isThumb) { return imageAttachment(data, isThumb); }
	}

	static GalleryPictureData Data(params int[] sides)
	{
		var sizes = new Vector2I[sides.Length / 2];
		for (int i = 0; i < sizes.Length; i++) sizes[i] = new Vector2I { x = sides[2 * i], y = sides[2 * i + 1] };
		return new GalleryPictureData("p", sizes, new Dictionary<string, string>(), "p", null, null);
	}

	static Transform SkyInterface()
	{
		GameHost.Setup();
		EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "GalleryTests-" + Guid.NewGuid().ToString("N")));
		GameHost.BuildSky();
		return GameObject.Find("/Interface").transform;
	}

	static bool Wait(Func<bool> done)
	{
		return EngineHost.RunUntil(delegate { System.Threading.Thread.Sleep(2); return done(); }, 1000);
	}

	static List<string> MediaList(InfoGalleryProvider provider, string tag)
	{
		List<string> media = null;
		provider.MediaListByObjectTag(tag, delegate(List<string> list) { media = list; });
		Assert.True(Wait(delegate { return media != null; }));
		return media;
	}

	static BigGalleryView Open(Transform ui, InfoGalleryProvider provider, int index)
	{
		var view = ui.Find("BigGalleryView").GetComponent<BigGalleryView>();
		view.PictureProvider = provider;
		view.pictures = MediaList(provider, "M31").ToArray();
		view.SetActive(true);
		view.ShowImage(index, new Vector2(100, 50), new Vector2(84, 63));
		return view;
	}

	static T Find<T>(BigGalleryView view, string path) where T : Component
	{
		return view.transform.Find(path).GetComponent<T>();
	}

	static GallerySprite Image(BigGalleryList list, int index)
	{
		return list.GetItem(0, index).transform.Find("Image").GetComponent<GallerySprite>();
	}

	static void Click(Control control)
	{
		EngineHost.SetMouse(control.get_position() * Control.PixelScale + new Vector2(Screen.width, Screen.height) / 2);
		EngineHost.SetMouseButton(0, true);
		EngineHost.Frame();
		EngineHost.SetMouseButton(0, false);
		EngineHost.RunFrames(20);
	}

	[Fact]
	public void MediaListComesFromTheServer()
	{
		GameHost.Setup();
		var provider = new InfoGalleryProvider(new GalleryProvider());
		Assert.Equal(new[] { "m31-andromeda", "m31-core", "m31-wide" }, MediaList(provider, "M31"));
		Assert.Equal(new[] { "m31-andromeda", "m31-core", "m31-wide" }, provider.MediaListByObjectTag("M31"));
		Assert.Empty(MediaList(provider, "M99"));
		Assert.Empty(provider.MediaListByObjectTag("M42"));
	}

	[Fact]
	public void OpeningShowsPlaceholderThumbnailAndImageThenTheBar()
	{
		var ui = SkyInterface();
		var view = Open(ui, new InfoGalleryProvider(new GalleryProvider()), 1);
		var list = Find<BigGalleryList>(view, "BigGalleryList");
		var bar = Find<Control>(view, "GalleryNavigationBar");
		var share = Find<Button>(view, "GalleryNavigationBar/GalleryButtons/ShareButton");
		var widths = new List<int> { Image(list, 1).material.mainTexture.width };
		bool shareWithThumb = true;
		EngineHost.RunFrames(4);
		Assert.Equal(0f, bar.alpha);
		Assert.True(list.get_size().x < view.get_size().x);
		Assert.True(Wait(delegate {
			int w = Image(list, 1).material.mainTexture.width; Console.WriteLine("frame " + Time.frameCount + " " + w + " " + Image(list, 1).material.name);
			if (w != widths.Last()) widths.Add(w);
			if (w == 320) shareWithThumb = share.gameObject.activeSelf;
			return w == 960;
		}));
		EngineHost.RunFrames(20);

		Assert.Equal(new[] { 480, 320, 960 }, widths);
		Assert.Equal(1f, bar.alpha);
		Assert.Equal(view.get_size(), list.get_size());
		Assert.Equal("Core of M31", Find<SpriteText>(view, "GalleryNavigationBar/InfoTitle").Text);
		Assert.True(Find<Button>(view, "GalleryNavigationBar/GalleryButtons/PictureInfoButton").gameObject.activeSelf);
		Assert.False(shareWithThumb);
		Assert.True(share.gameObject.activeSelf);
		Assert.Equal("The bright central bulge of the Andromeda Galaxy with its dust lanes.\n\n(c) Sky Data Archive, placeholder image",
			Find<SpriteText>(view, "PictureInfoText/ContentText").Text);
		Assert.Equal("", Find<SpriteText>(view, "PictureInfoText/CopyrightText").Text);
	}
}
