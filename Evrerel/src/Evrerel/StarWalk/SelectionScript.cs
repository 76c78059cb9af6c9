/*
 * Keeps the selected SkyObject and a snapshot of its type and id, and draws a mark toward it.
 * Awake builds the hidden mark and Start finds the sky camera. LateUpdate, which Unity runs after
 * every Update, first drops an off-screen selection and then shows, turns and tints the mark.
 */
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    /// <summary>
    /// Holds the selected sky object and shows a mark on it. With UnselectWhenOffscreen set, the
    /// selection is dropped once the object leaves the main camera's view.
    /// </summary>
    public class SelectionScript : MonoBehaviour
    {
        const float markSize = 0.05f;

        SkyObject selected;
        SelectedObject selectedTypeNum;
        bool unselectWhenOffscreen = true;
        float markAlpha = 1;
        Camera mainCamera;
        GameObject mark;
        Renderer markRenderer;

        void Awake()
        {
            mark = new GameObject("Mark");
            mark.transform.parent = transform;
            // The mesh is built around local +z, which the LookRotation in LateUpdate turns toward
            // the object.
            mark.AddComponent<MeshFilter>().mesh = MeshHelper.CreateSkyMesh(new Vector3D(0, 0, 1), markSize, 0, Vector2.zero, Vector2.one);
            markRenderer = mark.AddComponent<MeshRenderer>();
            markRenderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            mark.SetActive(false);
        }

        void Start()
        {
            // The first Camera under the root object named SkyViewer; that object must exist by
            // Start.
            mainCamera = GameObject.Find("/SkyViewer").GetComponentInChildren<Camera>();
        }

        public void Select(SkyObject obj)
        {
            selected = obj;
            selectedTypeNum = null;
            if (obj != null)
            {
                // A new SelectedObject is created for each selection, so one handed out earlier
                // stays unchanged.
                selectedTypeNum = new SelectedObject();
                selectedTypeNum.type = obj.type;
                selectedTypeNum.number = obj.id;
            }
        }

        public SkyObject GetSelectedObject
        {
            get { return selected; }
        }

        public SelectedObject SelectedTypeNum
        {
            get { return selectedTypeNum; }
        }

        public bool UnselectWhenOffscreen
        {
            get { return unselectWhenOffscreen; }
            set { unselectWhenOffscreen = value; }
        }

        public float MarkAlpha
        {
            set { markAlpha = value; }
        }

        void LateUpdate()
        {
            if (selected != null && unselectWhenOffscreen)
            {
                // Viewport z below 0 means behind the camera, and x or y outside [0, 1] means off
                // screen. Because this runs in LateUpdate, it sees the rotation that
                // SkyViewerScript.Update has already given the cameras this frame.
                Vector3 p = mainCamera.WorldToViewportPoint(selected.direction);
                if (p.z < 0 || p.x < 0 || p.x > 1 || p.y < 0 || p.y > 1)
                {
                    Select(null);
                }
            }
            // The mark is also hidden when MarkAlpha is zero or less.
            mark.SetActive(selected != null && markAlpha > 0);
            if (mark.activeSelf)
            {
                mark.transform.rotation = Quaternion.LookRotation(selected.direction);
                var color = Styles.Instance.ColorByKey("selection");
                // MarkAlpha scales the style's own alpha: 0.8 times 0.5 gives 0.4.
                color.a *= markAlpha;
                markRenderer.material.color = color;
            }
        }
    }
}
