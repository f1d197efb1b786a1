/*
 * Places this object as a follow camera above and behind a target. Reach snaps it there once at
 * Start. LateUpdate recomputes the same orbit point every frame after the target has moved, and
 * can ease both the camera position and its look-at point toward the new values.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    public Camera GameCamera;
    public GameObject Target;
    public Vector3 TargetOffset = Vector3.zero;
    public float Height = 8;
    public float MinHeight;
    public float MaxHeight = 10;
    public float Distance = 12;
    public float MinDistance;
    public float MaxDistance = 12;
    public LayerMask BoundaryLayer = 21;
    public float Angle;
    public bool OpenSmooth = true;
    public float SmoothFactor = 1f;
    private float _heigth;
    /// <summary>
    /// Smoothed look-at point; LateUpdate eases it toward the real target point so the camera's aim
    /// lags in step with its position.
    /// </summary>
    protected Vector3 mLastTargetPos = Vector3.zero;
    private List<Renderer> mLis_Renderer = new List<Renderer>();
    // Use this for initialization
    void Start()
    {
        Reach();
    }

    public void Reach()
    {
        if (!Target)
            return;
        // TargetOffset is in the target's local space, so it moves, rotates and scales with the
        // target before the orbit offset is added.
        Vector3 targetPos = Target.transform.localToWorldMatrix.MultiplyPoint(TargetOffset);

        Vector3 position = targetPos + new Vector3(0, Height, 0);
        // Angle yaws the offset around world Y; with Angle 0, Height 8 and Distance 12 the camera
        // sits at target + (0, 8, 12).
        position += Quaternion.Euler(0, Angle, 0) * new Vector3(0, 0, Distance);
        transform.position = position;
        transform.LookAt(targetPos, Vector3.up);

        mLastTargetPos = targetPos;
    }

    private void LateUpdate()
    {
        if (!Target)
            return;

        Vector3 targetPos = Target.transform.localToWorldMatrix.MultiplyPoint(TargetOffset);

        // Height is clamped into a local copy, but Distance is clamped in place, so an
        // out-of-range Distance set from outside is overwritten.
        _heigth = Mathf.Clamp(Height, MinHeight, MaxHeight);
        Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);
        Vector3 position = targetPos + new Vector3(0, _heigth, 0);
        position += Quaternion.Euler(0, Angle, 0) * new Vector3(0, 0, Distance);
        Vector3 direction = position - targetPos;

        RaycastHit[] hitinfos = Physics.RaycastAll(targetPos, direction.normalized, direction.magnitude, 1 << 21);

        if (hitinfos != null && hitinfos.Length > 0)
        {
            for (int i = 0, imax = hitinfos.Length; i < imax; i++)
            {
                Renderer render = hitinfos[i].collider.GetComponent<Renderer>();
                if (render == null && hitinfos[i].collider.transform.root.tag != "Player")
                {
                    render = hitinfos[i].collider.GetComponentInChildren<SkinnedMeshRenderer>();
                }
            }
        }

        // Lerping by deltaTime*SmoothFactor closes that fraction of the gap each frame; at 60 fps
        // with factor 1 that is about 1.7% per frame, so the camera trails the target.
        transform.position = OpenSmooth ? Vector3.Lerp(transform.position, position, Time.deltaTime * SmoothFactor) : position;
        mLastTargetPos = OpenSmooth ? Vector3.Lerp(mLastTargetPos, targetPos, Time.deltaTime * SmoothFactor) : targetPos;
        transform.LookAt(mLastTargetPos, Vector3.up);
    }
}
