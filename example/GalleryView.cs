// The host's part: the sky scene's gallery view, the inactive BigGalleryView tree under /Interface.
using System.Reflection;
using Evrerel.Interface;
using UnityEngine;
using Anchor = Evrerel.Interface.Control.anchor;

public static partial class GameHost
{
	/// <summary>
	/// Builds the gallery under the interface object. A full-size BigGalleryView holds a 44-high
	/// navigation bar with a title, back, info and share buttons, then a picture list whose
	/// itemTemplate is an inactive GalleryPicture, then a 120-high info text panel.
	/// </summary>
	static partial void BuildGallery(GameObject interfaceObject)
	{
		var viewObject = new GameObject("BigGalleryView");
		// The object is deactivated before any components are added, so their Awake methods wait
		// until the view is first activated.
		viewObject.SetActive(false);
		viewObject.transform.parent = interfaceObject.transform;
		Place(viewObject.AddComponent<BigGalleryView>(), Anchor.BOTH_SIDE, Anchor.BOTH_SIDE, Vector2.zero, 0);

		// A z of -1 sets the bar and the info panel apart in depth from the list, which stays at
		// 0.
		var bar = Place(Make("GalleryNavigationBar", viewObject.transform).AddComponent<NavigationBar>(), Anchor.BOTH_SIDE, Anchor.MAX_SIDE, new Vector2(0, 44), -1);
		Make("InfoTitle", bar.transform).AddComponent<SpriteText>().styleKey = "textTitle";
		Place(Make("BackButton", bar.transform).AddComponent<Button>(), Anchor.MIN_SIDE, Anchor.CENTER, new Vector2(44, 44), 0);
		// This 88-wide holder fits the two 44-wide buttons placed at its MIN and MAX sides.
		var buttons = Place(Make("GalleryButtons", bar.transform).AddComponent<Control>(), Anchor.MAX_SIDE, Anchor.CENTER, new Vector2(88, 44), 0);
		Place(Make("PictureInfoButton", buttons.transform).AddComponent<Button>(), Anchor.MIN_SIDE, Anchor.CENTER, new Vector2(44, 44), 0);
		Place(Make("ShareButton", buttons.transform).AddComponent<Button>(), Anchor.MAX_SIDE, Anchor.CENTER, new Vector2(44, 44), 0);

		var list = Make("BigGalleryList", viewObject.transform).AddComponent<BigGalleryList>();
		list.mouseControl = true;
		list.imageScaleMode = Evrerel.Interface.ScaleMode.ASPECT_FILL_TO_FIT;
		var pictureObject = Make("Picture", list.transform);
		// The template is made inactive before GalleryPicture is added, so the template itself
		// stays hidden and its Awake does not run.
		pictureObject.SetActive(false);
		var picture = pictureObject.AddComponent<GalleryPicture>();
		picture.mouseControl = true;
		var image = Make("Image", pictureObject.transform, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<Evrerel.Interface.Sprite>();
		// imageSprite is a non-public field, so it is set through reflection. If the field is
		// renamed, GetField returns null and this line throws NullReferenceException.
		typeof(GalleryPicture).GetField("imageSprite", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(picture, image);
		list.itemTemplate = picture;

		var info = Place(Make("PictureInfoText", viewObject.transform).AddComponent<TextList>(), Anchor.BOTH_SIDE, Anchor.MIN_SIDE, new Vector2(0, 120), -1);
		info.BorderMin = info.BorderMax = new Vector2(16, 16);
		info.ContentText = Make("ContentText", info.transform).AddComponent<SpriteText>();
		info.ContentText.styleKey = "text";
		info.CopyrightText = Make("CopyrightText", info.transform).AddComponent<SpriteText>();
		info.CopyrightText.styleKey = "textSecondary";
	}

	static T Place<T>(T control, Anchor horizontal, Anchor vertical, Vector2 designSize, float z) where T : Control
	{
		control.Anchor = new[] { horizontal, vertical };
		control.DesignSize = designSize;
		control.transform.localPosition = new Vector3(0, 0, z);
		return control;
	}
}
