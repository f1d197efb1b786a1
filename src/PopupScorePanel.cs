using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current combo count; GameScene destroys it on a miss.
/// </summary>
public class PopupScorePanel : EffectWidget
{
    private Text tx_score;

    protected override void SuperOnAwake()
    {
        tx_score = this.gameObject.GetComponentInChildren<Text>();
    }

    protected override void SuperOnStart()
    {
    }

    public void SetScore(int score)
    {
        tx_score.text = score.ToString();
    }
}
