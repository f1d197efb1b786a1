using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recycling vertical list on the Content of a ScrollRect. It makes only the item views that fit
/// the viewport (its parent) plus two, each once, and hands them the data indexes in view as the
/// content scrolls. A view shows data index d when d % viewCount is its model index.
/// </summary>
public class ListScrollRect : MonoBehaviour
{
    #region 字段
    /// <summary>
    /// (modelIndex, dataIndex): the view modelIndex now shows data dataIndex.
    /// </summary>
    public ED_2Param<int, int> ED_UpdateItem;

    private Func<int, int, Transform> mInstantiateItem;
    private List<RectTransform> mLis_Item = new List<RectTransform>();
    private RectTransform mContent;
    private int mCount;
    // Row pitch, from the first view's height.
    private float mItemHeight;
    // Where the first view was made; data index 0 sits there, the rest one row lower each.
    private Vector2 mOrigin;
    private int mFirstIndex = -1;
    private Vector2 mLastContentPos;
    #endregion

    #region 方法
    /// <summary>
    /// Fetched on first use: EditMapLis fills the list from its own Awake, which can run before
    /// this object's.
    /// </summary>
    private RectTransform Content
    {
        get
        {
            if (mContent == null)
            {
                mContent = this.gameObject.GetComponent<RectTransform>();
            }
            return mContent;
        }
    }

    void Update()
    {
        if (Content.anchoredPosition == mLastContentPos)
        {
            return;
        }
        mLastContentPos = Content.anchoredPosition;
        if (GetFirstIndex() != mFirstIndex)
        {
            UpdateShow();
        }
    }

    /// <summary>
    /// Sets the list to count items, making the views that are still missing with instantiateItem
    /// (modelIndex, dataIndex), sizes the content and shows the items in view.
    /// </summary>
    public void ListViewTranCount(int count, Func<int, int, Transform> instantiateItem)
    {
        mInstantiateItem = instantiateItem;
        mCount = count;
        if (mLis_Item.Count == 0 && count > 0)
        {
            AddItem(0);
            mOrigin = mLis_Item[0].anchoredPosition;
            mItemHeight = mLis_Item[0].sizeDelta.y;
        }
        if (mLis_Item.Count > 0)
        {
            float viewHeight = this.transform.parent.GetComponent<RectTransform>().rect.height;
            int viewCount = Math.Min(count, (int)(viewHeight / mItemHeight) + 2);
            for (int i = mLis_Item.Count; i < viewCount; i++)
            {
                AddItem(i);
            }
        }
        Content.sizeDelta = new Vector2(Content.sizeDelta.x, count * mItemHeight);
        UpdateShow();
    }

    /// <summary>
    /// The same with the instantiate callback given before.
    /// </summary>
    public void ListViewTranCount(int count)
    {
        ListViewTranCount(count, mInstantiateItem);
    }

    /// <summary>
    /// Places every view at its data index in view and reports it through ED_UpdateItem; views
    /// past the end are hidden.
    /// </summary>
    public void UpdateShow()
    {
        mLastContentPos = Content.anchoredPosition;
        mFirstIndex = GetFirstIndex();
        int viewCount = mLis_Item.Count;
        for (int modelIndex = 0; modelIndex < viewCount; modelIndex++)
        {
            int dataIndex = mFirstIndex + (modelIndex - mFirstIndex % viewCount + viewCount) % viewCount;
            RectTransform item = mLis_Item[modelIndex];
            if (dataIndex >= mCount)
            {
                item.gameObject.SetActive(false);
                continue;
            }
            // Shown before the update, so a view's Awake has run when its data is set.
            item.gameObject.SetActive(true);
            item.anchoredPosition = GetAnchoredPositionByDataIndex(dataIndex);
            if (ED_UpdateItem != null)
            {
                ED_UpdateItem(modelIndex, dataIndex);
            }
        }
    }

    /// <summary>
    /// Where the view of dataIndex sits in the content.
    /// </summary>
    public Vector2 GetAnchoredPositionByDataIndex(int dataIndex)
    {
        return new Vector2(mOrigin.x, mOrigin.y - dataIndex * mItemHeight);
    }

    /// <summary>
    /// The first data index in view: the content's scroll in rows, kept so the views still fill
    /// to the end of the list.
    /// </summary>
    private int GetFirstIndex()
    {
        if (mLis_Item.Count == 0)
        {
            return 0;
        }
        int first = (int)(Content.anchoredPosition.y / mItemHeight);
        return Math.Clamp(first, 0, Math.Max(0, mCount - mLis_Item.Count));
    }

    private void AddItem(int modelIndex)
    {
        Transform item = mInstantiateItem(modelIndex, modelIndex);
        mLis_Item.Add(item.GetComponent<RectTransform>());
    }
    #endregion
}
