/*
 * Picks gallery picture sizes and placeholder texture paths to fit the device screen, and looks up
 * media lists for a tag through the gallery provider. Screen dimensions are read once and cached
 * in nullable fields. ImageSize holds the long and short sides, ScreenProportions sorts the aspect
 * ratio into bucket 0, 1 or 2, and DummyThumbSize derives a pixel thumbnail size from that bucket.
 * imageAttachment uses these values to choose one of a picture's available sizes and returns it as
 * a "WxH" string, and dummyResourcePath maps them to a placeholder texture path.
 */
using System;
using System.Collections.Generic;
using Evrerel;
using Evrerel.MathLib;
using UnityEngine;

public class InfoGalleryProvider : PictureProvider
{
	private Vector2? _dummythumbSize;
	private Vector2? imageSize;
	private int? screenProportions;
	public List<string> galleryDescription = new List<string>();
	public InfoGalleryProvider(GalleryProvider galleryProvider)
	{
		this.galleryProvider = galleryProvider;
    }

    InfoGalleryProvider()
    { }

	/// <summary>
	/// Fetches the tag-to-folder map, then requests that folder's media. An unknown tag yields an
	/// empty list, so the callback is invoked on both branches.
	/// </summary>
	public void MediaListByObjectTag(string tag, Action<List<string>> mediaListUpdated)
	{
		galleryProvider.RequestGalleryTags(delegate(Dictionary<string, string> tags) {
			if (tags.ContainsKey(tag)) {
				galleryProvider.RequestGalleryFolderMedia(tags[tag], delegate(List<string> mediaList) {
					mediaListUpdated(mediaList);
				});
			} else {
				mediaListUpdated(new List<string>());
			}
		});
	}
	
	/// <summary>
	/// Synchronous counterpart that returns an empty list, never null, when the tag has no folder
	/// or the folder has no media list.
	/// </summary>
	public List<string> MediaListByObjectTag(string tag)
	{
		List<string> ret = null;
		string folderId = galleryProvider.getFolderId(tag);
		if (folderId != null) {
			ret = galleryProvider.getFolderMedia(folderId);
		}
        if (ret == null) {
            return new List<string>();
        }
        return ret;
	}
	
	/// <summary>
	/// Returns null when there is no data or no sizes. Otherwise the result is the largest-area
	/// size whose long and short sides each fit within the screen's, regardless of orientation. If
	/// none fits, the smallest-area size is used. For example, on a 1024x768 screen, 800x600 fits
	/// but 1200x900 does not.
	/// </summary>
	protected override string imageAttachment(GalleryPictureData picData, bool isThumb)
	{
		if (picData == null || picData.sizes.Length < 1) {
			return null;
		}
		
		int maxSizeValue = 0;
		int minSizeValue = int.MaxValue;
		Vector2I? bestSize = null;
		Vector2I? worstSize = null;
		foreach (Vector2I size in picData.sizes) {
			int sizeValue = size.x * size.y;			
			//max side <= max side of screen
			//and min side <= min side of screen
			if (Math.Max(size.x, size.y) <= Math.Max(ImageSize.x, ImageSize.y) &&
				Math.Min(size.x, size.y) <= Math.Min(ImageSize.x, ImageSize.y) &&
				sizeValue > maxSizeValue)
			{
				bestSize = size;
				maxSizeValue = sizeValue;
			}
			if (sizeValue < minSizeValue) {
				worstSize = size;
				minSizeValue = sizeValue;
			}
		}
		if (bestSize == null) {
			bestSize = worstSize;
		}
		// For thumbnails, the choice is replaced by the size whose short side is nearest the thumb
		// width in pixels. Only sizes whose width/height ratio is within 0.05 of the chosen size
		// qualify, and because of <= a later size wins a tie.
		if (isThumb) {
			//adjust size to be close to thumb size
			float proportion = (float)bestSize.Value.x/bestSize.Value.y;
			int requiredSizeValue = (int)(ThumbSize.x*Utils.PixelScale(1)); //approximaton in px
			int minSizeDiffValue = int.MaxValue;
			foreach (Vector2I size in picData.sizes) {
				int sizeDiffValue = Math.Abs(Math.Min(size.x, size.y) - requiredSizeValue);
				if (sizeDiffValue <= minSizeDiffValue &&
					Mathf.Abs((float)size.x/size.y - proportion) < 0.05f)
				{
					bestSize = size;
					minSizeDiffValue = sizeDiffValue;
				}
			}			
		}
		return bestSize.Value.x + "x" + bestSize.Value.y;
	}
	
	public override string dummyResourcePath(bool isThumb)
	{
		// The scaled thumb width selects the placeholder: for example, 150 gives dummy_142 and 200
		// gives dummy_210. Full images are chosen by proportion bucket instead.
		if (isThumb) {
			float displaySide =  ThumbSize.x*Utils.PixelScale(1);
			if (displaySide < 158f) {
				return "Textures/Gallery/dummy_" + 142;
			}
			else if (displaySide < 320f) {
				return "Textures/Gallery/dummy_" + 210;
			}
			else if (displaySide < 768f) {
				return "Textures/Gallery/dummy_" + 480;
			} else {
				return "Textures/Gallery/dummy_" + 1024;
			}
		} else {
            switch (ScreenProportions) {
            case 0: //4:3
                return "Textures/Gallery/dummy_" + 1024;
            case 1: //3:2
                return "Textures/Gallery/dummy_" + 480;
            case 2: //16:9
                return "Textures/Gallery/dummy_" + 568;
            default:
                return "Textures/Gallery/dummy_" + 480;
            }
		}
    }
    
    /// <summary>
    /// Returns the same value as DummyThumbSize.
    /// </summary>
    public Vector2 ThumbSize {
        get {
            return DummyThumbSize;
        }
    }

    public Vector2 DummyThumbSize {
        get {
            // Computed once from the proportion bucket and then cached.
            if (!_dummythumbSize.HasValue) {
				//in pixels
                switch (ScreenProportions) {
                    case 0: //4:3
                        _dummythumbSize = new Vector2(210, 158);
                        break;
                    case 1: //3:2
                        _dummythumbSize = new Vector2(142, 94);
                        break;
                    case 2: //16:9
                        _dummythumbSize = new Vector2(168, 94);
                        break;
                    default:
                        _dummythumbSize = Vector2.zero;
                        break;
                }
            }
            return _dummythumbSize.Value;
        }
    }
	
    public Vector2 ImageSize {
        get {
            // Cached on first read. x holds the longer screen side and y the shorter, so size
            // checks ignore orientation.
            if (!imageSize.HasValue) {
                //either width or height will be longer anyway
                imageSize = new Vector2(
                    Math.Max(Screen.width, Screen.height),
                    Math.Min(Screen.width, Screen.height) );
            }
            return imageSize.Value;
        }
    }
	
    /// <returns><c>0</c> for 4:3 displays, <c>1</c> for 3:2 displays and <c>2</c> for 16:9 displays</returns>
    private int ScreenProportions {
        get {
            // The thresholds are midpoints between neighbouring ratios: about 1.417 between 4:3
            // and 3:2, and about 1.639 between 3:2 and 16:9. For example, 2048x1536 gives 1.333,
            // which is bucket 0, and 1136x640 gives 1.775, which is bucket 2.
            if (!screenProportions.HasValue) {
                float longerSide = Mathf.Max(Screen.width, Screen.height);
                float shorterSide = Mathf.Min(Screen.width, Screen.height);
                var proportion = longerSide/shorterSide;
                //assume the nearest supported display size
                var proportion_3_2 = (double)3/2;
                var proportion_4_3 = (double)4/3;
                var proportion_16_9 = (double)16/9;
                if (proportion < (proportion_4_3+proportion_3_2)/2) {
                    //some of 4:3 half-sizes
                    screenProportions = 0;
                } else if (proportion < (proportion_3_2+proportion_16_9)/2) {
                    //either 3:2 display or weird proportions which are closer to 3:2 than 16:9
                    screenProportions = 1;
                } else {
                    //most likely 16:9 screen or some weird proportions
                    screenProportions = 2;
                }
            }
            return screenProportions.Value;
        }
    }
}
