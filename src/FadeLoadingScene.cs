using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The LoadingScene scene's script: a cover on its own object that fades in before the load and
/// out after it.
/// </summary>
public class FadeLoadingScene : LoadingScene
{
    private CanvasGroup mCover;
    private float mDuration = 0.3f;

    protected override void Init()
    {
        mCover = this.gameObject.GetComponent<CanvasGroup>();
        if (mCover == null)
        {
            mCover = this.gameObject.AddComponent<CanvasGroup>();
        }
        mCover.alpha = 0;
        mCover.blocksRaycasts = true;
    }

    protected override void Enter(Action callback)
    {
        DOTween.To(() => mCover.alpha, (a) => mCover.alpha = a, 1, mDuration).SetUpdate(true).OnComplete(() => {
            callback();
        });
    }

    protected override void Exit(Action callback)
    {
        mCover.blocksRaycasts = false;
        DOTween.To(() => mCover.alpha, (a) => mCover.alpha = a, 0, mDuration).SetUpdate(true).OnComplete(() => {
            callback();
        });
    }
}
