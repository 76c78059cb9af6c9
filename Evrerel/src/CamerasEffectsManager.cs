/*
 * Takes over the rendering of registered cameras while blur (or the HDR bloom and tonemapping
 * path) is active. Update decides each frame whether effects should run; on a change it disables
 * the registered cameras and sorts them by depth, or turns them back on. OnPreRender then renders
 * them by hand into temporary render textures and composites the pre-blur cameras on top. It blits
 * the result to the screen and stores a blurred copy in a global shader texture. Awake must run
 * first, because it finds the effect components on this GameObject and checks their support.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityStandardAssets.ImageEffects;

public class CamerasEffectsManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it holds whichever instance woke last.
	/// </summary>
	private static CamerasEffectsManager instance;
	public static CamerasEffectsManager Instance { get { return instance; } }

	/// <summary>
	/// ARGBHalf is the format RenderCameras requests for rtHDR.
	/// </summary>
	public static bool HDRSupported { get { return SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf); } }

	/// <summary>
	/// Kept sorted by ascending depth, so manual rendering follows the order Unity would use.
	/// </summary>
	public List<Camera> mainCameras = new List<Camera>();
	public List<Camera> preBlurCameras = new List<Camera>();
		
	/// <summary>
	/// rt serves the blur-only path, while rtHDR and rtLDR serve the HDR path. All three are
	/// temporary textures, released by the Disable methods.
	/// </summary>
	public RenderTexture rtHDR,rtLDR,rt;
			
	private BloomOptimized bloomEffect;
	private Tonemapping tonemappingEffect;
	private BlurOptimized blurEffect; 
	
	public Material simpleMat;

	private bool isVisualEffectsActiveHDR;
	private bool isVisualEffectsActiveBlur;
	private bool canUseBloomEffect;
	private bool canUseTonemappingEffect;
	private bool canUseBlurEffect;
	
	/// <summary>
	/// Bloom and tonemapping share one outcome because RenderCameras applies them only as a pair.
	/// </summary>
	public void CheckVisualEffectSupport()
    {
		if(bloomEffect != null && tonemappingEffect != null
            && bloomEffect.CheckResources() && tonemappingEffect.CheckResources())
        {
			canUseBloomEffect = true;
			canUseTonemappingEffect = true;
		} else {
			canUseBloomEffect = false;
			canUseTonemappingEffect = false;
		}
		if(blurEffect.CheckResources()) {
			canUseBlurEffect = true;
		} else {
			canUseBlurEffect = false;
		}
		
	}
	
	void Awake() {
		instance = this;
		
		bloomEffect = gameObject.GetComponent<BloomOptimized>();
		tonemappingEffect = gameObject.GetComponent<Tonemapping>();
		blurEffect = gameObject.GetComponent<BlurOptimized>();

		CheckVisualEffectSupport();
	}

	/// <summary>
	/// Disabled cameras are skipped by Unity's own rendering, which leaves OnPreRender free to
	/// render them manually.
	/// </summary>
	private void EnableEffects() {
		foreach(Camera cam in mainCameras) {
			cam.enabled = false;
		}	
		foreach(Camera cam in preBlurCameras) {
			cam.enabled = false;
		}
		mainCameras.Sort((Camera x, Camera y) => { return x.depth.CompareTo(y.depth); });
		preBlurCameras.Sort((Camera x, Camera y) => { return x.depth.CompareTo(y.depth); });
		Shader.EnableKeyword("BLUR_ON");
	}
	
	/// <summary>
	/// rtHDR and rtLDR are always allocated together, so checking rtHDR covers both.
	/// </summary>
	private void DisableHDREffects() {
		if(rtHDR != null) {
			RenderTexture.ReleaseTemporary(rtHDR);
			RenderTexture.ReleaseTemporary(rtLDR);
			rtHDR = null;
			rtLDR = null;
		}
	}

	private void DisableBlurEffects()
	{
		if(rt != null) 
		{
			RenderTexture.ReleaseTemporary(rt);
			rt = null;
		}
	}
	
	private void DisableAllEffects() 
	{
        // Null checks skip registered cameras that have since been destroyed.
        foreach (Camera cam in mainCameras) 
		{
            if (cam != null) 
			{
				cam.enabled = true;
				cam.targetTexture = null;
			}
		}

        foreach (Camera cam in preBlurCameras) 
		{
            if (cam != null) 
			{
				cam.enabled = true;
				cam.targetTexture = null;
			}
		}

		Shader.DisableKeyword("BLUR_ON");
	}

	public void UpdateVisualEffectSupport()
	{
		bool hdrShouldBeEnabled = false;
		bool blurShouldBeEnabled = false;

		// Example: a UseBlur of 3 with blur resources available asks for blur, and a UseBlur of 0
		// never does.
		if(!hdrShouldBeEnabled && FeaturesAvailability.UseBlur > 0 && canUseBlurEffect)
		{
			blurShouldBeEnabled = true;
		}
		
		if(!hdrShouldBeEnabled && isVisualEffectsActiveHDR)
		{
			DisableHDREffects();
		}

		if(!blurShouldBeEnabled && isVisualEffectsActiveBlur)
		{
			DisableBlurEffects();
		}

		// Cameras are switched only when the combined on/off state changes. Example: if UseBlur
		// drops from 3 to 0 while blur is active, rt is released above, true differs from false,
		// and DisableAllEffects restores the cameras.
		if((hdrShouldBeEnabled || blurShouldBeEnabled) != (isVisualEffectsActiveHDR|| isVisualEffectsActiveBlur))
		{
			if(hdrShouldBeEnabled || blurShouldBeEnabled)
			{
				EnableEffects();
			}else
			{
				DisableAllEffects();
			}
		}

		// Stored last, so the comparison above always sees the previous frame's state.
		isVisualEffectsActiveBlur = blurShouldBeEnabled;
		isVisualEffectsActiveHDR = hdrShouldBeEnabled;
	}


	void Update()
	{
		UpdateVisualEffectSupport();
    }
	
	void RenderCamerasOnlyBlur() {
		blurEffect.downsample = FeaturesAvailability.UseBlur;

		int width = Screen.width;
		int height = Screen.height;

		// The texture is reused unless the screen size changed.
		if(rt != null) {
            if (width != rt.width || height != rt.height) {
				RenderTexture.ReleaseTemporary(rt);
				rt = RenderTexture.GetTemporary(width, height, 24);
			}
		} else {
			rt = RenderTexture.GetTemporary(width, height, 24);
		}
		rt.DiscardContents(true, true);
		
		rt.DiscardContents();

		foreach(Camera cam in mainCameras) {
			cam.targetTexture = rt;
			cam.Render();			
		}
		Rect fullScreenRect = new Rect(0,0,width, height);
		foreach(Camera cam in preBlurCameras) {
			// A camera that does not cover the screen renders its full viewport into a texture the
			// size of its pixel rect. That texture is then drawn as a quad at camRect. Example: a
			// camera covering the left half of a 1920x1080 screen gets a 960x1080 texture, drawn
			// at (0,0,960,1080).
			if(cam.pixelRect != fullScreenRect) {
				RenderTexture camRT = RenderTexture.GetTemporary(cam.pixelWidth,cam.pixelHeight,0);
				camRT.DiscardContents(true, false);
				Rect camRect = cam.pixelRect;
				Rect camViewport = cam.rect;
				// The viewport is widened temporarily so the image fills camRT, and restored right
				// after.
				cam.rect = new Rect(0,0, 1,1);
				cam.targetTexture = camRT;
				cam.Render();
				cam.rect = camViewport;
				cam.targetTexture = null;
												
				Graphics.SetRenderTarget (rt.colorBuffer, rt.depthBuffer);
				GL.PushMatrix();
				GL.LoadPixelMatrix(0,width, 0,height);
				simpleMat.mainTexture = camRT;
				simpleMat.SetPass(0);
                GLExt.DrawQuad(camRect);						
				GL.PopMatrix();
								
				RenderTexture.ReleaseTemporary(camRT);
			} else {	
				// Full-screen cameras draw straight into rt and share its depth buffer with the
				// main cameras.
				cam.SetTargetBuffers(rt.colorBuffer, rt.depthBuffer);
				cam.Render();
				cam.targetTexture = null;
			}						
		}

		// The unblurred image reaches the screen first; the blurred result is only exposed through
		// _BluredTargetTexture.
		Graphics.Blit(rt, null);
		if(canUseBlurEffect) {
			blurEffect.OnRenderImage(rt, rt);
			Shader.SetGlobalTexture("_BluredTargetTexture", rt);	
		} 
	}
	
	
	void RenderCameras() {
		int width = Screen.width;
		int height = Screen.height;
		
		if(rtHDR != null) {
            if (width != rtHDR.width || height != rtHDR.height) {
				RenderTexture.ReleaseTemporary(rtHDR);
				RenderTexture.ReleaseTemporary(rtLDR);
				
				rtHDR = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGBHalf);
				rtLDR = RenderTexture.GetTemporary(width, height, 0);
			}
		} else {
			rtHDR = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGBHalf);
			rtLDR = RenderTexture.GetTemporary(width, height, 0);
		}
		rtHDR.DiscardContents(true, true);
		
		rtLDR.DiscardContents();
		foreach(Camera cam in mainCameras) {
			cam.targetTexture = rtHDR;
			cam.Render();
		}

		if(canUseBloomEffect && canUseTonemappingEffect) {
			// Bloom runs in place on the HDR texture, and tonemapping converts the result into
			// rtLDR.
			bloomEffect.OnRenderImage(rtHDR, rtHDR);
			tonemappingEffect.OnRenderImage(rtHDR, rtLDR);
		}
		
		Rect fullScreenRect = new Rect(0,0,width, height);
		
		foreach(Camera cam in preBlurCameras) {
			if(cam.pixelRect != fullScreenRect) {
				RenderTexture camRT = RenderTexture.GetTemporary(cam.pixelWidth,cam.pixelHeight,0);
				camRT.DiscardContents();
				Rect camRect = cam.pixelRect;
				Rect camViewport = cam.rect;
				cam.rect = new Rect(0,0, 1,1);
				cam.targetTexture = camRT;
				cam.Render();
				cam.rect = camViewport;
				cam.targetTexture = null;
				
				// rtLDR was created with no depth buffer, so rtHDR's depth is paired with rtLDR's
				// color.
				Graphics.SetRenderTarget (rtLDR.colorBuffer, rtHDR.depthBuffer);
				GL.PushMatrix();
				GL.LoadPixelMatrix(0,width, 0,height);
				simpleMat.mainTexture = camRT;
				simpleMat.SetPass(0);
                GLExt.DrawQuad(camRect);						
				GL.PopMatrix();
				
				RenderTexture.ReleaseTemporary(camRT);
			} else {			
				cam.SetTargetBuffers(rtLDR.colorBuffer,  rtHDR.depthBuffer);
				cam.Render();
				cam.targetTexture = null;
			}
		}
		
		Graphics.Blit(rtLDR, null);
		
		if(canUseBlurEffect) {
			blurEffect.OnRenderImage(rtLDR, rtLDR);			
			Shader.SetGlobalTexture("_BluredTargetTexture", rtLDR);	
		}				
	}
	
	
	/// <summary>
	/// The HDR path takes precedence; when neither flag is set, the cameras render on their own.
	/// </summary>
	void OnPreRender() {
		if(isVisualEffectsActiveHDR) {
			RenderCameras();
		} else if(isVisualEffectsActiveBlur) {
			RenderCamerasOnlyBlur();
		}
	}
	
	public void AddMainCamera(Camera camera) {
		// While effects are on, registered main cameras stay disabled and are rendered only manually.
		if(isVisualEffectsActiveHDR || isVisualEffectsActiveBlur) {
			camera.enabled = false;
		}
		mainCameras.Add(camera);
		mainCameras.Sort((Camera x, Camera y) => { return x.depth.CompareTo(y.depth); });
	}
	public void RemoveMainCamera(Camera camera) {
		// Removal re-enables the camera and points it back at the screen, so it renders normally again.
		camera.enabled = true;
		camera.targetTexture = null;
		mainCameras.Remove(camera);
	}
	
	/// <summary>
	/// Follows the same rule as AddMainCamera: disabled while effects run, inserted in depth order.
	/// </summary>
	public void AddPreBlurCamera(Camera camera) {
		if(isVisualEffectsActiveHDR || isVisualEffectsActiveBlur) {
			camera.enabled = false;
		}
		preBlurCameras.Add(camera);
		preBlurCameras.Sort((Camera x, Camera y) => { return x.depth.CompareTo(y.depth); });
	}
	public void RemovePreBlurCamera(Camera camera) {
		camera.enabled = true;
		preBlurCameras.Remove(camera);
	}
}
