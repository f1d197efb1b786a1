/*
 * Drives ListScrollRect's view recycling against a 300-high viewport with a hand-built item
 * factory. Instantiate records each model index it is asked for, and the ED_UpdateItem handler
 * records which data index each model shows. The tests then grow the list, move the Content and
 * run a frame, and compare the recorded pairs and view positions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>ListScrollRect as SkinPanel and EditMapLis use it: a Content under a 300-high viewport, 100-high items.</summary>
    public class ListScrollRectTests : TestWorld
    {
        /// <summary>
        /// Model indices in creation order, one entry per Instantiate call, so a repeated view
        /// would show up as an extra entry.
        /// </summary>
        readonly List<int> mMade = new List<int>();
        /// <summary>
        /// Latest data index shown by each model, keyed by model index.
        /// </summary>
        readonly Dictionary<int, int> mShown = new Dictionary<int, int>();
        /// <summary>
        /// Views in creation order, so that mViews[m] is model m.
        /// </summary>
        readonly List<RectTransform> mViews = new List<RectTransform>();
        RectTransform mContent;
        ListScrollRect mList;

        public ListScrollRectTests()
        {
            GameObject viewport = new GameObject("Viewport");
            viewport.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 300);
            GameObject content = new GameObject("Content");
            content.transform.SetParent(viewport.transform, false);
            mContent = content.AddComponent<RectTransform>();
            mList = content.AddComponent<ListScrollRect>();
            mList.ED_UpdateItem += (model, data) => mShown[model] = data;
        }

        Transform Instantiate(int modelIndex, int dataIndex)
        {
            mMade.Add(modelIndex);
            GameObject item = new GameObject("Item_" + dataIndex);
            item.transform.SetParent(mContent, false);
            RectTransform rt = item.AddComponent<RectTransform>();
            // A wrong starting position, so the tests only pass if the list places each view
            // itself.
            rt.anchoredPosition = new Vector2(0, -50);
            mViews.Add(rt);
            return item.transform;
        }

        [Fact]
        public void EachViewIsMadeOnceAlsoWhenTheListGrows()
        {
            // EditMapLis: a short list first, then ListViewTranCount(count) after adding levels.
            mList.ListViewTranCount(3, Instantiate);
            Assert.Equal(new[] { 0, 1, 2 }, mMade);
            mList.ListViewTranCount(13);
            mList.ListViewTranCount(23);
            // Going from 3 to 23 items adds only two views, and the count then stays at five
            // however long the list grows.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, mMade);
            for (int m = 0; m < 5; m++)
            {
                Assert.Equal(m, mShown[m]);
            }
        }

        [Fact]
        public void ScrollingMovesTheDataIndicesAndScrollToIndexShowsIt()
        {
            mList.ListViewTranCount(25, Instantiate);
            Assert.Equal(5, mMade.Count);
            // 25 items of 100 each make a 2500-high Content.
            Assert.Equal(2500f, mContent.sizeDelta.y);

            mContent.anchoredPosition = new Vector2(0, 250);
            EngineLoop.Frame(FrameTime);
            // Scrolled 250 down, the top visible item is data 2 (250 / 100 = 2.5). Models 0 and 1
            // have scrolled out, so they are reused for data 5 and 6. Each model shows a data
            // index with data % 5 == model.
            Assert.Equal(new[] { 5, 6, 2, 3, 4 }, new[] { mShown[0], mShown[1], mShown[2], mShown[3], mShown[4] });

            // EditMapLis.ContentToMaxMap scrolls to -GetAnchoredPositionByDataIndex(d).y.
            mContent.anchoredPosition = new Vector2(0, -mList.GetAnchoredPositionByDataIndex(15).y);
            EngineLoop.Frame(FrameTime);
            // Five views cycle through the data, so data 15 lands on model 15 % 5 = 0.
            int model = 15 % 5;
            Assert.Equal(15, mShown[model]);
            Assert.Equal(mList.GetAnchoredPositionByDataIndex(15), mViews[model].anchoredPosition);
            // The scrolled-to item sits at the top edge of the viewport: its y is the negated
            // Content y.
            Assert.Equal(-mContent.anchoredPosition.y, mViews[model].anchoredPosition.y);
            for (int m = 0; m < 5; m++)
            {
                Assert.Equal(mList.GetAnchoredPositionByDataIndex(mShown[m]), mViews[m].anchoredPosition);
            }
        }
    }
}
