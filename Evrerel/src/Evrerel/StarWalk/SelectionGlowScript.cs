using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evrerel.StarWalk
{
	/// <summary>
	/// This class is responsible for rendering glow around selected object
	/// I draw a selected object to the separate render target,
	/// then the render target is shown as a sprite over the object.
	/// </summary>
	public class SelectionGlowScript : MonoBehaviour, INightMode
	{
		/// <summary>
		/// Layer that DrawGlow moves the selected object's hierarchy onto, so that glowCamera
		/// renders only that object.
		/// </summary>
		const string GLOW_LAYER_NAME = "Glow";
		/// <summary>
		/// Small z offset from the selected object's local z, used as the glow sprite's z for solar
		/// bodies and satellites.
		/// </summary>
		const float GLOW_SPRITE_EPS = 0.0001f;
		const float STAR_GLOW_SPRITE_Z = 10000.0f;
		const float DSO_GLOW_SPRITE_Z = 10001.0f;
		
		// Inspector variables
		public Camera observerCamera;//The camera the program renders the sky from
		public Camera starCamera;//The camera with which the stars are drawn
		public Camera hudCamera;//The camera with which the HUD is drawn
		public SkyViewerScript skyViewer;//The object for handling the sky view
		public SolarScript solarScript;//The SolarScript object, to get access to planets and moons game objects
		public SatellitesScript satellitesScript;//The SatellitesScript object, to get access to satellites game objects
		public StarsScript starsScript;//The StarsScript object, to get access to star buffers

		public RenderTexture glowTexture;//The texture to draw a selected object to
		public Texture sunGlowTexture;//The threshold mask for a sun
		public Texture dotObjectGlowTexture;//The threshold mask for small (small - is object <= 8px radius on screen) objects (solar bodies or dso)
		public SelectionScript selectionScript;//The SelectionScript object, to get access to an object
		public GlowRendererScript glowRendererScript;//The rendering script, which actually renders a selected object to the render target
		public Camera glowCamera;//The camera to draw a selected object with
		public GameObject glowSprite;//The glow sprite to draw
		public GameObject glowCameraSprite;

		private bool isGlowValid;//Is the current glow sprite valid?
		private SkyObjectType lastSelectedObjType;//The type (class) of a selected object (needed to check if glow sprite became invalid)
		private int lastSelectedObjNum;//The number (id) of a selected object (needed to check if glow sprite became invalid)
		/// <summary>
		/// Stored so that a relative scale change above float.Epsilon causes a redraw.
		/// </summary>
		private float lastSelectedObjScale;//The scale of the sky view (needed to check if glow sprite became invalid)
		private bool lastSelectedSunHasFlare;//Does the selected sun had a flare last update? (needed to check if glow sprite became invalid)
		/// <summary>
		/// Z rotation captured when the texture was drawn; later updates rotate the sprite by the
		/// difference instead of redrawing.
		/// </summary>
		private float lastGlowObjZRot;//Z rotation of the canvas, used to draw the glow
		private float nightCoef = 0.0f;
		private float glowAlpha;

		/// <summary>
		/// The alpha of the glow
		/// </summary>
		public float GlowAlpha {
			get {
				return glowAlpha;
			}
			set {
				// Setting the same alpha again neither retints nor redraws.
				if (glowAlpha == value)
					return;	
				glowAlpha = value;
				glowRendererScript.glowTint = TintColor (nightCoef, glowAlpha);
				InvalidateGlow ();
			}
		}

		void Start() {
			glowRendererScript.glowTint = TintColor (0.0f, 1.0f);
			
			// The render target is a square with the larger screen side, e.g. 1920x1080 gives
			// 1920x1920, and the sprite is scaled to that same side.
			int maxSize = Math.Max(Screen.width, Screen.height);
			glowTexture = new RenderTexture(maxSize, maxSize, 0, RenderTextureFormat.ARGB32);

			glowSprite.GetComponent<Renderer>().material.mainTexture = glowTexture;
			glowSprite.transform.localScale = new Vector3(maxSize, maxSize, 1.0f);
		}

		void OnDestroy() {
			if (glowTexture != null)
				Destroy(glowTexture);
		}
		
		/// <summary>
		/// Invalidate the glow sprite, so the script will redraw it next time
		/// </summary>
		public void InvalidateGlow() {
			isGlowValid = false;
		}
		
		/// <summary>
		/// Update the glow sprite of the selected object
		/// </summary>
		public void UpdateGlow() {
			// Stays false when no branch picks an object and camera, which drops the glow at the
			// end.
			bool needDrawing = false;//Does we need to draw something?
			SkyObject obj = selectionScript.GetSelectedObject;
			SelectedObject objTypeNum = selectionScript.SelectedTypeNum;
			if (obj == null || observerCamera == null || starCamera == null || hudCamera == null || skyViewer == null) {
				DropGlow();
				return;
			}
			Vector2 objScreenPos;
			float objDepth;
			selectionScript.CalcObjectScreenPositionAndDepth(obj, out objScreenPos, out objDepth);
			if (!SelectionScript.CheckIsOnScreen(objScreenPos, objDepth, observerCamera)) {
				DropGlow();
				return;
			}
			GameObject objToGlow = null;
			Camera objCam = null;
			bool needDrawGlowCameraSprite = false;
			float lensFlareRadius = 0.0f;
			float scale = skyViewer.Scale;
			float solarObjZRot = 0.0f;
			float glowSpriteZ = 0.0f;
			int glowTextureId = glowTexture.GetNativeTextureID();
			// A zero native id is treated as a texture without contents, so the glow is redrawn.
			if (glowTextureId == 0) {
				InvalidateGlow();
			}
			if (objTypeNum.type != lastSelectedObjType || objTypeNum.number != lastSelectedObjNum)
				InvalidateGlow();
			// Relative change of scale; the divisor is never below float.Epsilon, so a zero last
			// scale does not divide by zero.
			if (Mathf.Abs(scale - lastSelectedObjScale) / Mathf.Max(Mathf.Abs(lastSelectedObjScale), float.Epsilon) > float.Epsilon)
				InvalidateGlow();
			
			//Now we work with different object types. We set up rendering settings for each object.
			switch(objTypeNum.type) {
				case SkyObjectType.Planet://same procedure for solar system objects
				case SkyObjectType.Asteroid:
				case SkyObjectType.Dwarf:
				case SkyObjectType.Comet:
					SolarGameObject solarGameObject = solarScript.GetSolarGameObject (obj.id);
					Transform child = solarGameObject.gameObject.transform.Cast<Transform> ().FirstOrDefault ();
					objToGlow = child.gameObject;
					glowSpriteZ = objToGlow.transform.localPosition.z + GLOW_SPRITE_EPS;
					solarObjZRot = objToGlow.transform.localRotation.eulerAngles.z;
					objCam = hudCamera;
					float approximateSolarObjectScreenRadius = selectionScript.ApproximateSolarObjectScreenRadius(obj as SolarObject);
					// Bodies up to 8 px (times PixelScale) in radius get a fixed 75 px dot sprite
					// instead of their own mesh.
					if (approximateSolarObjectScreenRadius <= 8.0f * Control.PixelScale) {
						// small object, we need to draw a dot.
						objToGlow = glowCameraSprite;
						objToGlow.GetComponent<Renderer>().material.mainTexture = dotObjectGlowTexture;
						
						float glowSpriteSize = 75.0f * Control.PixelScale;
						objToGlow.transform.localScale = new Vector3(glowSpriteSize, glowSpriteSize, 1.0f);
						objToGlow.transform.position = new Vector3(objScreenPos.x, objScreenPos.y, 1.0f);
						needDrawGlowCameraSprite = true;
						objCam = hudCamera;
					}
					// If a sun is selected, we increase a glow
					if (objTypeNum.number == SkyCore.navigator.Sun.number) {
						lensFlareRadius = child.gameObject.GetComponent<LensFlare>().brightness;
						InvalidateGlow();
						if (lensFlareRadius > 0.0f) {
							GameObject sunObject = objToGlow;
							objToGlow = glowCameraSprite;
							objToGlow.GetComponent<Renderer>().material.mainTexture = sunGlowTexture;
							
							// With a flare, the glow sprite is four times the x scale of the Sun's
							// drawn object.
							float glowSpriteSize = sunObject.transform.localScale.x * 4.0f;
							objToGlow.transform.localScale = new Vector3(glowSpriteSize, glowSpriteSize, 1.0f);							
							objToGlow.transform.position = new Vector3(objScreenPos.x, objScreenPos.y, 1.0f);
							needDrawGlowCameraSprite = true;
						}
					}
					break;
				case SkyObjectType.DeepSpace:
					DeepSpaceObject deepSpaceObject = obj as DeepSpaceObject;
					objToGlow = deepSpaceObject.gameObject;
					glowSpriteZ = DSO_GLOW_SPRITE_Z;
					float approximateDsoScreenRadius = selectionScript.ApproximateDsoScreenRadius(obj as DeepSpaceObject);
					if (approximateDsoScreenRadius <= 8.0f * Control.PixelScale) {
						objToGlow = glowCameraSprite;
						objToGlow.GetComponent<Renderer>().material.mainTexture = dotObjectGlowTexture;
						
						float glowSpriteSize = 75.0f * Control.PixelScale;
						objToGlow.transform.localScale = new Vector3(glowSpriteSize, glowSpriteSize, 1.0f);
						objToGlow.transform.position = new Vector3(objScreenPos.x, objScreenPos.y, 1.0f);
						needDrawGlowCameraSprite = true;
						objCam = hudCamera;
					} else {
						objCam = starCamera;
						// Large deep-sky objects are drawn with the star camera and redrawn on
						// every update.
						InvalidateGlow();
					}
					break;
				case SkyObjectType.Satellite:
					objToGlow = satellitesScript.GetGameObject (obj.id).gameObject;
					glowSpriteZ = objToGlow.transform.localPosition.z + GLOW_SPRITE_EPS;
					objCam = hudCamera;
					solarObjZRot = objToGlow.transform.localRotation.eulerAngles.z;
					break;
				case SkyObjectType.Star:
					Star star = obj as Star;
					objToGlow = glowCameraSprite;
					glowSpriteZ = STAR_GLOW_SPRITE_Z;
					// Buffer 5 uses the sprite texture of buffer 4.
					int buffer = star.buffer == 5 ? 4 : star.buffer;
					objToGlow.GetComponent<Renderer>().material.mainTexture = starsScript.GetStarBufferSpriteTexture (buffer);
						
					StarByte bytedStar = starsScript.GetStarByte(star.id);
					float approximateScreenRadius = selectionScript.ApproximateStarScreenRadius(bytedStar, star.buffer);
					float minSize = 48.0f * Control.PixelScale;
					// Brighter buffers get larger sprites, e.g. 6 buffers and buffer 2 scale the
					// radius by 4^0.3 ≈ 1.52, never below 48 px times PixelScale.
					approximateScreenRadius = Mathf.Max (minSize, approximateScreenRadius * Mathf.Pow (starsScript.StarBuffers.Length - star.buffer, 0.3f));
					objToGlow.transform.localScale = new Vector3 (approximateScreenRadius, approximateScreenRadius, 1.0f);						
					objToGlow.transform.position = new Vector3(objScreenPos.x, objScreenPos.y, 1.0f);
					needDrawGlowCameraSprite = true;
					objCam = hudCamera;
					break;
			}
			
			if (objToGlow != null && objCam != null) {
				needDrawing = true;
				if (!isGlowValid) {
					// glowCameraSprite is enabled only for this render and disabled right after,
					// so it is not seen in the normal view.
					if (needDrawGlowCameraSprite)
						glowCameraSprite.SetActive(true);
					DrawGlow(objCam, objToGlow, objScreenPos);
					if (needDrawGlowCameraSprite)
						glowCameraSprite.SetActive(false);
					// The cache is recorded only after a redraw; invalidation checks in later
					// updates compare against these values.
					lastSelectedObjType = objTypeNum.type;
					lastSelectedObjNum = objTypeNum.number;
					lastSelectedObjScale = scale;
					lastSelectedSunHasFlare = lensFlareRadius > 0.0f;
					lastGlowObjZRot = solarObjZRot;
					isGlowValid = true;
				}
				
				if (!glowSprite.activeSelf)
					glowSprite.SetActive(true);
				Matrix4x4 trs = Matrix4x4.TRS(new Vector3(objScreenPos.x, objScreenPos.y, 0.0f), Quaternion.identity, Vector3.one);
				// Rotating by the change since the last draw lets the cached texture follow the
				// object's rotation without a redraw.
				trs = trs * Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(solarObjZRot - lastGlowObjZRot, Vector3.forward), Vector3.one);
				glowSprite.transform.localPosition = trs.CalcPosition ();
				// Only z is replaced: the object's z plus the offset for solar bodies and
				// satellites, or a fixed z for stars and deep-sky objects.
				glowSprite.transform.localPosition = new Vector3(glowSprite.transform.localPosition.x, glowSprite.transform.localPosition.y, glowSpriteZ);
				glowSprite.transform.localRotation = trs.CalcRotation ();
			}
			if (!needDrawing)
				DropGlow();
		}

		/// <summary>
		/// Renders objToGlow alone into glowTexture with a camera copied from objCam and recentred
		/// on the object.
		/// </summary>
		void DrawGlow(Camera objCam, GameObject objToGlow, Vector2 objScreenPos) {
			int glowLayer = LayerMask.NameToLayer(GLOW_LAYER_NAME);
			// Копируем состояние камеры объекта в камеру свечения.
			glowCamera.CopyFrom(objCam);
			// Привязываем камеру привязываем камеру к состоянию
			glowCamera.transform.localPosition = objCam.transform.localPosition;
			glowCamera.transform.localRotation = objCam.transform.localRotation;
			glowCamera.transform.localScale = objCam.transform.localScale;
			// Изменяем центр камеры так, чтобы ее центр проходил через центр рисуемого объекта.
			// Для коррекции центра используем ортогональную проекцию.
			if (!objCam.isOrthoGraphic) {
				// Non ortho graphic
				float far = objCam.farClipPlane;
				float near = objCam.nearClipPlane;
				// Half of the vertical field of view.
				float fieldOfViewInRadians = objCam.fieldOfView / 2.0f * Mathf.Deg2Rad;
				float up = near * Mathf.Tan(fieldOfViewInRadians);
				float right = up * objCam.aspect;
				// The frustum is made square using the larger half extent, matching the square
				// render target. E.g. near 0.3, fov 60, aspect 16/9: up ≈ 0.173, right ≈ 0.308,
				// maximum ≈ 0.308.
				float maximum = Mathf.Max(up, right);
				Vector3 objScreenPosInViewportSpace = objCam.ScreenCenteredToViewportPoint(new Vector3(objScreenPos.x, objScreenPos.y, 0.0f));
				// Viewport 0.5 maps to the centre; 0.75 on x with right 0.308 gives an offset of
				// 0.154 at the near plane.
				objScreenPosInViewportSpace.x = (objScreenPosInViewportSpace.x - 0.5f) * 2.0f * right;
				objScreenPosInViewportSpace.y = (objScreenPosInViewportSpace.y - 0.5f) * 2.0f * up;
				glowCamera.projectionMatrix = Matrix4x4Extensions.PerspectiveOffCenter(-maximum + objScreenPosInViewportSpace.x, maximum + objScreenPosInViewportSpace.x,
				                                                        -maximum + objScreenPosInViewportSpace.y, maximum + objScreenPosInViewportSpace.y, near, far);
			} else {
				// Ortho graphic view. We need to use different approach
				float up = objCam.orthographicSize;
				float right = up * objCam.aspect;
				Vector3 objScreenPosInViewportSpace = objCam.ScreenCenteredToViewportPoint(new Vector3(objScreenPos.x, objScreenPos.y, 0.0f));
				objScreenPosInViewportSpace.x = (objScreenPosInViewportSpace.x - 0.5f) * 2.0f * right;
				objScreenPosInViewportSpace.y = (objScreenPosInViewportSpace.y - 0.5f) * 2.0f * up;
				objScreenPosInViewportSpace.z = 0.0f;
				// In orthographic mode the camera is moved instead of skewing the frustum, and the
				// square view covers the wider side, e.g. aspect 1.5 and size 540 give 810.
				glowCamera.orthographicSize = Mathf.Max(1.0f, objCam.aspect) * objCam.orthographicSize;
				glowCamera.aspect = 1.0f;
				glowCamera.transform.localPosition += objCam.transform.localRotation * objScreenPosInViewportSpace;
			}
			// Устанавливаем маску и устанавливем камере режим отображения только фона
			// Установливаем фоновый цвет - черный с нулевой непрозрачностью.
			glowCamera.cullingMask = 1 << glowLayer;
			glowCamera.clearFlags = CameraClearFlags.SolidColor;
			glowCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			// Устанавливаем объекты на слой свечения.
			Queue<int> backupedLayers = new Queue<int>();
			// Layers are saved in breadth-first order; RestoreLayers walks the same order, so the
			// hierarchy must not change between the two calls.
			SetLayer(objToGlow.transform, glowLayer, backupedLayers);
			// Рендерим
			glowRendererScript.RenderGlow(glowCamera, glowTexture);
			// Восстанавливаем слои объектов.
			RestoreLayers(objToGlow.transform, backupedLayers);
			// Сбрасываем матрицу проекции
			glowCamera.ResetProjectionMatrix();
		}

		/// <summary>
		/// Passing null changes layers without saving them.
		/// </summary>
		private static void SetLayer(Transform root, int layerToSet, Queue<int> backupedLayers) {
			if (backupedLayers != null)
				backupedLayers.Clear();
			Queue<Transform> processor = new Queue<Transform>();
			processor.Enqueue(root);
			while(processor.Count != 0) {
				Transform current = processor.Dequeue();
				if (backupedLayers != null)
					backupedLayers.Enqueue(current.gameObject.layer);
				current.gameObject.layer = layerToSet;
				foreach(Transform t in current)
					processor.Enqueue(t);
			}
		}
		
		/// <summary>
		/// Needs one saved layer per node in breadth-first order; a shorter queue makes Dequeue
		/// throw InvalidOperationException.
		/// </summary>
		private static void RestoreLayers(Transform root, Queue<int> backupedLayers) {
			Queue<Transform> processor = new Queue<Transform>();
			processor.Enqueue(root);
			while(processor.Count != 0) {
				Transform current = processor.Dequeue();
				current.gameObject.layer = backupedLayers.Dequeue();
				foreach(Transform t in current)
					processor.Enqueue(t);
			}
		}
		
		/// <summary>
		/// Scales x and y only; z keeps its value. Saved scales follow breadth-first order for
		/// RestoreScale.
		/// </summary>
		private static void SetScaleCoef(Transform root, float scaleCoef, Queue<Vector3> backupedScale) {
			if (backupedScale != null)
				backupedScale.Clear();
			Queue<Transform> processor = new Queue<Transform>();
			processor.Enqueue(root);
			while(processor.Count != 0) {
				Transform current = processor.Dequeue();
				if (backupedScale != null )
					backupedScale.Enqueue(current.localScale);
				Vector3 scale = current.localScale;
				scale.x *= scaleCoef;
				scale.y *= scaleCoef;
				current.localScale = scale;
				foreach(Transform t in current)
					processor.Enqueue(t);
			}
		}
		
		/// <summary>
		/// Needs exactly the queue filled by SetScaleCoef on the same unchanged hierarchy.
		/// </summary>
		private static void RestoreScale(Transform root, Queue<Vector3> backupedScale) {
			Queue<Transform> processor = new Queue<Transform>();
			processor.Enqueue(root);
			while(processor.Count != 0) {
				Transform current = processor.Dequeue();
				current.localScale = backupedScale.Dequeue();
				foreach(Transform t in current)
					processor.Enqueue(t);
			}
		}
		
		private void DropGlow() {
			if (glowSprite.activeSelf)
				glowSprite.SetActive(false);
			// Resetting the cached type to None makes the next visible selection differ from the
			// cache and redraw.
			lastSelectedObjType = SkyObjectType.None;
			lastSelectedObjNum = 0;
			lastSelectedObjScale = 1.0f;
			lastSelectedSunHasFlare = false;	
			lastGlowObjZRot = 0.0f;
		}

		private Color TintColor(float nightCoef, float alpha) {
			alpha = Mathf.Clamp01(alpha);
			// Night 0 gives pure green and 1 pure red, e.g. 0.25 gives (0.25, 0.75, 0, alpha).
			return new Color(255.0f * nightCoef / 255.0f, 255.0f * (1.0f - nightCoef) / 255.0f, 0.0f, alpha);
		}

		public void SetNightCoef (float nightCoefArg) {
			// Setting the same coefficient again neither retints nor redraws.
			if (nightCoefArg == nightCoef)
				return;
			nightCoef = nightCoefArg;
			glowRendererScript.glowTint = TintColor(nightCoef, glowAlpha);
			InvalidateGlow();
		}
	}
}
