/*
 * A full-screen gallery viewer: a zoomable list of pictures under a navigation bar, with an
 * overlay of picture info text. Three AnimatedFloat values, for the zoom transition, the
 * navigation bar fade and the info text fade, are advanced in OnLayout each frame and then applied
 * to the child controls. ShowImage zooms the list in from a thumbnail rectangle and then fades the
 * bar in; CloseImage reverses that order and deactivates the view. Whenever the centred picture
 * changes, picture metadata is requested from the PictureProvider and used to set the title, the
 * info text and which buttons are shown.
 */
using System;
using System.IO;
using UnityEngine;
using Evrerel.MathLib;
using Evrerel.Sharing;

namespace Evrerel.Interface {
public class BigGalleryView : Control {

	public delegate void Close ();

	public Close CloseDelegate;

	const float animationDuration = 0.3f;

	PictureProvider pictureProvider;
	/// <summary>
	/// Passes a new provider on to the list when the list already exists; Awake copies this field
	/// to the list, so a provider set before Awake is not lost.
	/// </summary>
	public PictureProvider PictureProvider {
		get { return pictureProvider; }
		set { if (value != pictureProvider) {
			pictureProvider = value;
			if (listView != null) listView.pictureProvider = pictureProvider;
		} }
	}

	Control navigationBar;
	SpriteText navigationTitle;
	Button navigationBackButton, pictureInfoButton, pictureShareButton;

	BigGalleryList listView;
	TextList infoText;

	ScaleMode imageScaleMode;
	public ScaleMode ImageScaleMode {
		get { return imageScaleMode; }
		set { if (value != imageScaleMode) {
			imageScaleMode = value;
			if (listView != null) listView.imageScaleMode = imageScaleMode;
		} }
	}

	/// <summary>
	/// Image ids. ShowImage assigns one of them to the list item as its ImageId.
	/// </summary>
	public string[] pictures;

	public override void Awake () {
		base.Awake ();

		// initialize navigation bar
		navigationBar = this.GetChild <Control> ("GalleryNavigationBar");
		navigationBar.GetComponent <NavigationBar> ().ForceInit ();
		// Gives every child of the bar the bar's own layer.
		navigationBar.gameObject.SetLayerRecursively (navigationBar.gameObject.layer);

		navigationTitle = navigationBar.transform.Find ("InfoTitle").GetComponent <SpriteText> ();

		navigationBackButton = navigationBar.GetChild <Button> ("BackButton");
		navigationBackButton.OnButtonClick = HandleBackButton;

		pictureInfoButton = navigationBar.GetChild <Button> ("GalleryButtons/PictureInfoButton");
		pictureInfoButton.OnButtonClick = OpenInfo;

		pictureShareButton = navigationBar.GetChild <Button> ("GalleryButtons/ShareButton");
		pictureShareButton.OnButtonClick = Share;

		// initialize image view
		var listViewTransform = transform.Find ("BigGalleryList");
		if (listViewTransform != null) {
			listView = listViewTransform.GetComponent <BigGalleryList> ();
			listView.pictureProvider = pictureProvider;
			listView.pictures = pictures;
			listView.OnPictureClick = OnPictureClick;
			listView.imageUpdated += OnImageUpdated;
		}

		// initialize info text
		infoText = this.GetChild <TextList> ("PictureInfoText");

		infoText.ContentText.transform.localPosition = Vector3.zero;
		infoText.CopyrightText.transform.localPosition = Vector3.zero;

		infoText.ShowReadMore = false;

		infoText.ContentText.gameObject.SetLayerRecursively (infoText.gameObject.layer);
		infoText.CopyrightText.gameObject.SetLayerRecursively (infoText.gameObject.layer);

		// style controls
		transform.ChangeStyleRecursively (Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
	}

	void Update () {
	}

	/// <summary>
	/// Runs each frame: advances any running animation by the frame time, then writes the current
	/// values to the controls.
	/// </summary>
	public override void OnLayout () {
		// navigation bar animation
		if (navBarAnimation.Processing) {
			navBarAnimation.Update (Time.deltaTime);
		}

		// image view animation
		if (transitionAnimation.Processing) {
			transitionAnimation.Update (Time.deltaTime);
		}

		// info text animation
		if (infoTextAnimation.Processing) {
			infoTextAnimation.Update (Time.deltaTime);
		}

		// setting animation results
		navigationBar.alpha = navBarAnimation.Current;
		infoText.alpha = infoTextAnimation.Current;

		if (listView != null) {
			// Interpolates from the thumbnail rectangle to full size: with transitionSize
			// (100,100), size (1000,1000) and Current 0.5, DesignSize is (550,550), and origin
			// (200,300) gives BorderMin (100,150).
			listView.DesignSize = transitionSize + (size - transitionSize) * transitionAnimation.Current;
			listView.BorderMin = transitionOrigin * (1f - transitionAnimation.Current);
			listView.AppearProgress = transitionAnimation.Current;
		}

		// previousIndex starts at -1, so the first layout always fills in the controls.
		if (index != previousIndex) {
			UpdateControls ();
			previousIndex = index;
		}
	}

	void OnImageUpdated () {
		UpdateControls ();
	}

	/// <summary>
	/// Metadata arrives through a callback, so the hiding below only covers the time until
	/// UpdateControlsByPictureData runs.
	/// </summary>
	void UpdateControls () {
		if (index >= 0 && index < pictures.Length) {
			var picture = listView.GetItem (0, index) as GalleryPicture;

			pictureProvider.mediaData (picture.ImageId, UpdateControlsByPictureData);
		}

		// While the info text is open, the info and share buttons stay hidden; the data callback
		// keeps them hidden too.
		if (infoTextVisible) {
			pictureInfoButton.SetActive (false);
			pictureShareButton.SetActive (false);
		}
	}

	void UpdateControlsByPictureData (GalleryPictureData mediaData) {

		var picture = listView.GetItem (0, index) as GalleryPicture;
		// Drops a reply meant for a picture that is no longer centred, for example after the user
		// scrolled before the data arrived.
		if (picture.ImageId != mediaData.id) {
			return;
		}

		navigationTitle.Text = mediaData.name;

		if (string.IsNullOrEmpty (mediaData.description) && string.IsNullOrEmpty (mediaData.copyright)) {
			pictureInfoButton.SetActive (false);
		}
		else {
			pictureInfoButton.SetActive (!infoTextVisible);
		}

		// The share button is shown only when the image file exists locally.
		var fileName = pictureProvider.imagePath (mediaData.id);
		if (!File.Exists (fileName)) {
			// hide after previous image share makes control invisible
			pictureShareButton.SetActive (false);
		}
		else {
			pictureShareButton.SetActive (!infoTextVisible);
		}

		Uri uriResult;
		bool validCopyright = Uri.TryCreate (mediaData.copyright, UriKind.Absolute, out uriResult)
			&& (uriResult.Scheme == "http" || uriResult.Scheme == "https");

		if (validCopyright) {
			// copyright on the new line
			infoText.Text = mediaData.description;
			infoText.Copyright = mediaData.copyright;
		}
		else {
			// copyright after text
			if (string.IsNullOrEmpty (mediaData.description)) {
				infoText.Text = mediaData.copyright;
			}
			else {
				infoText.Text = mediaData.description + "\n\n" + mediaData.copyright;
			}
			infoText.Copyright = string.Empty;
		}
	}

	public int index {
		get { return listView.CenterIndex; }
	}

	#region Navigation bar visibility animation

	bool navBarVisible = true;
	AnimatedFloat navBarAnimation = new AnimatedFloat ();

	#endregion

	#region Info text visibility animation

	bool infoTextVisible = true;
	AnimatedFloat infoTextAnimation = new AnimatedFloat ();
	public int previousIndex = -1;

	#endregion

	Vector2 transitionOrigin;
	Vector2 transitionSize;
	AnimatedFloat transitionAnimation = new AnimatedFloat ();

	public void ShowImage (int imageIndex, Vector2 origin, Vector2 size) {
		if (listView != null) {
			// Rebuilds the list for the current pictures and jumps to the chosen one without
			// animation.
			listView.pictures = this.pictures;
			listView.SimpleResetContent ();
			listView.ScrollToItem (0, imageIndex, false);

			var picture = listView.GetItem (0, imageIndex) as GalleryPicture;
			if (picture != null) {
				picture.ImageId = pictures [imageIndex];
			}

			transitionSize = size;
			listView.Anchor = new anchor[2];
			// These values are the rectangle that OnLayout interpolates from while Current rises
			// toward 1.
			transitionOrigin = origin;
		}

		// Chains the nav bar fade-in after the zoom. The handler clears itself so that later runs
		// of the transition do not trigger it.
		transitionAnimation.OnFinish = delegate {
			transitionAnimation.OnFinish = null;
			navBarAnimation.StartAnimation (1, 0, Curve.Linear, animationDuration);
		};
		transitionAnimation.StartAnimation (1, 0, Curve.Linear, animationDuration);

		// making it invisible immediately while the controler is being enabled
		infoTextAnimation.StartAnimation (0, 0, Curve.Linear, 0);

		// Together with the zero-length animation above, this starts the view with the info text
		// hidden.
		infoTextVisible = false;
	}

	public void CloseImage (Vector2 origin, Vector2 pictureSize) {
		// Ignores the request while the zoom or the bar fade is still running.
		if (transitionAnimation.Processing || navBarAnimation.Processing) {
			return;
		}

		navBarAnimation.OnFinish = delegate {
			navBarAnimation.OnFinish = null;

			if (listView != null) {
				transitionSize = pictureSize;
				transitionOrigin = origin;

				// Settles the list on its first visible item before shrinking back to the
				// thumbnail rectangle.
				listView.ScrollToItem (0, listView.FirstVisibleItem.Value, false);

				transitionAnimation.OnFinish = delegate {
					// The view deactivates itself only once the shrink has finished.
					SetActive (false);
					transitionAnimation.OnFinish = null;
				};
			}
			transitionAnimation.StartAnimation (0, 1, Curve.Linear, animationDuration);
		};
		navBarAnimation.StartAnimation (0, 1, Curve.Linear, animationDuration);
	}

	#region Control event handlers

	/// <summary>
	/// While the info text is open, Back closes it; otherwise the owner is notified through
	/// CloseDelegate.
	/// </summary>
	void HandleBackButton (Control who) {
		if (infoTextVisible) {
			OpenInfo (who);
		}
		else {
			if (CloseDelegate != null) {
				CloseDelegate ();
			}
		}
	}

	/// <summary>
	/// Toggles the info text. The fade starts from the current alpha, so a toggle in mid-fade
	/// continues from where it is. An analytics event is logged only on opening.
	/// </summary>
	void OpenInfo (Control who) {
		if (infoTextVisible) {
			infoTextAnimation.StartAnimation (0, infoText.alpha, Curve.Linear,
				animationDuration / infoText.alpha);
		}
		else {
			FlurryAgent.Instance.logEvent ("Info - GalleryPictureInfo");
			infoTextAnimation.StartAnimation (1, infoText.alpha, Curve.Linear,
				animationDuration / (1f - infoText.alpha));
		}

		infoTextVisible = !infoTextVisible;

		UpdateControls ();
	}

	void Share (Control who) {
		FlurryAgent.Instance.logEvent ("Info - GalleryShare");

		var text = string.Empty;

		// Uses the overload of mediaData that returns the data directly, unlike the callback form
		// in UpdateControls.
		var picture = listView.GetItem (0, index) as GalleryPicture;
		var imageData = pictureProvider.mediaData (picture.ImageId);

		var fileName = imageData.id;

		if (!string.IsNullOrEmpty (imageData.name)) {
			text += imageData.name + " ";
		}

		if (!string.IsNullOrEmpty (imageData.copyright)) {
			text += imageData.copyright + " ";
		}

		text += Localization.Localize ("TWITTER_COPYRIGHT_APODS") + " ";

		string sharingMessageLink = ShareProvider.GetSharingMessageLink ();
		if (!string.IsNullOrEmpty (sharingMessageLink)) {
			text += sharingMessageLink;
		}

		Sharing.Instance.ShareActivity (text, Localization.Localize ("EmailSubject"),
		                                pictureProvider.imagePath (fileName),
		                                pictureProvider.imageContentType (fileName));
	}

	/// <summary>
	/// A tap toggles the navigation bar. While the info text and the bar are both visible, taps are
	/// ignored, so the bar cannot be hidden over open info text. The index argument is not used.
	/// </summary>
	void OnPictureClick (int index) {
		if (infoTextVisible && navBarVisible) return;

		if (navBarVisible) {
			navBarAnimation.StartAnimation (0, navigationBar.alpha, Curve.Linear,
				animationDuration / navigationBar.alpha);
		}
		else {
			navBarAnimation.StartAnimation (1, navigationBar.alpha, Curve.Linear,
				animationDuration / (1f - navigationBar.alpha));
		}
		
		navBarVisible = !navBarVisible;
	}

	#endregion
}

}
