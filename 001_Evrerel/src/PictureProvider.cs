using System;
using Evrerel;
using UnityEngine;

public abstract class PictureProvider
{
	protected GalleryProvider galleryProvider;

	protected abstract string imageAttachment(GalleryPictureData picData, bool isThumb);

	public abstract string dummyResourcePath(bool isThumb);

	public GalleryPictureData mediaData(string mediaId)
	{
		throw new NotImplementedException();
	}

	public void mediaData(string mediaId, Action<GalleryPictureData> loaded)
	{
		throw new NotImplementedException();
	}

	public string imagePath(string mediaId)
	{
		throw new NotImplementedException();
	}

	public string imageContentType(string mediaId)
	{
		throw new NotImplementedException();
	}

	public void GetTextureByMediaId(string mediaId, bool isThumb, Action<string, Texture2D> loaded)
	{
		throw new NotImplementedException();
	}

	public Material ImageMaterial()
	{
		throw new NotImplementedException();
	}

	public Material DummyMaterial(bool isThumb)
	{
		throw new NotImplementedException();
	}
}
