using System;
using System.Collections.Generic;

public class GalleryProvider
{
	public void RequestGalleryTags(Action<Dictionary<string, string>> loaded)
	{
		throw new NotImplementedException();
	}

	public void RequestGalleryFolderMedia(string folderId, Action<List<string>> loaded)
	{
		throw new NotImplementedException();
	}

	public string getFolderId(string tag)
	{
		throw new NotImplementedException();
	}

	public List<string> getFolderMedia(string folderId)
	{
		throw new NotImplementedException();
	}
}
