// Stand-in for the BreakTo.Pieces mesh-fracture plug-in: a chunk that records the impact it was given; nothing is simulated.
using UnityEngine;

namespace BreakTo.Pieces
{
    public class FracturedChunk : MonoBehaviour
    {
        public Vector3 LastImpactPosition { get; private set; }
        public float LastImpactForce { get; private set; }
        public int ImpactCount { get; private set; }

        public void Impact(Vector3 hitPos, float explosionForce, float radius, bool alsoImpactFreeChunks)
        {
            LastImpactPosition = hitPos;
            LastImpactForce = explosionForce;
            ImpactCount++;
        }
    }
}
