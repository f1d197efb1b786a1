using UnityEngine;

/// <summary>
/// Shakes this object's local position around where it stood when the shake began.
/// </summary>
public class ShakeObj : MonoBehaviour
{
    /// <summary>
    /// Largest offset on each axis; it may be changed while a shake runs.
    /// </summary>
    public Vector3 shakeRange;

    private Vector3 mOriginPos;
    private float mTimeLeft;
    private bool mIsShaking;

    /// <summary>
    /// Shakes within (x, y, z) for duration seconds of game time. A call during a shake restarts
    /// the time and range but keeps the original position.
    /// </summary>
    public void ShakeCamera(float duration, float x, float y, float z)
    {
        if (!mIsShaking)
        {
            mOriginPos = transform.localPosition;
            mIsShaking = true;
        }
        shakeRange = new Vector3(x, y, z);
        mTimeLeft = duration;
    }

    /// <summary>
    /// Stops the shake and puts the object back where it was.
    /// </summary>
    public void EndShakeCamera()
    {
        if (mIsShaking)
        {
            mIsShaking = false;
            transform.localPosition = mOriginPos;
        }
    }

    void Update()
    {
        if (!mIsShaking)
        {
            return;
        }
        mTimeLeft -= Time.deltaTime;
        if (mTimeLeft <= 0)
        {
            EndShakeCamera();
            return;
        }
        transform.localPosition = mOriginPos + new Vector3(
            Random.Range(-shakeRange.x, shakeRange.x),
            Random.Range(-shakeRange.y, shakeRange.y),
            Random.Range(-shakeRange.z, shakeRange.z));
    }
}
