/*
 * Exercises PopupScorePanel's transitions and the UGUIHUD follower under a hand-built 720×1280
 * Canvas. The constructor builds the CutScreen group and the panel with its score text before
 * adding the PopupScorePanel component. Each test then starts a fade, slide or popup and advances
 * the loop past its duration. It checks alpha, raycast blocking, position or scale, the completion
 * callback and, for closing calls, that the panel is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // EffectWidget transitions on the combo panel (PopupScorePanel), and the power-mode HUD, under a hand-built Canvas.
    public class PanelTests : TestWorld
    {
        readonly PopupScorePanel mPanel;
        readonly CanvasGroup mGroup;

        public PanelTests()
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
            canvas.AddComponent<Canvas>();
            // A CutScreen CanvasGroup sits beside the panel on the Canvas, as ShopTests'
            // MakeCanvas also builds it.
            ShopTests.Child<CanvasGroup>(canvas, "CutScreen");
            GameObject panel = ShopTests.Child<RectTransform>(canvas, "PopupScorePanel").gameObject;
            // An off-centre start, so the first test can see the panel recentre itself.
            panel.transform.localPosition = new Vector3(50, 60, 0);
            ShopTests.Child<Text>(panel, "tx_score");
            mPanel = panel.AddComponent<PopupScorePanel>();
            // Read after AddComponent, because the panel brings its own CanvasGroup (asserted
            // non-null below).
            mGroup = panel.GetComponent<CanvasGroup>();
        }

        [Fact]
        public void ComboPanelIsCentredShowsTheComboAndGoesOnDirectDestroy()
        {
            Assert.Equal(Vector3.zero, mPanel.transform.localPosition);
            Assert.NotNull(mGroup);
            mPanel.SetScore(4);
            Assert.Equal("4", mPanel.GetComponentInChildren<Text>().text);
            mPanel.DirectDestroy();
            EngineLoop.Frame(FrameTime);
            // Unity's == compares a destroyed object as null, so this shows the panel is gone
            // after one frame.
            Assert.True(mPanel == null);
        }

        [Fact]
        public void HudHidesItsChildrenWhileTheTargetIsInactiveAndShowsThemWhenItReturns()
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            GameObject hud = ShopTests.Child<RectTransform>(GameObject.Find("Canvas"), "GodHud").gameObject;
            GameObject ring = ShopTests.Child<Image>(hud, "ring").gameObject;
            UGUIHUD follow = hud.AddComponent<UGUIHUD>();
            // The target stands 10 units along z, in front of a camera at the origin with the
            // default forward view.
            follow.Tager = new GameObject("Target").transform;
            follow.Tager.position = new Vector3(0, 0, 10);
            follow.Tager.gameObject.SetActive(false);
            RunSeconds(0.1f);
            // While the target is inactive, the HUD hides its children.
            Assert.False(ring.activeSelf);
            follow.Tager.gameObject.SetActive(true);
            RunSeconds(0.1f);
            Assert.True(ring.activeSelf);
        }

        [Fact]
        public void FadeInGivesInputBackAndCallsBackThenFadeOutDestroys()
        {
            PopupScorePanel shown = null;
            mPanel.FadeIn<PopupScorePanel>(0.3f, Ease.InOutSine, p => shown = p);
            Assert.Equal(0f, mGroup.alpha);
            // The fade starts invisible and ignores input until it ends.
            Assert.False(mGroup.blocksRaycasts);
            // 0.5 s runs past the 0.3 s fade.
            RunSeconds(0.5f);
            Assert.Equal(1f, mGroup.alpha);
            Assert.True(mGroup.blocksRaycasts);
            Assert.Same(mPanel, shown);

            bool closed = false;
            mPanel.FadeOutAndDestroy(() => closed = true);
            // Input is cut off as soon as the fade-out starts, not when it ends.
            Assert.False(mGroup.blocksRaycasts);
            RunSeconds(0.5f);
            Assert.True(closed);
            Assert.True(mPanel == null);
        }

        [Fact]
        public void StartingATransitionStopsTheRunningOne()
        {
            bool shown = false;
            mPanel.FadeIn<PopupScorePanel>(0.3f, Ease.InOutSine, p => shown = true);
            RunSeconds(0.1f);
            mPanel.FadeOutAndDestroy();
            RunSeconds(0.5f);
            // The fade-out stopped the fade-in before it finished, so its callback never ran.
            Assert.False(shown);
            Assert.True(mPanel == null);
        }

        [Fact]
        public void SlideInComesFromACanvasHeightAboveAndPopupSettlesAtNormalSize()
        {
            PopupScorePanel slid = null, popped = null;
            mPanel.MoveInForUp<PopupScorePanel>(0.3f, Ease.InOutSine, p => slid = p);
            // The slide starts one canvas height (1280) above its resting place.
            Assert.Equal(1280f, mPanel.transform.localPosition.y);
            RunSeconds(0.5f);
            Assert.Equal(Vector3.zero, mPanel.transform.localPosition);
            Assert.Same(mPanel, slid);
            Assert.True(mGroup.blocksRaycasts);

            mPanel.Popup<PopupScorePanel>(0.06f, Ease.InOutSine, p => popped = p);
            // The popup starts at 1.1 times normal size and shrinks to 1 over 0.06 s.
            Assert.Equal(Vector3.one * 1.1f, mPanel.transform.localScale);
            Assert.False(mGroup.blocksRaycasts);
            RunSeconds(0.5f);
            Assert.Equal(Vector3.one, mPanel.transform.localScale);
            Assert.Same(mPanel, popped);
            Assert.True(mGroup.blocksRaycasts);
        }
    }
}
