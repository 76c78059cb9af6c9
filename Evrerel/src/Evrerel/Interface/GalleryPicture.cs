/*
 * A scrollable-list picture tile that shows a placeholder from a PictureProvider, replaces it with
 * the thumbnail, and, once IsThumb is set false, with the full image, then sizes its sprite by a
 * ScaleMode. Setting ImageId (through Initialize or directly) resets to the placeholder and
 * requests the thumbnail into ThumbUpdate. Clearing IsThumb requests the full texture into
 * ImageUpdate, and ThumbUpdate makes that request too when it arrives while IsThumb is already
 * false. Every texture swap stores its pixel size in ImageSize, whose setter calls Layout on the
 * parent, and then raises imageUpdated. OnLayout turns imageSize against the control's size into
 * uv values and a DesignSize.
 */
using UnityEngine;
using MiniJSON;
using System;

namespace Evrerel.Interface {
	/**
	 * Bildelement eines Bildarchivs zur Anzeige der Bilder in einer scrollbaren Liste
	 */
	public class GalleryPicture : Control {
		protected string imageId;					// mediaId zum Bild
        private PictureProvider pictureProvider;

        private ScaleMode imageMode;
		/// <summary>
		/// In the *_TO_FIT modes, 0 gives the fill layout and 1 the fit layout, with values between
		/// blending linearly; it is not clamped and changing it does not trigger a layout by
		/// itself.
		/// </summary>
		public float modeProgress = 0f;				// Interpolationswert beim Scalieren mit den *_TO_FIT-Modi

        public bool CenteredAndPixelPerfect = false;// gibt an, ob der Platzhalter zentriert und pixelgenau dargestellt wird
		
		private Vector2 imageSize;

		private Material imageMaterial;	// wird beim ersten Zugriff vom PictureProvider geholt, wenn null

        private Action onImageUpdated = null;
        /// <summary>
        /// Custom accessors route subscribers into the private delegate so the class itself can
        /// invoke it; it fires after every texture swap, including the reset to the placeholder.
        /// </summary>
        public event Action imageUpdated {
            add { onImageUpdated += value; }
            remove { onImageUpdated -= value; }
        }

        [SerializeField]
        private Sprite imageSprite;
        /// <summary>
        /// Starts true, so only the thumbnail is requested until IsThumb is set false.
        /// </summary>
        private bool isThumb = true;
        /// <summary>
        /// True while the placeholder is shown; OnLayout combines it with CenteredAndPixelPerfect.
        /// </summary>
        protected bool isDummy = true;

        public Action<string> OnPictureClick;

        /// <summary>
        /// The provider is assigned before the id because the ImageId setter only requests a
        /// texture when a provider is present; if the id is unchanged the setter does nothing and
        /// no request is made.
        /// </summary>
        public void Initialize(PictureProvider pictureProvider, string imageId){
            this.pictureProvider = pictureProvider;
            ImageId = imageId;
        }

        public string ImageId {
            get {
                return imageId;
            }

            set {
                // Assigning null still resets to the placeholder but requests nothing.
                if (imageId != value) {
                    imageId = value;
                    ResetToDummy();
                    if (imageId != null && pictureProvider != null) {
                        // The thumbnail is requested first; the full image follows through IsThumb
                        // or ThumbUpdate.
                        pictureProvider.GetTextureByMediaId(imageId, true, ThumbUpdate);
                    }
                }
            }
        }

        public bool IsThumb {
            get {
                return isThumb;
            }

            set {
                // Setting it back to true requests nothing and leaves the current texture as it
                // is.
                if (isThumb != value) {
                    isThumb = value;

                    // If the thumbnail has not arrived yet, ThumbUpdate will issue another
                    // full-size request when it does.
                    if (imageId != null && !isThumb && pictureProvider != null) {
                        pictureProvider.GetTextureByMediaId(imageId, false, ImageUpdate);
                    }
                }
            }

        }

        public bool HasMedia
        {
            get
            {
                // True only when the provider returns metadata for the current id.
                return imageId != null && pictureProvider != null && pictureProvider.mediaData(imageId) != null;
            }
        }

        public ScaleMode ImageMode {
			get {
				return imageMode;
			}
			
			set {
				if (imageMode != value) {
					imageMode = value;
					// Layout runs right away so the new mode takes effect without waiting for
					// another layout pass.
					Layout(get_parent());
				}
			}
		}

		public Vector2 ImageSize {
			get {
				return imageSize;
			}
			
			set {
				if (imageSize != value) {
					imageSize = value;
					Layout(get_parent());
				}
			}
		}

		public Material ImageMaterial {
			get {
                if (imageMaterial == null) {
                    imageMaterial = pictureProvider.ImageMaterial();
                }
				return imageMaterial;
			}
		}

		/// <summary>
		/// ResetToDummy and the thumbnail request both need a provider, so when none is set yet
		/// Awake changes nothing and Initialize does the work later.
		/// </summary>
		public override void Awake () {
			base.Awake();

            ResetToDummy();

            if (imageId != null && pictureProvider != null) {
                pictureProvider.GetTextureByMediaId(imageId, true, ThumbUpdate);
            }

		}

        /// <summary>
        /// Frees a loaded picture texture first, then shows the provider's placeholder for the
        /// current isThumb, takes ImageSize from the placeholder texture and raises imageUpdated;
        /// without a sprite or provider it does nothing and isDummy keeps its value.
        /// </summary>
        private void ResetToDummy() {
            if (imageSprite != null && pictureProvider != null){

                DestroyTexture();

                imageSprite.SetMaterial(this.pictureProvider.DummyMaterial(isThumb));
                imageSprite.SetTexture(this.pictureProvider.DummyMaterial(isThumb).mainTexture);
                isDummy = true;

                ImageSize = new Vector2(imageSprite.material.mainTexture.width, imageSprite.material.mainTexture.height);
                if (onImageUpdated != null) {
                    onImageUpdated();
                }
            }
        }

        /// <summary>
        /// Destroys the shown texture only when the renderer's material name starts with
        /// ImageMaterial's name; Unity names per-renderer material copies with an " (Instance)"
        /// suffix, hence the prefix test, and placeholder textures under the dummy material are
        /// left alone.
        /// </summary>
        public void DestroyTexture() {
            if (imageSprite != null) {
                MeshRenderer mr = imageSprite.gameObject.GetComponent<MeshRenderer>();
                if (mr != null && mr.material != null &&
                     mr.material.name.StartsWith(ImageMaterial.name) &&
                     mr.material.mainTexture != null){

                    UnityEngine.Object.Destroy(mr.material.mainTexture);
                }
            }
        }

        /// <summary>
        /// Handles the full-size texture; null textures and callbacks whose mediaId no longer
        /// matches ImageId are ignored, so a late result for an earlier id cannot overwrite the
        /// current one.
        /// </summary>
        private void ImageUpdate(string mediaId, Texture2D texture) {
            if (texture != null && imageSprite != null && mediaId == ImageId) {
                // Clamping stops edge sampling from wrapping to the opposite side of the texture.
                texture.wrapMode = TextureWrapMode.Clamp;
                // The material is only replaced when the sprite shows a different one, such as the
                // placeholder material.
                if (imageSprite.material == null ||
                    (imageSprite.material != null && ImageMaterial != null && !imageSprite.material.name.StartsWith(ImageMaterial.name))){
                    imageSprite.SetMaterial(ImageMaterial);
                }
                // The thumbnail it replaces is owned too.
                DestroyTexture();
                imageSprite.SetTexture(texture);
                isDummy = false;

                ImageSize = new Vector2(texture.width, texture.height);
                if (onImageUpdated != null) {
                    onImageUpdated();
                }
            }
        }

        /// <summary>
        /// Handles the thumbnail the same way as ImageUpdate, except that it does not call
        /// DestroyTexture first.
        /// </summary>
        private void ThumbUpdate(string mediaId, Texture2D texture){
            if (texture != null && imageSprite != null && mediaId == ImageId) {
                texture.wrapMode = TextureWrapMode.Clamp;
                if (imageSprite.material == null ||
                    (imageSprite.material != null && ImageMaterial != null && !imageSprite.material.name.StartsWith(ImageMaterial.name))){
                    imageSprite.SetMaterial(ImageMaterial);
                }
                imageSprite.SetTexture(texture);
                isDummy = false;

                ImageSize = new Vector2(texture.width, texture.height);
                if (onImageUpdated != null) {
                    onImageUpdated();
                }

                // Chains the full-size request; isThumb is false here, so false is passed.
                if (!isThumb && pictureProvider != null){
                    pictureProvider.GetTextureByMediaId(imageId, isThumb, ImageUpdate);
                }
            }
        }

		/// <summary>
		/// Reports the current id, which may be null.
		/// </summary>
		public override void OnClick(Vector2 pos) {
            if (OnPictureClick != null) {
                OnPictureClick(imageId);
            }
		}

		/// <summary>
		/// Requires a sprite with a material and a nonzero imageSize; the ratios below divide image
		/// pixels by the control's size, so a zero size component yields infinite ratios.
		/// </summary>
		public override void OnLayout() {
            if (imageSprite != null && imageSprite.material != null && imageSize != Vector2.zero) {
                ScaleMode mode = ImageMode;

                // While the placeholder is shown and CenteredAndPixelPerfect is set, SCALE_FILL,
                // ASPECT_FILL and ASPECT_FIT become ASPECT_FILLPIXELPERF and the blending modes
                // become their pixel-perfect blending variants; any other mode is kept.
                if (isDummy && CenteredAndPixelPerfect) {
                    switch (ImageMode) {
                        case ScaleMode.SCALE_FILL:
                            mode = ScaleMode.ASPECT_FILLPIXELPERF;
                            break;
                        case ScaleMode.ASPECT_FILL:
                            mode = ScaleMode.ASPECT_FILLPIXELPERF;
                            break;
                        case ScaleMode.ASPECT_FIT:
                            mode = ScaleMode.ASPECT_FILLPIXELPERF;
                            break;
                        case ScaleMode.ASPECT_FILL_TO_FIT:
                            mode = ScaleMode.ASPECT_FILLPIXELPERF_TO_FIT;
                            break;
                        case ScaleMode.ASPECT_FILL_TO_FIT_CALINFO:
                            mode = ScaleMode.ASPECT_FILLPIXELPERF_TO_FIT_CALINFO;
                            break;
                        case ScaleMode.ASPECT_FILLPIXELPERF:
                            mode = ScaleMode.ASPECT_FILLPIXELPERF;
                            break;
                        case ScaleMode.ASPECT_FILLPIXELPERF_TO_FIT:
                            mode = ScaleMode.ASPECT_FILLPIXELPERF_TO_FIT;
                            break;
                        case ScaleMode.ASPECT_FILLPIXELPERF_TO_FIT_CALINFO:
                            mode = ScaleMode.ASPECT_FILLPIXELPERF_TO_FIT_CALINFO;
                            break;
                        default:
                            mode = ImageMode;
                            break;
                    }
                }

                switch (mode) {
                    case ScaleMode.SCALE_FILL:
                        // Shows the whole texture at its own pixel size divided by PixelScale,
                        // independent of the control's size.
                        imageSprite.uv_size = Vector2.one;
                        imageSprite.uv_left = 0f;
                        imageSprite.uv_top = 0f;
                        imageSprite.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
                        imageSprite.DesignSize = imageSize/PixelScale;
                        break;
                    case ScaleMode.ASPECT_FILL:
                        {
                            // Example: imageSize 200x100 and size 100x100 give ratios 2 and 1,
                            // uv_size (2,1), uv_left 0.5, uv_top 0, and DesignSize
                            // (100,100)/PixelScale; DesignSize always equals size/PixelScale in
                            // this mode.
                            float ratioX = imageSize.x / size.x;
                            float ratioY = imageSize.y / size.y;
                            float ratioMin = Math.Min(ratioX, ratioY);
                            Vector2 uv_size = new Vector2(ratioX / ratioMin, ratioY / ratioMin);
                            imageSprite.uv_size = uv_size;
                            imageSprite.uv_left = (uv_size.x - 1f) / 2f;
                            imageSprite.uv_top = (uv_size.y - 1f) / 2f;
                            imageSprite.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
                            imageSprite.DesignSize = new Vector2(imageSize.x / ratioX, imageSize.y / ratioY) / PixelScale;
                        }
                        break;
                    case ScaleMode.ASPECT_FIT:	// formats width and height to fit into size defined by size.x and size.y (using width)
                        {
                            // Example: 200x100 into 100x100 gives ratioMax 2 and DesignSize
                            // (100,50)/PixelScale, so the whole image fits and the shorter side
                            // leaves space.
                            float ratioX = imageSize.x / size.x;
                            float ratioY = imageSize.y / size.y;
                            float ratioMax = Math.Max(ratioX, ratioY);
                            imageSprite.uv_size = Vector2.one;
                            imageSprite.uv_left = 0f;
                            imageSprite.uv_top = 0f;
                            imageSprite.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
                            imageSprite.DesignSize = (imageSize / ratioMax) / PixelScale;
                        }
                        break;
                    case ScaleMode.ASPECT_FILL_TO_FIT:
                        {
                            // Blends ASPECT_FILL toward ASPECT_FIT; with 200x100 into 100x100 at
                            // modeProgress 0.5, uv_size is (1.5,1), uv_left 0.25, and DesignSize
                            // is (200/2, 100/1.5), about (100,66.7), divided by PixelScale.
                            float ratioX = imageSize.x / size.x;
                            float ratioY = imageSize.y / size.y;
                            float ratioMin = Math.Min(ratioX, ratioY);
                            float ratioMax = Math.Max(ratioX, ratioY);
                            Vector2 uv_size = new Vector2(ratioX / ratioMin, ratioY / ratioMin);
                            imageSprite.uv_size = uv_size + (Vector2.one - uv_size) * modeProgress;
                            imageSprite.uv_left = (uv_size.x - 1f) / 2f * (1f - modeProgress);
                            imageSprite.uv_top = (uv_size.y - 1f) / 2f * (1f - modeProgress);
                            imageSprite.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
                            imageSprite.DesignSize = new Vector2(imageSize.x / (ratioX + (ratioMax - ratioX) * modeProgress), imageSize.y / (ratioY + (ratioMax - ratioY) * modeProgress)) / PixelScale;
                        }
                        break;
                    case ScaleMode.ASPECT_FILL_TO_FIT_CALINFO:
                        {
                            float ratioX = imageSize.x / size.x;
                            float ratioY = imageSize.y / size.y;
                            float ratioMin = Math.Min(ratioX, ratioY);
                            float ratioMax = Math.Max(ratioX, ratioY);
                            // Same blend, but uv_size is first scaled by 1.1 at progress 0,
                            // shrinking to 1.0 at progress 1, so the end state matches ASPECT_FIT.
                            Vector2 uv_size = new Vector2(ratioX / ratioMin, ratioY / ratioMin) * (1.1f - (0.1f*modeProgress));
                            imageSprite.uv_size = uv_size + (Vector2.one - uv_size) * modeProgress;
                            imageSprite.uv_left = (uv_size.x - 1f) / 2f * (1f - modeProgress);
                            imageSprite.uv_top = (uv_size.y - 1f) / 2f * (1f - modeProgress);
                            imageSprite.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
                            imageSprite.DesignSize = new Vector2(imageSize.x / (ratioX + (ratioMax - ratioX) * modeProgress), imageSize.y / (ratioY + (ratioMax - ratioY) * modeProgress)) / PixelScale;
                        }
                        break;
                    case ScaleMode.ASPECT_FILLPIXELPERF:
                        {
                            // Uses the raw ratios without normalizing, so a 50x50 image in a
                            // 100x100 control gets uv_size (0.5,0.5) and offsets of -0.25, while
                            // DesignSize still equals size/PixelScale.
                            float ratioX = imageSize.x / size.x;
                            float ratioY = imageSize.y / size.y;
                            Vector2 uv_size = new Vector2(ratioX, ratioY);
                            imageSprite.uv_size = uv_size;
                            imageSprite.uv_left = (uv_size.x - 1f) / 2f;
                            imageSprite.uv_top = (uv_size.y - 1f) / 2f;
                            imageSprite.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
                            imageSprite.DesignSize = new Vector2(imageSize.x / ratioX, imageSize.y / ratioY) / PixelScale;
                        }
                        break;
                    case ScaleMode.ASPECT_FILLPIXELPERF_TO_FIT:
                    case ScaleMode.ASPECT_FILLPIXELPERF_TO_FIT_CALINFO:
                        {
                            // Blends the pixel-perfect layout toward the fit layout by
                            // modeProgress; the CALINFO variant shares this branch unchanged.
                            float ratioX = imageSize.x / size.x;
                            float ratioY = imageSize.y / size.y;
                            float ratioMax = Math.Max(ratioX, ratioY);
                            Vector2 uv_size = new Vector2(ratioX, ratioY);
                            imageSprite.uv_size = uv_size + (Vector2.one - uv_size) * modeProgress;
                            imageSprite.uv_left = (uv_size.x - 1f) / 2f * (1f - modeProgress);
                            imageSprite.uv_top = (uv_size.y - 1f) / 2f * (1f - modeProgress);
                            imageSprite.Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
                            imageSprite.DesignSize = new Vector2(imageSize.x / (ratioX + (ratioMax - ratioX) * modeProgress), imageSize.y / (ratioY + (ratioMax - ratioY) * modeProgress)) / PixelScale;
                        }
                        break;
                }

                // Applies the uv and size values set above to the sprite's mesh.
                imageSprite.UpdateMesh();
            }
		}
	}
}
