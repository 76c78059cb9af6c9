/*
 * Covers the picture gallery: InfoGalleryProvider's media lists, picture records, attachment sizes
 * and placeholders; BigGalleryView opening, tapping, sharing, swiping and closing;
 * GalleryPicture's scale modes; and AnimatedFloat. View tests build the sky with an empty
 * persistent-data folder under the temp path and give the view a provider and the M31 media list.
 * They then run frames through Wait until the asynchronous loads have landed. Taps are simulated
 * by placing the mouse on a control and holding the button for one frame.
 */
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
using Mode = Evrerel.Interface.ScaleMode;

public class GalleryTests
{
	/// <summary>
	/// Paths, under BigGalleryView, of the navigation bar and its buttons.
	/// </summary>
	const string Bar = "GalleryNavigationBar/", Buttons = Bar + "GalleryButtons/";

	/// <summary>
	/// A subclass only so that the test can call imageAttachment.
	/// </summary>
	class Probe : InfoGalleryProvider
	{
		public Probe() : base(new GalleryProvider()) { }
		public string Attachment(GalleryPictureData data, bool isThumb) { return imageAttachment(data, isThumb); }
	}

	/// <summary>
	/// Pairs the arguments into sizes: Data(320, 240, 960, 720) gives 320x240 and 960x720, and an
	/// odd last argument is dropped by the integer division.
	/// </summary>
	static GalleryPictureData Data(params int[] sides)
	{
		var sizes = new Vector2I[sides.Length / 2];
		for (int i = 0; i < sizes.Length; i++) sizes[i] = new Vector2I { x = sides[2 * i], y = sides[2 * i + 1] };
		return new GalleryPictureData("p", sizes, new Dictionary<string, string>(), "p", null, null);
	}

	static Transform SkyInterface()
	{
		GameHost.Setup();
		string folder = Path.Combine(Path.GetTempPath(), "GalleryTests");
		// Each view test starts from an empty persistent-data folder, so files saved by an earlier
		// run are not found.
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
		EngineHost.SetPersistentDataPath(folder);
		GameHost.BuildSky();
		return GameObject.Find("/Interface").transform;
	}

	static bool Wait(Func<bool> done)
	{
		// Sleeps 3 ms per frame so that background loads can finish, and gives up with false after
		// 3000 frames.
		return EngineHost.RunUntil(delegate { System.Threading.Thread.Sleep(3); return done(); }, 3000);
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
		// The view grows from this small rectangle; CloseImage with the same values shrinks the
		// list back to 84x63.
		view.ShowImage(index, new Vector2(100, 50), new Vector2(84, 63));
		return view;
	}

	static T Find<T>(BigGalleryView view, string path) where T : Component { return view.transform.Find(path).GetComponent<T>(); }

	static GallerySprite Image(BigGalleryList list, int index) { return list.GetItem(0, index).transform.Find("Image").GetComponent<GallerySprite>(); }

	static void Click(Control control)
	{
		// get_position is in design units from the screen centre, so it is scaled by PixelScale
		// and shifted by half the screen. At PixelScale 2 on a 1280x720 screen, (10, -5) becomes
		// (660, 350).
		EngineHost.SetMouse(control.get_position() * Control.PixelScale + new Vector2(Screen.width, Screen.height) / 2);
		EngineHost.SetMouseButton(0, true);
		EngineHost.Frame();
		EngineHost.SetMouseButton(0, false);
		// Twenty frames let the tap's animation finish before the caller checks.
		EngineHost.RunFrames(20);
	}

	[Fact]
	public void MediaListComesFromTheServer()
	{
		GameHost.Setup();
		var provider = new InfoGalleryProvider(new GalleryProvider());
		var m31 = new[] { "m31-andromeda", "m31-core", "m31-wide" };
		Assert.Equal(m31, MediaList(provider, "M31"));
		// Once fetched, the one-argument form returns the same list; for a tag not fetched before,
		// it returns an empty list.
		Assert.Equal(m31, provider.MediaListByObjectTag("M31"));
		Assert.Empty(MediaList(provider, "M99"));
		Assert.Empty(provider.MediaListByObjectTag("M42"));
	}

	[Fact]
	public void OpeningShowsPlaceholderThumbnailAndImageThenTheBar()
	{
		var view = Open(SkyInterface(), new InfoGalleryProvider(new GalleryProvider()), 1);
		var list = Find<BigGalleryList>(view, "BigGalleryList");
		var bar = Find<Control>(view, "GalleryNavigationBar");
		var share = Find<Button>(view, Buttons + "ShareButton");
		// Collects each new width of picture 1's texture. First comes the placeholder, 568 wide,
		// as PlaceholdersFollowTheScreen gives for 1280x720 at 320 dpi, then the 320-wide
		// thumbnail, then the 960-wide image.
		var widths = new List<int> { Image(list, 1).material.mainTexture.width };
		bool shareWithThumb = true;
		EngineHost.RunFrames(4);
		// While loading, the bar is hidden and the list is still smaller than the view.
		Assert.Equal(0f, bar.alpha);
		Assert.True(list.get_size().x < view.get_size().x);
		Assert.True(Wait(delegate {
			int w = Image(list, 1).material.mainTexture.width;
			if (w != widths.Last()) widths.Add(w);
			// The share button's state is sampled while the thumbnail shows, and it must be hidden
			// then.
			if (w == 320) shareWithThumb = share.gameObject.activeSelf;
			return w == 960;
		}));
		EngineHost.RunFrames(20);

		Assert.Equal(new[] { 568, 320, 960 }, widths);
		Assert.Equal(1f, bar.alpha);
		Assert.Equal(view.get_size(), list.get_size());
		Assert.Equal("Core of M31", Find<SpriteText>(view, Bar + "InfoTitle").Text);
		Assert.True(Find<Button>(view, Buttons + "PictureInfoButton").gameObject.activeSelf);
		Assert.False(shareWithThumb);
		Assert.True(share.gameObject.activeSelf);
		Assert.Equal("The bright central bulge of the Andromeda Galaxy with its dust lanes.\n\n(c) Sky Data Archive, placeholder image",
			Find<SpriteText>(view, "PictureInfoText/ContentText").Text);
		Assert.Equal("", Find<SpriteText>(view, "PictureInfoText/CopyrightText").Text);
	}

	[Fact]
	public void TapsShareInfoBackAndClose()
	{
		var provider = new InfoGalleryProvider(new GalleryProvider());
		var view = Open(SkyInterface(), provider, 1);
		bool closed = false;
		view.CloseDelegate = delegate { closed = true; };
		var picture = Find<BigGalleryList>(view, "BigGalleryList").GetItem(0, 1);
		var bar = Find<Control>(view, "GalleryNavigationBar");
		var info = Find<TextList>(view, "PictureInfoText");
		var infoButton = Find<Button>(view, Buttons + "PictureInfoButton");
		var share = Find<Button>(view, Buttons + "ShareButton");
		var title = Find<SpriteText>(view, Bar + "InfoTitle");
		// The share button starts shown: only after the record (the title) has come does it tell that the file exists.
		Assert.True(Wait(delegate { return title.Text == "Core of M31" && share.gameObject.activeSelf && bar.alpha == 1f; }));

		// A tap on the picture toggles the bar: hidden, then shown again.
		Click(picture);
		Assert.Equal(0f, bar.alpha);
		Click(picture);
		Assert.Equal(1f, bar.alpha);

		Click(share);
		// The share text joins the title, the credit and two localized strings with spaces; the
		// file is the 960x720 JPEG of m31-core.
		Assert.Equal("Core of M31 (c) Sky Data Archive, placeholder image " + Localization.Localize("TWITTER_COPYRIGHT_APODS") + " "
			+ Localization.Localize("SHARE_LINK"), Sharing.Instance.Text);
		Assert.Equal(Localization.Localize("EmailSubject"), Sharing.Instance.Subject);
		Assert.EndsWith("m31-core_960x720.jpeg", Sharing.Instance.FilePath);
		Assert.True(File.Exists(Sharing.Instance.FilePath));
		Assert.Equal("image/jpeg", Sharing.Instance.ContentType);
		Assert.Contains("FlurryAgent.logEvent: Info - GalleryShare", EngineHost.Log);

		Click(infoButton);
		Assert.Equal(1f, info.alpha);
		Assert.Contains("FlurryAgent.logEvent: Info - GalleryPictureInfo", EngineHost.Log);
		// With the info open, the info and share buttons are hidden; a tap on the picture then
		// still leaves the bar shown.
		Assert.False(infoButton.gameObject.activeSelf || share.gameObject.activeSelf);
		Click(picture);
		Assert.Equal(1f, bar.alpha);

		var back = Find<Button>(view, Bar + "BackButton");
		// The first Back closes the info, and only the second calls CloseDelegate.
		Click(back);
		Assert.Equal(0f, info.alpha);
		Assert.False(closed);
		Click(back);
		Assert.True(closed);

		// Closing fades the bar within 10 frames and deactivates the view within 20, leaving the
		// list at the 84x63 it grew from.
		view.CloseImage(new Vector2(100, 50), new Vector2(84, 63));
		EngineHost.RunFrames(10);
		Assert.Equal(0f, bar.alpha);
		Assert.True(view.gameObject.activeSelf);
		EngineHost.RunFrames(10);
		Assert.False(view.gameObject.activeSelf);
		Assert.Equal(new Vector2(84, 63), Find<BigGalleryList>(view, "BigGalleryList").get_size());
	}

	[Fact]
	public void SwipingShowsTheOtherPicturesData()
	{
		var view = Open(SkyInterface(), new InfoGalleryProvider(new GalleryProvider()), 1);
		var list = Find<BigGalleryList>(view, "BigGalleryList");
		var title = Find<SpriteText>(view, Bar + "InfoTitle");
		var infoButton = Find<Button>(view, Buttons + "PictureInfoButton");
		var bar = Find<Control>(view, "GalleryNavigationBar");
		Assert.True(Wait(delegate { return title.Text == "Core of M31" && bar.alpha == 1f; }));
		Texture thumb = null;

		EngineHost.SetMouseButton(0, true);
		// The drag runs over three frames at x 640, 440 and 240, 400 pixels to the left, with the
		// button held down.
		for (int x = 640; x >= 240; x -= 200)
		{
			EngineHost.SetMouse(new Vector2(x, 360));
			EngineHost.Frame();
			// Half way, the next picture shows its thumbnail.
			if (x == 440)
				Assert.True(Wait(delegate { thumb = Image(list, 2).material.mainTexture; return thumb.name.StartsWith("m31-wide/"); }));
		}
		EngineHost.SetMouseButton(0, false);
		// Dragging left moves from picture 1 to picture 2, whose title then shows.
		Assert.True(Wait(delegate { return list.CenterIndex == 2 && list.FirstVisibleItem == 2 && title.Text == "M31 with M32 and M110"; }));
		// The info button stays hidden on this picture, as in LatePictureDataIsDropped.
		Assert.False(infoButton.gameObject.activeSelf);
		// The full image replaces the thumbnail, which goes.
		Assert.True(Wait(delegate { return Image(list, 2).material.mainTexture != thumb; }));
		EngineHost.Frame();
		// Compared with == so that UnityEngine.Object's equality can count the destroyed thumbnail
		// as null.
		Assert.True(thumb == null);

		list.ScrollToItem(0, 0, true);
		Assert.True(Wait(delegate { return title.Text == "Andromeda Galaxy"; }));
		Assert.StartsWith("The Andromeda Galaxy,", Find<SpriteText>(view, "PictureInfoText/ContentText").Text);
		Assert.Equal("https://www.sky-data.example/credits/m31-andromeda", Find<SpriteText>(view, "PictureInfoText/CopyrightText").Text);
	}

	[Fact]
	public void LatePictureDataIsDropped()
	{
		var ui = SkyInterface();
		var provider = new InfoGalleryProvider(new GalleryProvider());
		GalleryPictureData wide = null;
		// m31-wide's record is fetched first, so it is ready when the view is scrolled to it.
		provider.mediaData("m31-wide", delegate(GalleryPictureData data) { wide = data; });
		Assert.True(Wait(delegate { return wide != null; }));
		var view = Open(ui, provider, 0);
		// Jumps straight to picture 2 while the request for picture 0's record is still open.
		Find<BigGalleryList>(view, "BigGalleryList").ScrollToItem(0, 2, false);
		string title = null;
		bool info = true;
		// Called right after the view's own callback for the late record.
		provider.mediaData("m31-andromeda", delegate {
			title = Find<SpriteText>(view, Bar + "InfoTitle").Text;
			info = Find<Button>(view, Buttons + "PictureInfoButton").gameObject.activeSelf;
		});
		Assert.True(Wait(delegate { return title != null; }));
		// The late m31-andromeda record must not overwrite picture 2's title or show its info
		// button.
		Assert.Equal("M31 with M32 and M110", title);
		Assert.False(info);
	}

	[Fact]
	public void AttachmentsFollowTheScreen()
	{
		GameHost.Setup(1280, 720, 320);
		var probe = new Probe();
		// A thumbnail takes 320x240 out of the three sizes.
		Assert.Equal("320x240", probe.Attachment(Data(320, 240, 960, 720, 2048, 1536), true));
		// For full images on this 1280x720 screen, 2048x1536 is taken over 4000x3000, and 1280x720
		// over 640x360 and 1024x768.
		Assert.Equal("2048x1536", probe.Attachment(Data(4000, 3000, 2048, 1536), false));
		Assert.Equal("1280x720", probe.Attachment(Data(640, 360, 1280, 720, 1024, 768), false));

		GameHost.Setup(1024, 768, 160);
		// The same list on a 1024x768 screen gives 1024x768.
		Assert.Equal("1024x768", new Probe().Attachment(Data(640, 360, 1280, 720, 1024, 768), false));
	}

	/// <summary>
	/// On the 960x640, 160 dpi screen the placeholder is half the screen, 480x320; on the 1024x768
	/// screen it is the whole screen.
	/// </summary>
	[Theory]
	[InlineData(1280, 720, 320, 568, 320, 480, 320)]
	[InlineData(1024, 768, 160, 1024, 768, 210, 158)]
	[InlineData(960, 640, 160, 480, 320, 142, 94)]
	public void PlaceholdersFollowTheScreen(int width, int height, float dpi, int w, int h, int thumbW, int thumbH)
	{
		GameHost.Setup(width, height, dpi);
		var p = new InfoGalleryProvider(new GalleryProvider());
		Texture image = p.DummyMaterial(false).mainTexture, thumb = p.DummyMaterial(true).mainTexture;
		Assert.Equal(new[] { w, h, thumbW, thumbH }, new[] { image.width, image.height, thumb.width, thumb.height });
	}

	[Fact]
	public void ExtensionAndContentTypeComeFromTheType()
	{
		var types = new Dictionary<string, string> { { "a", "image/png" }, { "b", "video/mp4" }, { "c", "" }, { "d", "text/plain" } };
		var data = new GalleryPictureData("p", new Vector2I[0], types, "p", null, null);
		// An empty type falls back to .jpeg and image/jpeg, while an unknown type such as
		// text/plain gives no extension.
		Assert.Equal(new[] { ".png", ".mp4", ".jpeg", "" }, new[] { "a", "b", "c", "d" }.Select(data.Extension));
		Assert.Equal(new[] { "image/png", "image/jpeg" }, new[] { "a", "c" }.Select(data.ContentType));
	}

	[Fact]
	public void ScaleModesPlaceTheImage()
	{
		// Works on a copy of the Picture template, so the view's own item is left alone.
		var picture = UnityEngine.Object.Instantiate(SkyInterface().Find("BigGalleryView/BigGalleryList/Picture").GetComponent<GalleryPicture>());
		picture.gameObject.SetActive(true);
		picture.Initialize(new InfoGalleryProvider(new GalleryProvider()), "none");
		var sprite = picture.transform.Find("Image").GetComponent<GallerySprite>();
		float ps = Control.PixelScale;
		picture.DesignSize = new Vector2(100, 100);
		// Sets the mode, then compares the sprite's uv size and left edge and its pixel size
		// (DesignSize times PixelScale) inside the 100x100 frame.
		Action<Mode, float, float, float, float, float> check = delegate(Mode mode, float uvX, float uvY, float left, float w, float h)
		{
			picture.ImageMode = mode;
			Assert.Equal(new Vector2(uvX, uvY), sprite.uv_size);
			Assert.Equal(left, sprite.uv_left, 4);
			Assert.Equal(w, sprite.DesignSize.x * ps, 3);
			Assert.Equal(h, sprite.DesignSize.y * ps, 3);
		};
		picture.ImageSize = new Vector2(200, 100);
		// A 200x100 image filling the frame: uv size (2, 1), left 0.5, and 0.25 for the mesh's
		// first uv x. In every case here, left equals (uv size x minus 1) / 2.
		check(Mode.ASPECT_FILL, 2, 1, 0.5f, 100, 100);
		Assert.Equal(0.25f, sprite.GetComponent<MeshFilter>().sharedMesh.uv[0].x, 4);
		check(Mode.ASPECT_FIT, 1, 1, 0, 100, 50);
		// Halfway from fill (uv 2) to fit (uv 1), the uv size is 1.5, left is (1.5 - 1) / 2 =
		// 0.25, and the height is 100 / 1.5, about 66.67.
		picture.modeProgress = 0.5f;
		check(Mode.ASPECT_FILL_TO_FIT, 1.5f, 1, 0.25f, 100, 200f / 3f);
		picture.ImageSize = new Vector2(50, 50);
		// A 50x50 image shown pixel-perfect uses half the uv range of the 100 frame: uv 0.5, left
		// -0.25.
		check(Mode.ASPECT_FILLPIXELPERF, 0.5f, 0.5f, -0.25f, 100, 100);
		// With CenteredAndPixelPerfect set, ASPECT_FIT gives the same result for this image, and
		// the CALINFO mode at progress 0.5 sits halfway between 0.5 and 1.
		picture.CenteredAndPixelPerfect = true;
		check(Mode.ASPECT_FIT, 0.5f, 0.5f, -0.25f, 100, 100);
		check(Mode.ASPECT_FILL_TO_FIT_CALINFO, 0.75f, 0.75f, -0.125f, 100, 100);
	}

	[Fact]
	public void AnimatedFloatEndsOnce()
	{
		var a = new AnimatedFloat();
		int finished = 0;
		a.OnFinish = delegate { finished++; };
		a.StartAnimation(1, 0, Curve.Linear, 0.3f);
		// After 0.15 s of 0.3 s, the linear value is halfway.
		a.Update(0.15f);
		Assert.Equal(0.5f, a.Current, 4);
		Assert.True(a.Processing);
		// The next two updates overrun the duration: the value stops at 1 and OnFinish fires only
		// once.
		a.Update(0.2f);
		a.Update(0.1f);
		Assert.Equal(new object[] { 1f, false, 1 }, new object[] { a.Current, a.Processing, finished });

		a.StartAnimation(0, 1, Curve.NonLinear, 1f);
		a.Update(0.25f);
		// 0.15625 equals 3t² - 2t³ at t = 0.25.
		Assert.Equal(1f - 0.15625f, a.Current, 4);
		// A zero duration ends at once, without any Update, and still calls OnFinish, now for the
		// second time.
		a.StartAnimation(1, 1, Curve.Linear, 0);
		Assert.Equal(new object[] { 1f, false, 2 }, new object[] { a.Current, a.Processing, finished });
	}
}
