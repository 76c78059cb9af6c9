/*
 * Base component for a GameObject that reports which SkyObject it stands for.
 */
using UnityEngine;

namespace Evrerel.StarWalk
{
    public abstract class SkyGameObject : MonoBehaviour
    {
        public abstract SkyObject SkyObject { get; }
    }
}
