/*
 * Picks the fractured chunk nearest a raycast hit and breaks it later. CanBreakToPieces stores the
 * hit point and the closest chunk on the hit collider's parent FracturedObject. Impact then plays
 * a haptic, raises ED_OnBreakToPieces and explodes that chunk at the stored point with
 * ExplosionForce and ExplosionRadius. DelayBroken sets IsDelayBroken, which makes every later
 * CanBreakToPieces call return false, and then runs Impact with the given impact type.
 */
using DG.Tweening;
using BreakTo.Pieces;
using UnityEngine;


public class BrokenControl : MonoBehaviour
{
    public Transform TweenId;

    public float ExplosionForce = 1f;

    public float ExplosionRadius = 0.4f;

    public ED_Void ED_OnBreakToPieces;

    public bool IsBroken;
    public bool IsDelayBroken = false;

    private FracturedChunk sFracturedChunk;

    private Vector3 HitPos;

    MTApplication.TapticImpactType ImpactType = MTApplication.TapticImpactType.Heavy;

    public bool CanBreakToPieces(RaycastHit raycastHit)
    {
        if (IsDelayBroken)
        {
            return false;
        }
        HitPos = raycastHit.point;
        // The FracturedObject is looked up on the collider's parent, so the hit collider must have
        // a parent transform.
        FracturedObject fracturedObject = raycastHit.collider.transform.parent.GetComponent<FracturedObject>();
        if (fracturedObject)
        {
            // Because the search starts at 999, a chunk 999 or more units from the hit is never
            // picked.
            float dis = 999;
            for (int i = 0; i < fracturedObject.ListFracturedChunks.Count; i++)
            {
                var distout = Vector3.Distance(raycastHit.point, fracturedObject.ListFracturedChunks[i].transform.position);
                if (distout < dis)
                {
                    dis = distout;
                    sFracturedChunk = fracturedObject.ListFracturedChunks[i];
                }
            }
            if (sFracturedChunk)
            {
                return true;
            }

        }
        return false;
    }

    public void DelayBroken(MTApplication.TapticImpactType type)
    {
        IsDelayBroken = true;
        ImpactType = type;
        Impact();
    }

    public void Impact()
    {
        // Until CanBreakToPieces has chosen a chunk, Impact does nothing, not even the haptic or
        // the event.
        if (sFracturedChunk)
        {
            GameApplication.Instance.TapticImpact(ImpactType);
            IsBroken = true;
            if (ED_OnBreakToPieces != null)
            {
                ED_OnBreakToPieces();
            }
            sFracturedChunk.Impact(HitPos, ExplosionForce, ExplosionRadius, true);

        }
    }



}
