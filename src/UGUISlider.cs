/*
 * Draws a bar every frame by setting FillRect's width to a fraction of BackGroud's width, with the
 * height matched to BackGroud. TweenAdd animates Value with DOTween, and Update follows the
 * change.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 滑动条组件
/// </summary>
public class UGUISlider : MonoBehaviour
{
    public RectTransform FillRect;
    public RectTransform BackGroud;
    public float Value = 1f;
    public float MaxValue = 1f;
    /// <summary>
    /// 值改变更新UI
    /// </summary>
    void Update()
    {
        float changeValue = 0;
        // Values above MaxValue are capped, so the bar never grows wider than the background.
        if (Value > MaxValue)
        {
            changeValue = MaxValue;
        }
        else
        {
            changeValue = Value;
        }
        // When MaxValue is above 1, Value is divided by it: 4 of 10 on a 200-wide background gives
        // 80. Otherwise Value is used directly as the fraction, so 0.5 gives 100.
        if (MaxValue > 1)
        {
            FillRect.sizeDelta = new Vector2(changeValue / MaxValue * BackGroud.sizeDelta.x, BackGroud.sizeDelta.y);
        }
        else
        {
            FillRect.sizeDelta = new Vector2(changeValue * BackGroud.sizeDelta.x, BackGroud.sizeDelta.y);
        }
        
    }
    /// <summary>
    /// 补间动画增长
    /// </summary>
    /// <param name="value"></param>
    /// <param name="callback"></param>
    public void TweenAdd(float value, ED_Void callback = null)
    {
        // The duration is three times the distance to go, so a tween from 0.2 to 0.8 runs for 1.8
        // seconds.
        DOTween.To(
            () => Value,
            (t) =>
            {
                Value = t;
            },
            value, (value - Value) * 3
            ).OnComplete(() => {
                if (callback != null) { callback(); }
            });
    }
}
