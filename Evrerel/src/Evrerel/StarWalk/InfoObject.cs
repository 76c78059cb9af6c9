/*
 * Base component for objects shown in the info view. Its virtual hooks do nothing by default:
 * resource loading, setup, the open and close animation, and touch, drag, pinch, slide and wheel
 * input. Subclasses such as InfoModelObject override only the hooks they need.
 */
using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
    public class InfoObject : MonoBehaviour
    {
        public SelectedObject selected;
        public Vector3 lightDirection;

        // No extra resources: the callback comes at once, without a bundle.
        public virtual void LoadResources(int id, Action<object, AssetBundle> loaded)
        {
            loaded(null, null);
        }

        public virtual void InitObject(object resources)
        {
        }

        public virtual void UpdateAnimation(float animation, bool isOpen)
        {
        }

        public virtual void OnBegin(Vector3 pos)
        {
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnMove(Vector3 pos, Vector3 deltaPos)
        {
        }

        public virtual void OnMove2(Vector2[] pos, Vector2[] deltaPos)
        {
        }

        public virtual void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
        {
        }

        public virtual void OnWheel(float wheel)
        {
        }
    }
}
