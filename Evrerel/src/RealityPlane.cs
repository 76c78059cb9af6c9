/*
 * Shows the device camera feed on a quad that is resized every frame to cover the screen. Awake
 * gives the object a mesh renderer, a four-vertex quad with fixed UVs and two triangles, and a
 * loaded material; the vertex positions stay zero until a feed exists. Setting Opened to true asks
 * for camera permission, prefers a device that is not front-facing, and starts a WebCamTexture as
 * the material's texture. Setting it to false stops the feed and hides the plane and its camera.
 * Update then resizes the quad and counter-rotates it by the video's rotation angle.
 */
using System.Collections;

using UnityEngine;

public class RealityPlane : MonoBehaviour {
	public Camera realityCamera;
	private WebCamDevice[] devices;
	private string deviceName;
	private WebCamTexture wct;

	private void Awake () {
		MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
		if (mr == null)
			mr = gameObject.AddComponent<MeshRenderer>();
		MeshFilter mf = gameObject.GetComponent<MeshFilter>();
		if (mf == null)
			mf = gameObject.AddComponent<MeshFilter>();

		if (mf.sharedMesh == null)
			mf.sharedMesh = new Mesh();
		mf.sharedMesh.vertices = new Vector3[4];
		mf.sharedMesh.uv = new Vector2[4] { new Vector2(0.0f, 0.0f), new Vector2(0.0f, 1.0f), new Vector2(1.0f, 0.0f),
			new Vector2(1.0f, 1.0f) };
		mf.sharedMesh.normals = new Vector3[4] { -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward };
		mf.sharedMesh.triangles = new int[6] {0, 1, 2, 2, 1, 3};
		mf.sharedMesh.RecalculateBounds();

		mr.material = Resources.Load ("Materials/SimpleColored") as Material;
	}

	public bool Opened {
		get {
			return wct != null;
		}
		set {
			if (value) {
				AsyncOperation request = Application.RequestUserAuthorization(UserAuthorization.WebCam);
				// While the permission prompt is up, the plane waits for the answer and opens then.
				if (!request.isDone) {
					// The object is activated before StartCoroutine, because Unity cannot start a
					// coroutine on an inactive object.
					gameObject.SetActive (true);
					StartCoroutine (OpenWhenAnswered (request));
					return;
				}
				if (Application.HasUserAuthorization(UserAuthorization.WebCam)) {
					devices = WebCamTexture.devices;
					// With no camera, wct stays null, so Opened still reads false.
					if (devices.Length == 0)
						return;
					// The first device is kept if every device is front-facing.
					deviceName = devices[0].name;
					foreach (WebCamDevice cur in devices) {
						if (!cur.isFrontFacing) {
							deviceName = cur.name;
							break;
						}
					}
					wct = new WebCamTexture(deviceName);
					Debug.Log (deviceName);
					wct.Play ();
					GetComponent<Renderer>().material.mainTexture = wct;
					realityCamera.gameObject.SetActive (true);
					gameObject.SetActive (true);
					UpdateState ();
				}
			} else {
				if (wct != null) {
					wct.Stop ();
					wct = null;
				}
				GetComponent<Renderer>().material.mainTexture = null;
				realityCamera.gameObject.SetActive (false);
				gameObject.SetActive (false);
			}
		}
	}

	IEnumerator OpenWhenAnswered (AsyncOperation request) {
		yield return request;
		// This re-enters the setter, so a refusal takes the false branch and hides the plane.
		Opened = Application.HasUserAuthorization(UserAuthorization.WebCam);
	}

	// Update is called once per frame
	void Update () {
		UpdateState ();
	}

	Vector3[] ScreenQuad() {
		// Fit texture to screen: scale to maximum.
		float texMin = Mathf.Min(wct.width, wct.height);
		float texMax = Mathf.Max(wct.width, wct.height);
		float scrMin = Mathf.Min(Screen.width, Screen.height);
		float scrMax = Mathf.Max(Screen.width, Screen.height);
		
		// Takes the larger of the two long-side and short-side ratios so the texture covers the
		// screen: a 640x480 feed on 1920x1080 gives 3 against 2.25, so the quad is 1920x1440.
		float scrScale = scrMax * texMin > scrMin * texMax ? scrMax / texMax : scrMin / texMin;
		float halfTexWidth = wct.width * scrScale / 2.0f;
		float halfTexHeight = wct.height * scrScale / 2.0f;
		// Recalculate quad for camera.
		return new Vector3[4] {
			new Vector3(-halfTexWidth, -halfTexHeight, 0.0f), new Vector3(-halfTexWidth, halfTexHeight, 0.0f),
			new Vector3(halfTexWidth, -halfTexHeight, 0.0f), new Vector3(halfTexWidth, halfTexHeight, 0.0f)
		};
	}

	private void UpdateState() {
		// Half the screen height as orthographic size makes one world unit one pixel, which
		// matches the pixel-sized quad.
		realityCamera.orthographicSize = Screen.height / 2.0f;
		if (wct != null) {
			float angle = wct.videoRotationAngle;
			
			MeshFilter mf = gameObject.GetComponent<MeshFilter>();
			mf.sharedMesh.vertices = ScreenQuad();
			transform.rotation = Quaternion.AngleAxis(-angle, Vector3.forward);
		}
	}

	void OnGUI() {
	}
}
