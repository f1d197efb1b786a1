/*
 * Two public handlers that only write fixed error-level log messages.
 */
using DG.Tweening;
using UnityEngine;

public class DragModel : MonoBehaviour
{
    public void OnIn()
    {
        Debug.LogError("1");
    }

    public void OnOut()
    {
        Debug.LogError("2");
    }
}
