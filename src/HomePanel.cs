/*
 * Drives the main menu: it wires the skin, ranking, settings and god buttons, shows the level
 * number and which map slots are finished, and animates the god progress fill. SuperOnAwake finds
 * every child widget by name and must run before SuperOnStart, which uses those references to set
 * the logo or progress view, rebuild the finished-slot list, mark completed slots and set the god
 * fill without animation. Clicks on the skin and god buttons are only forwarded through the ED_
 * callbacks. Sound, music and vibrate flags live in MTUtils, and this panel only flips them and
 * swaps their icons.
 */
using DG.Tweening;
using MTFrame.MTEvent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 主界面
/// </summary>
public class HomePanel : EffectWidget
{
    /// <summary>
    /// Read in SuperOnStart: true shows the logo and hides the level progress strip, false does the
    /// opposite.
    /// </summary>
    public bool IsShowLogo = true;

    /// <summary>
    /// Filled by ResetLevel so entry i is the finished marker under child "level_i"; OverMapTemp
    /// indexes it the same way.
    /// </summary>
    public List<RectTransform> Lis_OverRect = new List<RectTransform>();
    /// <summary>
    /// 定义按下皮肤的回调
    /// </summary>
    public ED_Void ED_OnClickSkin;
    /// <summary>
    /// 当按下上帝效果时的回调
    /// </summary>
    public ED_Void ED_OnClickGod;
    /// <summary>
    /// 当前关卡地图列表
    /// </summary>
    public MapTemplate[] Lis_MapLis;
    /// <summary>
    /// 当前积分
    /// </summary>
    public float Score;
    /// <summary>
    /// 当前关卡索引
    /// </summary>
    public int NowMapIndex = 0;

    #region -----------------------------field----------------------

    /// <summary>
    /// 设置面板
    /// </summary>
    Button Settingpanel;
    Button btn_ads;
    Button btn_start;
    Button btn_unclock;
    Image mSp_music;
    Image mSp_sound;
    Image mSp_vibrate;

    private CanvasGroup sCanvasGroup;
    private VerticalLayoutGroup sVerticalLayoutGroup;

    /// <summary>
    /// 关卡显示
    /// </summary>
    Text Tx_Level;
    /// <summary>
    /// 击杀显示
    /// </summary>
    Text Tx_Dd;
    /// <summary>
    /// 每个关卡计划通关
    /// </summary>
    RectTransform OverPlan;
    /// <summary>
    /// 上帝按钮
    /// </summary>
    Image sp_btn_god;
    /// <summary>
    /// 游戏logo
    /// </summary>
    Image Sp_Logo;
    /// <summary>
    /// 上帝情况下的光芒
    /// </summary>
    ParticleSystem gunGod;
    #endregion -----------------------------field----------------------
    #region -----------------------------method----------------------

    #region -----------------------------base----------------------

    protected override void SuperOnAwake()
    {
        Tx_Dd = MTUtils.FindComponent<Text>(this.gameObject, "tx_jd");
        Sp_Logo = MTUtils.FindComponent<Image>(this.gameObject, "sp_logo");
        Sp_Logo.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, StringTemplate.Tem("@1004").text);
        OverPlan = MTUtils.FindComponent<RectTransform>(this.gameObject, "plan");
        Tx_Level = MTUtils.FindComponent<Text>(this.gameObject, "tx_level");
        MTUtils.FindComponent<Button>(this.gameObject, "btn_skin").onClick.AddListener(OnClickSkin);
      
        // When leaderboards are not supported the ranking button is hidden, so OnClickRanking is
        // never wired.
        if (GameApplication.Instance.leaderboardSupported)
        {
            MTUtils.FindComponent<Button>(this.gameObject, "btn_ranking").onClick.AddListener(OnClickRanking);
        }
        else
        {
            MTUtils.FindComponent<Button>(this.gameObject, "btn_ranking").gameObject.SetActive(false);
        }

        MTUtils.FindComponent<Button>(this.gameObject, "btn_setting").onClick.AddListener(OnClickCloseSetting);
        sCanvasGroup = MTUtils.FindComponent<CanvasGroup>(this.gameObject, "settingpanel");
        sVerticalLayoutGroup = MTUtils.FindComponent<VerticalLayoutGroup>(this.gameObject, "settingpanel");

        // The gold display is created under the logo's parent, so it stays in place even when the
        // logo itself is hidden.
        GoldPanel.Create(Sp_Logo.transform.parent.gameObject);
        sp_btn_god = MTUtils.FindComponent<Image>(this.gameObject, "btn_god");
        MTUtils.FindComponent<Button>(this.gameObject, "btn_god").onClick.AddListener(OnClickGod);
        gunGod = MTUtils.FindComponent<ParticleSystem>(this.gameObject, "gunGod");
        MTUtils.FindComponent<Image>(this.gameObject, "new").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, StringTemplate.Tem("@1005").text);

        // Runs last so the settings buttons are wired after the settings panel group has been
        // found.
        InitSetting();
    }
    protected override void SuperOnStart()
    {
        Sp_Logo.gameObject.SetActive(IsShowLogo);
        OverPlan.gameObject.SetActive(!IsShowLogo);
       
        // ResetLevel must run before OverMapTemp, because it fills the Lis_OverRect list that
        // OverMapTemp walks.
        ResetLevel();
        OverMapTemp(NowMapIndex);
        SetLevelTx();
        // Passing false sets the fill at once, so the god button opens at the saved score with no
        // animation.
        SetGod(Score, false);
        IsHaveNew();
    }
    /// <summary>
    /// 刷新是否有新皮肤解锁了
    /// </summary>
    public void IsHaveNew()
    {
        List<SkinTemplate> lis = SkinTemplate.Lis();
        for (int i = 0; i < lis.Count; i++)
        {
            if (!GameArchives.IsUnlockModel(lis[i].key))
            {
                if (GameArchives.UnlockModel(lis[i].key, false))
                {
                    MTUtils.FindComponent<Image>(this.gameObject, "new").gameObject.SetActive(true);
                    return;
                }
            }
        }
        MTUtils.FindComponent<Image>(this.gameObject, "new").gameObject.SetActive(false);
    }
    #endregion -----------------------------base----------------------

    void InitSetting()
    {
        mSp_sound = MTUtils.FindComponent<Image>(this.gameObject, "btn_sound");
        mSp_sound.GetComponent<Button>().onClick.AddListener(OnClickSound);
        mSp_sound.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, MTUtils.IsOpenSoundEffect ? "Btn_sound_off" : "Btn_sound_on");
        mSp_music = MTUtils.FindComponent<Image>(this.gameObject, "btn_music");
        mSp_music.GetComponent<Button>().onClick.AddListener(OnClickMusic);
        mSp_music.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, MTUtils.IsOpenMusicEffect ? "Btn_music_off" : "Btn_music_on");
        mSp_vibrate = MTUtils.FindComponent<Image>(this.gameObject, "btn_vibrate");
        mSp_vibrate.GetComponent<Button>().onClick.AddListener(OnClickVibrate);
        mSp_vibrate.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, MTUtils.IsOpenVibrateEffect ? "Btn_vibrate_on" : "Btn_vibrate_off");
    }
    private bool IsOpen = false;
    private float toGroup;
    private float toSpacing;
    /// <summary>
    /// IsOpen starts false, so the first click opens the panel. Opening fades the group to alpha 1
    /// over 0.2s and widens the spacing to 30 over 0.3s. Closing fades to 0 and tweens the spacing
    /// to -63, which draws the buttons back together.
    /// </summary>
    private void OnClickCloseSetting()
    {
        IsOpen = !IsOpen;
        if (IsOpen)
        {
            toGroup = 1f;
            toSpacing = 30f;

        }
        else
        {
            toGroup = 0f;
            toSpacing = -63f;
        }

        DOTween.To(() => { return sCanvasGroup.alpha; }, (float a) => { sCanvasGroup.alpha = a; }, toGroup, 0.2f);
        DOTween.To(() => { return sVerticalLayoutGroup.spacing; }, (float a) => { sVerticalLayoutGroup.spacing = a; }, toSpacing, 0.3f);
    }
    /// <summary>
    /// 点击切换音效
    /// </summary>
    private void OnClickSound()
    {
        MTUtils.IsOpenSoundEffect = !MTUtils.IsOpenSoundEffect;
        mSp_sound.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, MTUtils.IsOpenSoundEffect ? "Btn_sound_off" : "Btn_sound_on");
    }
    private void OnClickMusic()
    {
        MTUtils.IsOpenMusicEffect = !MTUtils.IsOpenMusicEffect;
        mSp_music.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, MTUtils.IsOpenMusicEffect ? "Btn_music_off" : "Btn_music_on");
    }
    /// <summary>
    /// 点击开启振动
    /// </summary>
    private void OnClickVibrate()
    {
        MTUtils.IsOpenVibrateEffect = !MTUtils.IsOpenVibrateEffect;
        mSp_vibrate.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, MTUtils.IsOpenVibrateEffect ? "Btn_vibrate_on" : "Btn_vibrate_off");
    }
    /// <summary>
    /// 设置上帝进度
    /// </summary>
    /// <param name="score">进度</param>
    /// <param name="isTw">是否使用动画</param>
    public void SetGod(float score, bool isTw = true)
    {
        this.Score = score;

        if (isTw)
        {
            // Tweens carry sp_btn_god as their id, so killing by that id stops an earlier fill
            // animation before a new one starts. Passing false means the stopped tween does not
            // finish, so its OnComplete does not run.
            DOTween.Kill(sp_btn_god, false);
            DOTween.To(() => { return sp_btn_god.fillAmount; }, (float a) => { sp_btn_god.fillAmount = a; }, Score, 1f).SetId(sp_btn_god).OnComplete(() => { SetGod(Score, false); });
        }
        else
        {
            sp_btn_god.fillAmount = score;
        }
        // With a tween this reads the fill before the animation moves it; the tween's end sets the
        // percent text and glow again from the new score.
        Tx_Dd.text = (int)(sp_btn_god.fillAmount * 100) + "%";
        gunGod.gameObject.SetActive(sp_btn_god.fillAmount == 1);
    }
    /// <summary>
    /// 当按下上帝时
    /// </summary>
    private void OnClickGod()
    {
        ED_OnClickGod?.Invoke();
    }
    /// <summary>
    /// 重置关卡
    /// </summary>
    public void ResetLevel()
    {
        Lis_OverRect.Clear();
        for (int i = 0; i < Lis_MapLis.Length; i++)
        {
            RectTransform overrect = MTUtils.FindComponent<RectTransform>(MTUtils.FindComponent<RectTransform>(this.gameObject, "level_" + i).gameObject, "sp_over");
            overrect.gameObject.SetActive(false);
            Lis_OverRect.Add(overrect);
        }
        Image sp_boss = MTUtils.FindComponent<Image>(this.gameObject, "sp_boss");
        // The last map's GameStartManage is read as comma-separated tokens. A later token
        // overrides an earlier one, so "2,1" ends on the boss sprite. With no "1" or "2" token the
        // sprite is left as it was.
        string[] str_Lis = Lis_MapLis[Lis_MapLis.Length - 1].GameStartManage.Split(',');
        foreach (var item in str_Lis)
        {
            switch (item)
            {
                case "1":
                    {
                        sp_boss.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "Level_boss");
                        break;
                    }
                case "2":
                    {
                        sp_boss.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "Level_gift");
                        break;
                    }
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 设置当前关卡显示
    /// </summary>
    public void SetLevelTx()
    {
        Tx_Level.text = GameArchives.LevelIndex + "";
    }
    /// <summary>
    /// 设置已经完成了的关卡
    /// </summary>
    /// <param name="level"></param>
    public void OverMapTemp(int level)
    {
        for (int i = 0; i < Lis_OverRect.Count; i++)
        {
            Lis_OverRect[i].gameObject.SetActive(level > i);
        }
    }

    #region -----------------------------UnityEvent----------------------

    private void OnClickSkin()
    {
        ED_OnClickSkin?.Invoke();
    }
    private void OnClickRanking()
    {
        // If the local user is not signed in, the click does nothing.
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    #endregion -----------------------------UnityEvent----------------------
    #endregion -----------------------------method----------------------
}
