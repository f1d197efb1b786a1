/*
 * Spawns one pooled gold piece at this transform, hooks the optional hide callback, activates the
 * piece as a boss piece and throws it in a random direction.
 */
using UnityEngine;

public class PopupGold : MonoBehaviour
{
    public float throwForce;
    public Gold Popup(int count, ED_1Param<Gold> callback=null)
    {
        GameObject obj = PoolManager.Instance.CreatePool("gold/PopupGold", PoolType.Object);
        obj.transform.position = transform.position;
        var gold=obj.GetComponent<Gold>();
        if (callback!=null)
        {
            gold.ED_OnHide += callback;
        }
        gold.Activate(true);
        Rigidbody rigidbody = obj.GetComponent<Rigidbody>();
        // The local offset has x in -0.2..0.2 and y in 0.60..0.99 (the int range excludes 100).
        // TransformPoint minus the position turns it into a world direction, which is scaled by a
        // speed from 3 to throwForce.
        Vector3 dir = new Vector3(Random.Range(-20f, 20f), Random.Range(60, 100), 0) * 0.01f;
        Vector3 worldDir = transform.TransformPoint(dir);
        rigidbody.velocity = (worldDir - transform.position).normalized * Random.Range(3f, throwForce);
        return gold;
    }
}
