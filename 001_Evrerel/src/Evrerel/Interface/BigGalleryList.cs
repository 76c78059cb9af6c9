using System;

namespace Evrerel.Interface
{
	public class BigGalleryList : Control
	{
		public PictureProvider pictureProvider;
		public ScaleMode imageScaleMode;
		public string[] pictures;
		public Action<int> OnPictureClick;
		public event Action imageUpdated;

		public Control GetItem(int section, int index)
		{
			throw new NotImplementedException();
		}

		public int CenterIndex
		{
			get { throw new NotImplementedException(); }
		}

		public void SimpleResetContent()
		{
			throw new NotImplementedException();
		}

		public void ScrollToItem(int section, int index, bool animated)
		{
			throw new NotImplementedException();
		}

		public int? FirstVisibleItem
		{
			get { throw new NotImplementedException(); }
		}

		public float AppearProgress
		{
			set { throw new NotImplementedException(); }
		}
	}
}
