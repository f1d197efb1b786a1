// Stand-in for the BreakTo.Pieces mesh-fracture plug-in: a fractured object holding its chunks; nothing is simulated.
using System.Collections.Generic;
using UnityEngine;

namespace BreakTo.Pieces
{
    public class FracturedObject : MonoBehaviour
    {
        public List<FracturedChunk> ListFracturedChunks = new List<FracturedChunk>();
    }
}
