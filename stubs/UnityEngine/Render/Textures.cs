// Engine stand-in: textures (Texture, Texture2D, RenderTexture, WebCamTexture); they keep sizes and state, no pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureWrapMode { Clamp = 1 }
	public enum RenderTextureFormat { ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Sizes the texture from the PNG (IHDR) or JPEG (SOF) header; other data gives the engine's 8x8 "?" image.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			// Only the header is read here and no pixels are decoded; Unity decodes the whole
			// image into the texture.
			bool ok = ReadImageSize(data, out w, out h);
			width = ok ? w : 8;
			height = ok ? h : 8;
			return ok;
		}

		internal static bool ReadImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null)
				return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return false;
			int i = 2;
			while (i + 3 < d.Length)
			{
				if (d[i] != 0xFF) { i++; continue; }
				int m = d[i + 1];
				if (m == 0xFF) { i++; continue; }
				if (m == 0x01 || m == 0x00 || (m >= 0xD0 && m <= 0xD9)) { i += 2; continue; }
				int len = (d[i + 2] << 8) | d[i + 3];
				bool sof = m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC;
				if (sof && i + 8 < d.Length)
				{
					h = (d[i + 5] << 8) | d[i + 6];
					w = (d[i + 7] << 8) | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + len;
			}
			return false;
		}
	}

	public struct RenderBuffer
	{
		internal RenderTexture owner;
		internal RenderBuffer(RenderTexture owner) { this.owner = owner; }
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();

		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public RenderBuffer colorBuffer { get { return new RenderBuffer(this); } }
		public RenderBuffer depthBuffer { get { return new RenderBuffer(this); } }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		// Released temporaries are reused by later requests of the same size, depth and format.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			// Released textures stay pooled here until ResetState; Unity also frees temporaries
			// left unused for a few frames.
			RenderTexture rt = pool.Find(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
			if (rt == null)
				return new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
			pool.Remove(rt);
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !pool.Contains(temp))
				pool.Add(temp);
		}

		public void DiscardContents() { }
		public void DiscardContents(bool discardColor, bool discardDepth) { }

		internal static void ResetState()
		{
			pool.Clear();
			active = null;
		}
	}

	public struct WebCamDevice
	{
		public WebCamDevice(string name, bool isFrontFacing) { this.name = name; this.isFrontFacing = isFrontFacing; }
		public string name { get; private set; }
		public bool isFrontFacing { get; private set; }
	}

	// The device camera: the host sets the device list and the frame size and rotation the camera reports.
	public class WebCamTexture : Texture
	{
		static WebCamDevice[] hostDevices = new WebCamDevice[0];
		public static int HostWidth = 640, HostHeight = 480, HostVideoRotationAngle;
		bool started;

		public static WebCamDevice[] devices { get { return (WebCamDevice[])hostDevices.Clone(); } }
		public static void SetDevices(params WebCamDevice[] devices) { hostDevices = devices ?? new WebCamDevice[0]; }

		public WebCamTexture(string deviceName) { this.deviceName = deviceName; }

		public string deviceName { get; set; }
		public bool isPlaying { get; private set; }
		public override int width { get { return started ? HostWidth : 16; } set { } }
		public override int height { get { return started ? HostHeight : 16; } set { } }
		public int videoRotationAngle { get { return HostVideoRotationAngle; } }

		/// <summary>
		/// Play only marks the texture started here and opens no camera; Unity opens the device
		/// camera.
		/// </summary>
		public void Play() { isPlaying = started = true; }
		public void Stop() { isPlaying = false; }

		internal static void ResetState()
		{
			hostDevices = new WebCamDevice[0];
			HostWidth = 640;
			HostHeight = 480;
			HostVideoRotationAngle = 0;
		}
	}
}
