/*
 * A shop entry for one skin. Awake finds its child images, buttons and texts by name and wires the
 * icon button to selection and both buy buttons to OnClickBuy. Assigning SetSkinData stores the
 * template and redraws at once: an owned skin shows only the equip marker when it is the current
 * model, and a locked skin shows an ad button with its watched count and a gold button with its
 * price. A finished rewarded ad reaches GetRaw through a delayed Invoke by name; GetRaw saves the
 * count and may unlock the skin. Selecting an owned skin raises ED_OnClickSelect with its key, and
 * selecting a locked one shows a tip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CommodityItem : MonoBehaviour
{
    /// <summary>
    /// 按钮点击(SkinKey)
    /// </summary>
    public ED_Void_S ED_OnClickSelect;

    /// <summary>
    /// Background images, found in Awake but not otherwise used here.
    /// </summary>
    private Image sp_0;
    private Image sp_1;
    private Image sp_2;
    private Image sp_icon;
    private Image is_equip;
    private Image isnew;

    /// <summary>
    /// Both buy buttons route to OnClickBuy, with a flag that tells which one was pressed.
    /// </summary>
    private Button Ads;
    private Button Gold;

    private Text tx_price;
    private Text tx_ads;
    /// <summary>
    /// 已经看的广告次数
    /// </summary>
    private int AdsTimes;
    /// <summary>
    /// 皮肤模板数据
    /// </summary>
    private SkinTemplate mSkinData;
    /// <summary>
    /// The setter redraws through UpdateShowData, which reads components found in Awake, so it
    /// needs Awake to have run before any assignment.
    /// </summary>
    public SkinTemplate SetSkinData
    {
        get { return mSkinData; }
        set
        {
            mSkinData = value;
            UpdateShowData(mSkinData);
        }
    }
    private void Awake()
    {
        sp_0 = MTUtils.FindComponent<Image>(this.gameObject, "sp_0");
        sp_1 = MTUtils.FindComponent<Image>(this.gameObject, "sp_1");
        sp_2 = MTUtils.FindComponent<Image>(this.gameObject, "sp_2");
        sp_icon = MTUtils.FindComponent<Image>(this.gameObject, "sp_icon");

        Ads = MTUtils.FindComponent<Button>(this.gameObject, "Ads");
        Gold = MTUtils.FindComponent<Button>(this.gameObject, "Gold");
        // The lambdas fix the flag: true for the ad button and false for the gold button.
        Ads.onClick.AddListener(() => OnClickBuy(true));
        Gold.onClick.AddListener(() => OnClickBuy(false));

        tx_price = MTUtils.FindComponent<Text>(this.gameObject, "tx_price");
        tx_ads = MTUtils.FindComponent<Text>(this.gameObject, "tx_ads");

        is_equip = MTUtils.FindComponent<Image>(this.gameObject, "is_equip");
        // The child object is named "new", unlike the field.
        isnew = MTUtils.FindComponent<Image>(this.gameObject, "new");

        // The icon is also a button, so tapping the picture selects the skin.
        MTUtils.FindComponent<Button>(this.gameObject, "sp_icon").onClick.AddListener(OnClickSelect);

    }

    void Start()
    {
        if (mSkinData != null)
        {
            // Reassigning through the property rather than the field is what triggers the redraw.
            SetSkinData = mSkinData;
        }
    }
    /// <summary>
    /// 刷新表现数据
    /// </summary>
    /// <param name="data"></param>
    private void UpdateShowData(SkinTemplate data)
    {
        // The sprite comes from the Game atlas, where UGUIAtlas caches it by name.
        sp_icon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, data.SkinIcon);
        //已拥有该皮肤
        if (GameArchives.IsUnlockModel(data.key))
        {
            Ads.gameObject.SetActive(false);
            Gold.gameObject.SetActive(false);
            // The marker shows only on the skin that is currently in use.
            is_equip.gameObject.SetActive(GameArchives.PlayerModel == data.key);
            isnew.gameObject.SetActive(false);
        }
        else //未拥有
        {
            is_equip.gameObject.SetActive(false);
            // With isShop false, UnlockModel here only decides whether the "new" badge shows.
            isnew.gameObject.SetActive(GameArchives.UnlockModel(mSkinData.key, false));
            // Watched ads are counted per skin, in PlayerPrefs under "GA-AdsTimes" plus the key,
            // and default to 0.
            AdsTimes = PlayerPrefs.GetInt("GA-AdsTimes" + mSkinData.key, 0);
            // The ad button shows only when the template asks for ads, for example as "2/5" after
            // 2 of 5 ads.
            if (data.AdsTimes > 0)
            {
                Ads.gameObject.SetActive(true);
                tx_ads.text = AdsTimes + "/" + data.AdsTimes;
            }
            else
            {
                Ads.gameObject.SetActive(false);
            }
            // A price of 0 hides the gold button, so a locked skin with no ads and no price shows
            // neither button.
            if (data.Price > 0)
            {
                Gold.gameObject.SetActive(true);
                tx_price.text = "" + data.Price;
            }
            else
            {
                Gold.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Item选择按钮功能点击事件
    /// </summary>
    private void OnClickSelect()
    {
        // Ownership is checked again here, so a tap on a locked skin shows a tip and raises no
        // event.
        if (GameArchives.IsUnlockModel(mSkinData.key))
        {
            SampleSound2D.PlayEffect("selection");
            if (ED_OnClickSelect != null)
            {
                ED_OnClickSelect(mSkinData.key);
            }
        }
        else
        {
            // The tip text is looked up in the string templates by key "@1020".
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@1020").text);
        }
    }
    /// <summary>
    /// 道具购买
    /// </summary>
    private void OnClickBuy(bool isAds)
    {
        // Both buy buttons share this handler; the unlock call with true decides whether the skin
        // is obtained, and otherwise the ad button plays an ad and the gold button shows the price
        // tip. The ad button never buys a skin that has a price, as that unlock spends gold.
        if ((!isAds || mSkinData.Price == 0) && GameArchives.UnlockModel(mSkinData.key,true))
        {
            SampleSound2D.PlayEffect("Shop");

            // The skin is unlocked by now, so this plays the selection sound and raises the select
            // event.
            OnClickSelect();

            // A pooled effect is placed on the icon and handed back to the pool by a one-shot
            // timer set to 2000.
            GameObject ColouredObj = PoolManager.Instance.CreatePool("Shop/coloured", PoolType.Effect);
            ColouredObj.transform.position = sp_icon.transform.position;

            TimerManager.Instance.DoOnce(2000, () => {
                PoolManager.Instance.RecycleObj(ColouredObj);
            });

            GameObject GoldObj = PoolManager.Instance.CreatePool("Shop/gold", PoolType.Effect);
            GoldObj.transform.position = Gold.transform.position;

            TimerManager.Instance.DoOnce(2000, () => {
                PoolManager.Instance.RecycleObj(GoldObj);
            });

            // Redrawing hides both buy buttons and updates the equip marker.
            UpdateShowData(mSkinData);
        }
        else
        {
            if(isAds && mSkinData.AdsTimes > 0)
            {
                PlayAds();
            }

            if(!isAds && mSkinData.Price > 0)
            {
                // The tip text is looked up by key "@1019".
                PopupTipsPanel.PopupTips(StringTemplate.Tem("@1019").text);
            }
        }
    }
    /// <summary>
    /// 播放视频
    /// </summary>
    private void PlayAds()
    {
        // When no ad is ready, nothing plays and only a "notready" failure is logged.
        if (GameApplication.Instance.IsIncentivizedAdAvailable())
        {
            GameApplication.Instance.ShowIncentivizedAd((b) =>
            {
                // The callback flag is true when the ad finished, and false when it was cancelled.
                if (b)
                {
                    GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object> {
                    { "action","finish"},
                    { "from","shop"},
                    { "skinkey",mSkinData.key}
                    });
                    // GetRaw is called by its method name as a string, so renaming it stops this
                    // call without a compile error.
                    Invoke("GetRaw", 0.3f);
                }
                else
                {
                    GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object> {
                    { "action","fail"},
                    {"from","shop"},
                    {"skinkey",mSkinData.key},
                    {"reason","cancel"},
                    {"network",Application.internetReachability.ToString()}
                    });
                }
            });
        }
        else
        {
            GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object> {
                    { "action","fail"},
                    {"reason","notready"},
                    {"network",Application.internetReachability.ToString()}
                    });
        }
    }
    /// <summary>
    /// 获取看广告结果
    /// </summary>
    private void GetRaw()
    {
        // The count is saved before the unlock attempt so a watched ad is kept even if the skin is
        // not yet unlocked. A skin with a price unlocks only with gold, so an ad never spends it.
        AdsTimes++;
        // The key must match the one read in UpdateShowData, or the count shown will not change.
        PlayerPrefs.SetInt("GA-AdsTimes" + mSkinData.key, AdsTimes);
        PlayerPrefs.Save();
        if (mSkinData.Price == 0 && GameArchives.UnlockModel(mSkinData.key,true))
        {
            SampleSound2D.PlayEffect("Shop");
            OnClickSelect();

            GameObject ColouredObj = PoolManager.Instance.CreatePool("Shop/coloured", PoolType.Effect);
            ColouredObj.transform.position = sp_icon.transform.position;

            TimerManager.Instance.DoOnce(2000, () => {
                PoolManager.Instance.RecycleObj(ColouredObj);
            });
        }

        // The redraw runs whether or not the unlock succeeds, so the new count appears in the ad
        // text.
        UpdateShowData(mSkinData);
        
    }
}
