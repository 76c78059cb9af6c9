using UnityEngine;

namespace Evrerel.StarWalk
{
    public class InterfaceScript : MonoBehaviour
    {
        public RealityPlane realityPlane;

        public bool RealityOpened
        {
            get { return realityPlane != null && realityPlane.Opened; }
            set
            {
                if (realityPlane != null)
                {
                    realityPlane.Opened = value;
                }
            }
        }

        private bool skyStarted;

        void Update()
        {
            // The first Update comes after every sky script's Start: the loading screen's second step.
            if (!skyStarted)
            {
                skyStarted = true;
                RunApplication.Step();
            }
            MouseManager.Update();
            // The interface's controls are laid out (and so animated) every frame.
            foreach (Transform child in transform)
            {
                Evrerel.Interface.Control control = child.GetComponent<Evrerel.Interface.Control>();
                if (control != null && child.gameObject.activeSelf)
                {
                    control.Layout(null);
                }
            }
        }
    }
}
