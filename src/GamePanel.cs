/*
 * Shows the in-level HUD: level number, per-level completion marks, bullets left and a god-mode
 * charge button. SuperOnStart sets these in order from NowMapIndex and Lis_MapLis, so both must be
 * set before Start. ResetLevel runs before OverMapTemp because it fills Lis_OverRect. Callers then
 * spend bullets through UseOneBullet, feed charge through SetGod and mark levels with OverMapTemp,
 * while button presses go out through ED_OnClickReset and ED_OnClickGod.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class GamePanel : EffectWidget
{
    public ED_Void ED_OnClickReset;
    public ED_Void ED_OnClickGod;
    /// <summary>
    /// 上帝模式
    /// </summary>
    public float Score;
    /// <summary>
    /// 当前关卡标识
    /// </summary>
    public int NowMapIndex;

    public List<RectTransform> Lis_OverRect = new List<RectTransform>();
    public List<RectTransform> Lis_Bullet = new List<RectTransform>();
    public List<GameObject> Lis_Bulletb = new List<GameObject>();
    /// <summary>
    /// 关卡配置表
    /// </summary>
    public MapTemplate[] Lis_MapLis;
    /// <summary>
    /// 是否刚使用过上帝
    /// </summary>
    public bool IsUseGod;
    /// <summary>
    /// 当前子弹数量
    /// </summary>
    int BulletCount = 0;
    Text Tx_Level;
    Text Tx_Count;
    Text Tx_Dd;
    Button Btn_Reset;
    Image sp_btn_god;
    Image sp_mask;

    ParticleSystem gunGod;
    protected override void SuperOnAwake()
    {
        Tx_Level = MTUtils.FindComponent<Text>(gameObject, "tx_level");
        Tx_Count = MTUtils.FindComponent<Text>(gameObject, "tx_count");
        Tx_Dd = MTUtils.FindComponent<Text>(gameObject, "tx_jd");
        // Seven large bullet icons, bullet_0 to bullet_6; the first BulletCount of them are shown.
        for (int i = 0; i < 7; i++)
        {
            RectTransform temp = MTUtils.FindComponent<RectTransform>(gameObject, "bullet_" + i);
            Lis_Bullet.Add(temp);
        }
        // Three small icons under the count text, shown while BulletCount exceeds their index.
        for (int i = 0; i < 3; i++)
        {
            Lis_Bulletb.Add(MTUtils.FindGameObjectByName(Tx_Count.gameObject, "bulletb_" + i));
        }
        Btn_Reset = MTUtils.FindComponent<Button>(gameObject, "btn_Reset");
        Btn_Reset.onClick.AddListener(OnClickResetGame);
        GoldPanel.Create(Tx_Level.transform.parent.gameObject);
        sp_btn_god = MTUtils.FindComponent<Image>(gameObject, "btn_god");
        MTUtils.FindComponent<Button>(gameObject, "btn_god").onClick.AddListener(OnClickGod);
        gunGod = MTUtils.FindComponent<ParticleSystem>(gameObject, "gunGod");
        sp_mask = MTUtils.FindComponent<Image>(gameObject, "sp_mask");
        Image sp_title = MTUtils.FindComponent<Image>(gameObject, "tryagain");
        sp_title.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, StringTemplate.Tem("@1006").text);
        sp_title.SetNativeSize();
    }
    protected override void SuperOnStart()
    {
        ResetLevel();
        OverMapTemp(NowMapIndex);
        SetLevelTx();
        SetNowMapTemp(Lis_MapLis[NowMapIndex]);
        if (IsUseGod)
        {
            // The fill drains from full to 0 over 5 s without updating the text, and SetGod(0,
            // false) syncs the text when it ends.
            Score = 0;
            IsUseGod = false;
            DOTween.Kill(sp_btn_god);
            sp_btn_god.fillAmount = 1;
            // The tween has sp_btn_god as its Id, so a charge set by SetGod stops it.
            DOTween.To(() => sp_btn_god.fillAmount,
         a => sp_btn_god.fillAmount = a, 0, 5).SetId(sp_btn_god).OnComplete(() =>
         {
             SetGod(0, false);
         });
        }
        else
        {
            SetGod(Score, false);
        }
    }

    /// <summary>
    /// With isTw, any running fill tween is killed and the fill animates to score over 1 s;
    /// otherwise it jumps there. The cast truncates, so 0.456 shows 45%.
    /// </summary>
    public void SetGod(float score, bool isTw = true)
    {
        Score = score;
        if (isTw)
        {
            DOTween.Kill(sp_btn_god);
            DOTween.To(() => sp_btn_god.fillAmount,
         a =>
         {
             sp_btn_god.fillAmount = a;
             Tx_Dd.text = ((int)(sp_btn_god.fillAmount * 100)).ToString() + "%";
         }, Score, 1).SetId(sp_btn_god);
        }
        else
        {
            sp_btn_god.fillAmount = score;
            Tx_Dd.text = ((int)(sp_btn_god.fillAmount * 100)).ToString() + "%";
        }
        // Tests the target Score rather than the animated fill, so the effect appears as soon as
        // the charge reaches 1.
        gunGod.gameObject.SetActive(Score >= 1);

    }
    void OnClickGod()
    {
        // Only a full charge is spent, draining the fill over 5 s, but ED_OnClickGod fires on
        // every click, charged or not.
        if (Score >= 1)
        {
            gunGod.gameObject.SetActive(false);
            Score = 0;
            DOTween.To(() => sp_btn_god.fillAmount,
           a =>
           {
               sp_btn_god.fillAmount = a;
               Tx_Dd.text = ((int)(sp_btn_god.fillAmount * 100)).ToString() + "%";
           }, 0, 5).SetId(sp_btn_god);
        }
        ED_OnClickGod?.Invoke();
    }
    /// <summary>
    /// 重置关卡图标
    /// </summary>
    public void ResetLevel()
    {
        // Finds the sp_over mark under level_0, level_1 and so on, one per map entry, and appends
        // it to Lis_OverRect without clearing the list first.
        for (int i = 0; i < Lis_MapLis.Length; i++)
        {
            RectTransform temp = MTUtils.FindComponent<RectTransform>(MTUtils.FindComponent<RectTransform>(gameObject, "level_" + i).gameObject, "sp_over");
            temp.gameObject.SetActive(false);
            Lis_OverRect.Add(temp);
        }
        
        Image sp_boss = MTUtils.FindComponent<Image>(gameObject, "sp_boss");
        // The last map's GameStartManage is a comma-separated list. The icon follows the last "1"
        // or "2" in it, and other codes leave it unchanged.
        string[] args = Lis_MapLis[Lis_MapLis.Length - 1].GameStartManage.Split(',');
        foreach (string item in args)
        {
            switch (item)
            {
                case "1":
                    sp_boss.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "Level_boss");
                    break;
                case "2":
                    sp_boss.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "Level_gift");
                    break;
            }
        }     
    }
    /// <summary>
    /// 完成关卡
    /// </summary>
    /// <param name="level"></param>
    public void OverMapTemp(int level, bool iseffect = false)
    {
        for (int i = 0; i < Lis_OverRect.Count; i++)
        {
            // Marks every level below level as done: level 2 shows marks 0 and 1. With iseffect, a
            // pooled effect plays on mark level - 1 and is recycled by a DoOnce of 2000.
            Lis_OverRect[i].gameObject.SetActive(level > i);
            if (iseffect && level - 1 == i)
            {
                GameObject go = Singleton<PoolManager>.Instance.CreatePool("UI/leveUP", PoolType.Effect);
                go.transform.position = Lis_OverRect[i].transform.position;
                Singleton<TimerManager>.Instance.DoOnce(2000, new Handler(() =>
                 {
                     Singleton<PoolManager>.Instance.RecycleObj(go);
                 }));
            }
        }
    }
    /// <summary>
    /// 关卡数文本
    /// </summary>
    public void SetLevelTx()
    {
        Tx_Level.text = GameArchives.LevelIndex.ToString();
    }
    /// <summary>
    /// 设置关卡底部游戏数据
    /// </summary>
    /// <param name="nextTemp"></param>
    public void SetNowMapTemp(MapTemplate nextTemp)
    {
        // The large icons show up to seven bullets and the small ones up to three, while the text
        // always shows the exact count.
        BulletCount = nextTemp.BulletCount;
        for (int i = 0; i < Lis_Bullet.Count; i++)
        {
            Lis_Bullet[i].gameObject.SetActive(i < nextTemp.BulletCount);
        }
        Tx_Count.text = "x" + BulletCount.ToString();
        for (int i = 0; i < Lis_Bulletb.Count; i++)
        {
            Lis_Bulletb[i].SetActive(BulletCount > i);
        }
    }
    /// <summary>
    /// 使用一颗子弹
    /// </summary>
    /// <returns></returns>
    public bool UseOneBullet()
    {
        // Returns true when this call used the last bullet: from 3, three calls give 2, 1 and 0,
        // and only the third returns true. A call at 0 goes to -1 and returns false.
        BulletCount--;
        for (int i = 0; i < Lis_Bullet.Count; i++)
        {
            Lis_Bullet[i].gameObject.SetActive(i < BulletCount);
        }
        if (BulletCount == 0)
        {
            // At zero bullets the god button's group is hidden.
            sp_btn_god.transform.parent.parent.gameObject.SetActive(false);
        }
        Tx_Count.text = "x" + BulletCount.ToString();
        // A quick pulse to 1.2 times size and back, 0.1 s each way.
        Tx_Count.transform.DOScale(Vector3.one * 1.2f, 0.1f).OnComplete(() =>
        {
            Tx_Count.transform.DOScale(Vector3.one, 0.1f);
        });
        for (int i = 0; i < Lis_Bulletb.Count; i++)
        {
            Lis_Bulletb[i].SetActive(BulletCount > i);
        }
        return BulletCount == 0;
    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameEnd()
    {
        sp_btn_god.transform.parent.parent.gameObject.SetActive(false);
        Tx_Count.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// 游戏失败
    /// </summary>
    public void GameLose()
    {
        // The mask shown on a loss is hidden again by the reset button.
        sp_mask.gameObject.SetActive(true);
    }
    /// <summary>
    /// 点击重置按钮
    /// </summary>
    private void OnClickResetGame()
    {
        sp_mask.gameObject.SetActive(false);
        ED_OnClickReset?.Invoke();
    }
}
