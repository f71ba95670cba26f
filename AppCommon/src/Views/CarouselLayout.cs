/*
 * A Grid that shows one view at a time out of a wrapped, indexed set and lets the user pan
 * horizontally to a neighbour. Views come from the callback passed to SetInitialViews, which must
 * run before any pan. Pan shifts the center view and the neighbour on the pan side by ratio times
 * Width. EndPan may move the center index by one and then animates the offset back to zero. When
 * that animation finishes, the neighbour is hidden, replacements queued while Swiping are applied,
 * and stray ViewContainerTempView children are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using AppCommon.Util;

namespace AppCommon.Views
{
    public class CarouselLayout : Grid, IOnClose
    {
        private static readonly string _adjustPan = "AdjustPan";

        /// <summary>
        /// Each entry holds a replacement requested through ReplaceView while Swiping is true: the
        /// index, the new view, and the before and after actions. Entries wait here until the
        /// end-of-pan animation finishes.
        /// </summary>
        private List<Tuple<int, View, Action, Action>> _repViewList = new List<Tuple<int, View, Action, Action>>();
        private Func<int, View> _indToViewF;
        private int _viewNum;
        private View _centerView;
        private int _centerInd;
        /// <summary>
        /// The neighbour currently beside the center: its index, its view and its side (-1 for left
        /// of center, +1 for right), or null when there is none.
        /// </summary>
        private Tuple<int, View, int> _next;

        public CarouselLayout()
        {
            BeginSwipeThreshold = 20.0;
            SuppressSwipeYThreshold = 30.0;
            PanAnimationDuration = 150u;
            IsClippedToBounds = true;
        }

        public double SuppressSwipeYThreshold { get; set; }
        public double BeginSwipeThreshold { get; set; }
        public uint PanAnimationDuration { get; set; }

        public int CenterIndex { get { return _centerInd; } }
        public View CurrentView { get { return _centerView; } }
        /// <summary>
        /// This is true with a single view, but CheckEnablePan needs at least two views before any
        /// pan moves anything.
        /// </summary>
        public bool PanEnable { get { return _viewNum > 0; } }

        public event Action<int> Appearing;
        public event Action<int> Appeared;
        public event Action<int> Disappearing;
        public event Action<int> CenterChanged;

        public bool CycleDisable { get; set; }

        /// <summary>
        /// CenterChanged fires with the start index before any view is added, and the children are
        /// cleared so views from an earlier setup are dropped.
        /// </summary>
        public void SetInitialViews(Func<int, View> indToViewF, int viewNum, int startInd)
        {
            _indToViewF = indToViewF;
            _viewNum = viewNum;
            _centerInd = startInd;
            CenterChanged?.Invoke(_centerInd);
            // 初期化時はクリア
            Children.Clear();
            SetCenterAndNextView(0.0);
        }

        public bool Swiping { get; set; }

        public void Pan(double ratio)
        {
            if (CheckEnablePan(ratio))
            {
                ProcByRatio(ratio);
            }
        }

        public void EndPan(double ratio, double veloR)
        {
            if (CheckEnablePan(ratio))
            {
                ProcByRatio(ratio);
                var cht = ChangeCenterIfNeedBe(ratio, veloR);
                // cht is -1, 0 or +1. For example, a fast rightward release at ratio 0.4 gives cht
                // -1, so afterP is -0.6. The new center (the old left neighbour) sits at -0.6
                // Width and the old center stays at +0.4 Width, so nothing jumps before the
                // animation runs to 0.
                double afterP = cht + ratio;
                // Each animation step lays the views out again through ProcByRatio, and the finish
                // callback learns whether the center index moved.
                UIUtil.AnimateEx(this, _adjustPan, r => ProcByRatio(r), afterP, 0.0, PanAnimationDuration, Easing.Linear,
                    () => FinishedEndPanAnim(cht != 0));
            }
        }

        private void FinishedEndPanAnim(bool centerChanged)
        {
            // 終了時に左右パネルはnonvisibleにする．
            if (_next != null)
            {
                _next.Item2.IsVisible = false;
                Disappearing?.Invoke(_next.Item1);
                _next = null;
            }
            // Queued replacements are applied only here, after the views have stopped moving.
            foreach (var rep in _repViewList)
            {
                ReplaceCenterIfNeedBe(rep.Item1, rep.Item2, rep.Item3, rep.Item4);
            }
            _repViewList.Clear();
            if (centerChanged)
            {
                CenterChanged?.Invoke(_centerInd);
            }
            Appeared?.Invoke(_centerInd);
            var centerView = _indToViewF(_centerInd);
            // Removes every ViewContainerTempView child except the current center's view. Children
            // of other types stay.
            foreach (var v in Children.ToArray())
            {
                if (!ReferenceEquals(v, centerView) && v is ViewContainerTempView)
                {
                    Children.Remove(v);
                }
            }
        }

        public void SetCenter(int ind)
        {
            // Jumps without animation. ind is used as given, without wrapping, and repeating the
            // current index does nothing.
            if (_centerInd != ind)
            {
                if (_centerView != null)
                {
                    _centerView.IsVisible = false;
                }
                Disappearing?.Invoke(_centerInd);
                _centerInd = ind;
                _centerView = _indToViewF(_centerInd);
                if (_centerView != null)
                {
                    _centerView.TranslationX = 0.0;
                }
                AddViewIfNeedBe(_centerInd, _centerView);
                CenterChanged?.Invoke(_centerInd);
                Appeared?.Invoke(_centerInd);
            }
        }

        private int ChangeCenterIfNeedBe(double ratio, double veloR)
        {
            if (CheckEnablePan(ratio))
            {
                var change = 0;
                // The center moves only when the pan direction and the velocity agree and the
                // speed exceeds 0.02. A slow release at ratio 0.9 with velocity 0 snaps back.
                var cthreshold = 0.02;
                if (ratio > 0.0 && veloR > cthreshold)
                {
                    change = -1;
                }
                else if (ratio < 0.0 && veloR < -cthreshold)
                {
                    change = 1;
                }
                if (change != 0)
                {
                    // Wrapping means a rightward flick at index 0 lands on the last view, but only
                    // when CycleDisable does not block the pan.
                    var newV = AdjustViewIndex(_centerInd + change);
                    if (_centerInd != newV)
                    {
                        _centerInd = newV;
                        return change;
                    }
                }
            }
            return 0;
        }

        private void ProcByRatio(double r)
        {
            SetCenterAndNextView(r);
            // ratio is a fraction of the layout width: 0.5 moves the center half a width to the
            // right.
            var centerTx = r * Width;
            _centerView.TranslationX = centerTx;
            if (_next != null)
            {
                // The neighbour sits one width to its side of the center: with a ratio of 0.3, a
                // left neighbour is at -0.7 Width.
                _next.Item2.TranslationX = Width * _next.Item3 + centerTx;
            }
        }

        private bool CheckEnablePan(double ratio)
        {
            // With CycleDisable, panning right at index 0 or left at the last index is refused, so
            // the ends do not wrap.
            if (_viewNum > 1)
            {
                if (!CycleDisable)
                {
                    return true;
                }
                else if (_centerInd == _viewNum - 1 && ratio < 0.0)
                {
                    return false;
                }
                else if (_centerInd == 0 && ratio > 0.0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        private void SetCenterAndNextView(double ratio)
        {
            // A ratio of 0 only refreshes the center. A positive ratio brings in the previous view
            // from the left, and a negative ratio brings in the next view from the right.
            _centerView = _indToViewF(_centerInd);
            AddViewIfNeedBe(_centerInd, _centerView);
            if (ratio != 0.0)
            {
                var nextInd = -1;
                var nextN = 0;
                View nextView = null;
                if (ratio > 0.0)
                {
                    nextInd = AdjustViewIndex(_centerInd - 1);
                    nextView = _indToViewF(nextInd);
                    nextN = -1;
                }
                else if (ratio < 0.0)
                {
                    nextInd = AdjustViewIndex(_centerInd + 1);
                    nextView = _indToViewF(nextInd);
                    nextN = 1;
                }
                // When the pan reverses direction, the old neighbour is hidden and reported as
                // disappearing, unless it is now the center or the new neighbour.
                if (_next != null && !ReferenceEquals(_next.Item2, _centerView) && !ReferenceEquals(_next.Item2, nextView))
                {
                    _next.Item2.IsVisible = false;
                    Disappearing?.Invoke(_next.Item1);
                }
                AddViewIfNeedBe(nextInd, nextView);
                _next = Tuple.Create(nextInd, nextView, nextN);
            }
        }

        private void AddViewIfNeedBe(int index, View v)
        {
            // Appearing fires only when a view is first added as a child; a view that is already a
            // child is just made visible again.
            if (!Children.Contains(v))
            {
                Children.Add(v);
                Appearing?.Invoke(index);
            }
            else
            {
                v.IsVisible = true;
            }
        }

        private int AdjustViewIndex(int ind)
        {
            // Wraps into the range 0 to _viewNum-1: with 5 views, -1 becomes 4 and 5 becomes 0.
            // Recursion handles values several counts away.
            if (ind < 0)
            {
                return AdjustViewIndex(ind + _viewNum);
            }
            else if (ind >= _viewNum)
            {
                return AdjustViewIndex(ind - _viewNum);
            }
            return ind;
        }

        public void ReplaceView(int index, View v, Action onRepF, Action postRepF)
        {
            // Swiping is set from outside this class. While it is true, a replacement is deferred
            // so the view being panned is not swapped mid-gesture.
            if (Swiping)
            {
                _repViewList.Add(Tuple.Create(index, v, onRepF, postRepF));
            }
            else
            {
                ReplaceCenterIfNeedBe(index, v, onRepF, postRepF);
            }
        }

        private void ReplaceCenterIfNeedBe(int index, View v, Action onRepF, Action postRepF)
        {
            // onRepF and postRepF run for every request, even when index is not the center and no
            // view changes.
            onRepF();
            if (_centerInd == index && !ReferenceEquals(_centerView, v))
            {
                if (_centerView != null)
                {
                    Children.Remove(_centerView);
                }
                _centerView = v;
                Children.Add(v);
                v.IsVisible = true;
            }
            postRepF();
        }

        public void OnClose()
        {
            // The view callback, the count and the center index are kept, so a later pan or
            // SetInitialViews re-adds views from them.
            Children.Clear();
            _centerView = null;
            _next = null;
        }
    }
}
