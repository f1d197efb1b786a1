using UnityEngine;

public class DestroyBorder : MonoBehaviour
{
    /// <summary>
    /// Unity calls Awake once when the object is loaded, before Start.
    /// </summary>
    void Awake()
    {
        gameObject.GetComponent<ColliderMessage>();
    }
        
    void OnColliderMessageEnter(Collider2D ball, ColliderMessage message)
    {
    }
}
