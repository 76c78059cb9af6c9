using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A horizontal pager over pictures, one page as large as the list. Only the pages in view have
	/// items (copies of itemTemplate); the centred one shows its full image in imageScaleMode with
	/// AppearProgress as its mode progress. After a drag or a fling it settles on a whole page.
	/// </summary>
	public class BigGalleryList : Control
	{
		const float settleSpeed = 12f;

		public PictureProvider pictureProvider;
		public ScaleMode imageScaleMode;
		public string[] pictures;
		public Action<int> OnPictureClick;
		public event Action imageUpdated;
		public GalleryPicture itemTemplate;

		Dictionary<int, GalleryPicture> items = new Dictionary<int, GalleryPicture>();
		float scrollPosition;
		float? target;
		float appearProgress = 1f;
		bool updating;

		int Count
		{
			get { return pictures == null ? 0 : pictures.Length; }
		}

		public Control GetItem(int section, int index)
		{
			UpdateItems();
			GalleryPicture item;
			return items.TryGetValue(index, out item) ? item : null;
		}

		public int CenterIndex
		{
			get { return Count == 0 ? -1 : Mathf.Clamp(Mathf.RoundToInt(scrollPosition), 0, Count - 1); }
		}

		public int? FirstVisibleItem
		{
			get {
				int? first = null;
				foreach (int index in items.Keys) {
					if (first == null || index < first.Value) {
						first = index;
					}
				}
				return first;
			}
		}

		public float AppearProgress
		{
			set { appearProgress = value; }
		}

		public void SimpleResetContent()
		{
			foreach (int index in new List<int>(items.Keys)) {
				RemoveItem(index);
			}
		}

		public void ScrollToItem(int section, int index, bool animated)
		{
			if (animated) {
				target = index;
			} else {
				target = null;
				SetScroll(index);
			}
		}

		void SetScroll(float position)
		{
			scrollPosition = Mathf.Clamp(position, 0f, Mathf.Max(0, Count - 1));
			UpdateItems();
		}

		bool InView(int index)
		{
			return index >= 0 && index < Count && Mathf.Abs(index - scrollPosition) < 1f;
		}

		// Makes the items of the pages in view, drops the others, and asks the centred one for its full image.
		void UpdateItems()
		{
			// A new item's first events reach the view, which asks for items again: that call finds the item made so far.
			if (updating || pictureProvider == null || itemTemplate == null) {
				return;
			}
			updating = true;
			foreach (int index in new List<int>(items.Keys)) {
				if (!InView(index) || items[index] == null) {
					RemoveItem(index);
				}
			}
			for (int i = Mathf.FloorToInt(scrollPosition); i <= Mathf.CeilToInt(scrollPosition); i++) {
				if (InView(i) && !items.ContainsKey(i)) {
					CreateItem(i);
				}
			}
			GalleryPicture center;
			if (items.TryGetValue(CenterIndex, out center)) {
				center.IsThumb = false;
			}
			updating = false;
		}

		void CreateItem(int index)
		{
			GalleryPicture item = UnityEngine.Object.Instantiate(itemTemplate);
			item.transform.parent = transform;
			Utils.SetLayerRecursively(item.gameObject, gameObject.layer);
			item.gameObject.SetActive(true);
			items[index] = item;
			item.imageUpdated += OnItemImageUpdated;
			item.OnPictureClick = delegate(string mediaId) {
				if (OnPictureClick != null) {
					OnPictureClick(index);
				}
			};
			item.ImageMode = imageScaleMode;
			item.IsThumb = index != CenterIndex;
			item.Initialize(pictureProvider, pictures[index]);
		}

		void RemoveItem(int index)
		{
			GalleryPicture item = items[index];
			items.Remove(index);
			if (item != null) {
				item.imageUpdated -= OnItemImageUpdated;
				item.OnPictureClick = null;
				item.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}

		void OnItemImageUpdated()
		{
			if (imageUpdated != null) {
				imageUpdated();
			}
		}

		public override void OnLayout()
		{
			UpdateItems();
			int center = CenterIndex;
			foreach (KeyValuePair<int, GalleryPicture> pair in items) {
				GalleryPicture item = pair.Value;
				item.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
				item.DesignSize = size;
				item.BorderMin = new Vector2(2f * (pair.Key - scrollPosition) * size.x, 0f);
				item.modeProgress = pair.Key == center ? appearProgress : 1f;
				item.ImageMode = imageScaleMode;
			}
		}

		public override bool IsScrollable()
		{
			return true;
		}

		public override void OnMove(Vector2 pos, Vector2 deltaPos)
		{
			target = null;
			if (size.x > 0f) {
				SetScroll(scrollPosition - deltaPos.x / (size.x * PixelScale));
			}
		}

		// A fling goes on to the page in its direction.
		public override void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
		{
			if (deltaPos.x < 0f) {
				target = Mathf.Ceil(scrollPosition);
			} else if (deltaPos.x > 0f) {
				target = Mathf.Floor(scrollPosition);
			}
		}

		void Update()
		{
			if (MouseManager.ScrolledControl == this) {
				return;
			}
			float to = Mathf.Clamp(target.HasValue ? target.Value : Mathf.Round(scrollPosition), 0f, Mathf.Max(0, Count - 1));
			if (to == scrollPosition) {
				target = null;
				return;
			}
			float next = scrollPosition + (to - scrollPosition) * Mathf.Min(1f, settleSpeed * Time.deltaTime);
			if (Mathf.Abs(to - next) < 0.01f) {
				next = to;
				target = null;
			}
			SetScroll(next);
		}
	}
}
