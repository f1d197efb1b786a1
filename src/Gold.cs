using UnityEngine;

/// <summary>
/// A pooled gold piece. It pays 1 when it lands and vanishes, or 2 if hit first; whichever happens
/// first blocks the other through IsHit and IsVanish.
/// </summary>
public class Gold : MonoBehaviour
{
    public bool IsBoss;
    public bool IsHit;
    public bool IsVanish;//落地消失
    public bool IsLand;//已降落
    public bool IsCanHide;//在场景内激活
    public ED_1Param<Gold> ED_OnHide;
    private GameObject Effect;
    Animator An_;
    SphereCollider mCollider;
    private void Awake()
    {
        An_ = GetComponent<Animator>();
        mCollider = GetComponent<SphereCollider>();
    }
    /// <summary>
    /// The collider may have been disabled by HitGold before this piece was pooled, so it must be
    /// turned back on whenever the piece is reused; an effect of the last payout still waiting
    /// goes back to the pool now, before a new payout takes its place in Effect.
    /// </summary>
    public void Activate(bool isBoss = false)
    {
        IsBoss = isBoss;
        IsCanHide = true;
        mCollider.enabled = true;
        if (IsInvoking("RecycleEffect"))
        {
            CancelInvoke("RecycleEffect");
            RecycleEffect();
        }
    }
    /// <summary>
    /// Only the first ground contact after Activate counts, because IsLand stays set until
    /// RecycleSelf clears it.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (IsCanHide && !IsLand)
        {
            if (collision.gameObject.layer == 11)
            {
                SampleSound2D.PlayEffect("goldD");
                // Boss gold vanishes at once; other gold lies on the ground for 1 second first,
                // which leaves time for it to be hit and pay 2 instead.
                if (IsBoss)
                {
                    Vanish();
                }
                else
                    Invoke("Vanish", 1);
                IsLand = true;
            }
        }
    }
    private void Vanish()
    {
        if (!IsHit&&!IsVanish)
        {
            Effect = PoolManager.Instance.CreatePool("score/+1", PoolType.Effect);
            Effect.transform.position = transform.position;
            Invoke("RecycleEffect", 2);
            GameArchives.AddGold(1);
            IsVanish = true;
            An_.Play("hide");
            Invoke("RecycleSelf", 0.1f);
        }
    }
    void RecycleEffect()
    {
        if (Effect)
        {
            PoolManager.Instance.RecycleObj(Effect);
        }
    }
    public void HitGold()
    {
        if (!IsHit&&!IsVanish)
        {
            // Cancels the pending landing payout so this piece cannot pay both 1 and 2.
            if (IsInvoking("Vanish"))
            {
                CancelInvoke("Vanish");
            }
            Effect = PoolManager.Instance.CreatePool("score/+2", PoolType.Effect);
            Effect.transform.position = transform.position;
            Invoke("RecycleEffect", 2);
            mCollider.enabled = false;
            GameArchives.AddGold(2);
            IsHit = true;
            An_.Play("hide");
            Invoke("RecycleSelf", 0.1f);
        }
    }
    /// <summary>
    /// Clears the hide listeners and all state flags before going back to the pool, so the next
    /// Activate starts fresh and old callbacks do not fire again.
    /// </summary>
    void RecycleSelf()
    {
        ED_OnHide?.Invoke(this);
        ED_OnHide = null;
        IsLand = false;
        IsCanHide = false;
        IsHit = false;
        IsVanish = false;
        PoolManager.Instance.RecycleObj(gameObject);
    }
}
