// Engine stand-in: the Standard Assets image effects the game calls directly; they hand the image on unchanged.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
		public virtual bool CheckResources() { return SystemInfo.supportsImageEffects; }
	}

	public class BloomOptimized : PostEffectsBase
	{
		public void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
	}

	public class Tonemapping : PostEffectsBase
	{
		public void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
	}

	public class BlurOptimized : PostEffectsBase
	{
		public int downsample = 1;

		public void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
	}
}
