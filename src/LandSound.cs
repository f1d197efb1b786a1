/*
 * When this object touches an object on layer 4, it moves that object to layer 0 and plays one
 * light haptic.
 */
using UnityEngine;

public class LandSound : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 4)
        {
            collision.gameObject.layer = 0;
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
        }
    }
}
