/*
 * Forwards this object's physics contacts to optional delegate fields. Each call passes the other
 * collision or collider along with this component, so one handler can serve many objects.
 */
using UnityEngine;

public class ColliderMessage : MonoBehaviour {
    public enum ColliderType {//检测物体的类型
        None,
        Player,//玩家
        EveryMan,//NPC
        AIMan,//AI
        Heeler,//检测脚底
    }

    public ColliderType mColliderType = ColliderType.None;//物体的类型


    public ED_2Param<Collision, ColliderMessage> ED_CollisionTag;
    public ED_2Param<Collision, ColliderMessage> ED_CollisionEnter;
    public ED_2Param<Collider, ColliderMessage> ED_TriggerEnter;
    public ED_2Param<Collider, ColliderMessage> ED_TriggerStay;

    /// <summary>
    /// ED_CollisionEnter fires only when the other object also carries a ColliderMessage, while
    /// ED_CollisionTag fires for every collision.
    /// </summary>
    void OnCollisionEnter(Collision ball) {
        if (ball.gameObject.GetComponent<ColliderMessage>() != null && ED_CollisionEnter != null) {
            ED_CollisionEnter(ball, this);
        }

        if (ED_CollisionTag != null)//关心物体和谁碰撞了
        {
            ED_CollisionTag(ball, this);
        }
    }

    void OnTriggerEnter(Collider ball) {
        if (ED_TriggerEnter != null) {
            ED_TriggerEnter(ball, this);
        }
    }
}
