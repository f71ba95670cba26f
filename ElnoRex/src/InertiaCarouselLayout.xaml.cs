/*
 * Shows a bound list as an endlessly wrapping horizontal carousel, reusing a small pool of
 * templated views, and scrolls it by touch, inertia and snapping animations. _leftPos is the
 * shared scroll offset into a strip that is ViewAreaWidth times the item count wide. Pan and
 * AnimLoop move it through AdjustLeftPos and then call Show, which maps the visible slots to item
 * indices and places views by TranslationX. A host feeds raw touches into HandleTouch: moves pan
 * directly, and the end of a gesture reports a tap, starts StartAnim's glide and then EaseOut, or
 * calls Cancel to centre the nearest item. A new touch stops the running animation through
 * _stopAnim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppCommon.Util;
using MELSALIN.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InertiaCarouselLayout : ContentView
	{
        /// <summary>
        /// Assigning a new list rebuilds the layout through SetItems; a value that is not an IList
        /// reaches it as null and clears all views.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                "ItemsSource",
                typeof(IList),
                typeof(InertiaCarouselLayout),
                null,
                propertyChanged: (bindableObject, oldValue, newValue) =>
                    ((InertiaCarouselLayout)bindableObject).ItemsChanged(newValue as IList));

        public IList ItemsSource
        {
            get
            {
                return (IList)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public void ItemsChanged(IList items)
        {
            SetItems(items);
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(
            "ItemTemplate",
                typeof(ControlTemplate),
                typeof(InertiaCarouselLayout),
                null,
                propertyChanged: (bindableObject, oldValue, newValue) =>
                    ((InertiaCarouselLayout)bindableObject).ItemTemplateChanged(newValue as ControlTemplate));

        public ControlTemplate ItemTemplate
        {
            get
            {
                return (ControlTemplate)GetValue(ItemTemplateProperty);
            }
            set
            {
                SetValue(ItemTemplateProperty, value);
            }
        }

        /// <summary>
        /// Both pooled and active views get the new template, so recycled views match the others; a
        /// null template leaves existing views as they are, and views created later take
        /// ItemTemplate directly.
        /// </summary>
        public void ItemTemplateChanged(ControlTemplate template)
        {
            if (template != null)
            {
                foreach (var v in _viewsList.Concat(_iToVDic.Select(kv => kv.Value)))
                {
                    var tv = v as TemplatedView;
                    if (tv != null) tv.ControlTemplate = template;
                }
            }
        }

        public double ViewWidth
        {
            get { return _viewWidth; }
            set
            {
                // Existing views keep the old WidthRequest, so the setter clears them with
                // SetItems(null) and rebuilds from the same list, letting Show create views at the
                // new width.
                if (_viewWidth == value) return;

                _viewWidth = value;
                if (_items != null)
                {
                    var t = _items;
                    SetItems(null);
                    SetItems(t);
                }
            }
        }

        private IList _items;

        public void SetItems(IList items)
        {
            _items = items;

            // _curInd survives a new list only while it is still a valid index; otherwise the
            // carousel restarts at item 0.
            if (_items == null || !(_curInd < _items.Count)) _curInd = 0;

            if (_items != null && _items.Count > 0)
            {
                // When all but one view fit, the spare width is spread as a margin per view.
                // Example: Width 400, view 100 and 3 items give (400 - 200) / 3 = 66.67, so
                // ViewAreaWidth is 166.67 and _totalWidth is 500; if the views do not fit, the
                // margin is 0 and views touch.
                if (_viewWidth > Width || _viewWidth * (_items.Count - 1) > Width)
                {
                    _viewMargin = 0;
                }
                else
                {
                    _viewMargin = Math.Max(0, (Width - _viewWidth * (_items.Count - 1)) / _items.Count);
                }

                _totalWidth = ViewAreaWidth * _items.Count;
                // Centres _curInd. The value may be negative and is wrapped by Show: with the
                // numbers above, 0.5 * 166.67 - 200 = -116.67, which wraps to 383.33.
                _leftPos = LeftPosForIndCenter(_curInd);

                // Assigned views keep their index but get the item now at that index; indices past
                // the new count are left for Show to pool.
                _iToVDic.ForEach(kv =>
                {
                    if(kv.Key < _items.Count)
                    {
                        kv.Value.BindingContext = _items[kv.Key];
                    }
                });

                Show();
            }
            else
            {
                // An empty or null list drops every view and the pool, so the next list starts
                // fresh.
                rootGrid.Children.Clear();
                _viewsList.Clear();
                _iToVDic.Clear();
            }
        }

        /// <summary>
        /// _viewsList holds idle views parked off screen; _iToVDic maps an item index to the view
        /// showing it, so each index has at most one view.
        /// </summary>
        List<View> _viewsList = new List<View>();
        Dictionary<int, View> _iToVDic = new Dictionary<int, View>();

        double _totalWidth = 0;

        /// <summary>
        /// Strip position of the screen's left edge, wrapped into [0, _totalWidth) by AdjustPos.
        /// </summary>
        double _leftPos = 0;

        double _viewWidth = 100;
        double _viewMargin = 0;

        double ViewAreaWidth => _viewWidth + _viewMargin;

        /// <summary>
        /// Each AnimLoop replaces this with a stopper for its own loop; HandleTouch calls it when a
        /// finger goes down.
        /// </summary>
        Action _stopAnim = () => { };
        /// <summary>
        /// AnimLoop waits 1000 / 300 = 3 ms (integer division) twice per frame; movement is scaled
        /// by the measured elapsed time, not by this rate.
        /// </summary>
        const int _frame = 300;

        /// <summary>
        /// Inertia is a 300 ms constant-speed glide, then a 600 ms ease-out whose speed at its
        /// midpoint is the smaller of 50 px/s and 30 percent of the start speed (see M).
        /// </summary>
        const int _glideDur = 300;
        const int _easeOutDur = 600;
        const double _easeOutBaseX = 300;
        const double _easeOutBaseVelo = 50;
        const double _easeOutMinVeloRatio = 0.3;

        /// <summary>
        /// A snap always takes 400 ms, whatever the distance.
        /// </summary>
        const int _cancelDur = 400;

        int _curInd = 0;

        /// <summary>
        /// Touch samples of (ms since previous sample, x change in px), used at gesture end to
        /// measure finger speed.
        /// </summary>
        List<Tuple<double, double>> _xList = new List<Tuple<double, double>>();

        public InertiaCarouselLayout()
		{
			InitializeComponent ();
            // Margin and centre position depend on Width, so a size change recomputes the layout
            // from the current list.
            SizeChanged += (sender, e) => {
                if(_items != null)
                {
                    SetItems(_items);
                    Show();
                }
            };
		}

        private void Show()
        {
            if (_items.Count > 0)
            {
                // Wraps _leftPos first, so slot numbers below start at a non-negative index.
                AdjustLeftPos(0);

                var leftInd = (int)Math.Floor(_leftPos / ViewAreaWidth);
                // Slots start at the one under the left edge; one slot more than fills Width
                // covers partial views at both edges.
                var n = (int)Math.Ceiling(Width / ViewAreaWidth) + 1;

                var inds =
                    Enumerable.Range(leftInd, n)
                        .Select(i =>
                        {
                            // A slot's view box is its area shifted by half the margin and counts
                            // as visible if it overlaps [_leftPos, _leftPos + Width]. Example:
                            // area 166.67, margin 66.67, _leftPos 383.33 and Width 400 give slots
                            // 2 to 5; slot 3 starts at 533.33, is visible and shows item
                            // ReguInd(3, 3) = 0, while slot 5 starts at 866.67 and is hidden.
                            var leftPos = i * ViewAreaWidth + _viewMargin / 2;
                            var r_leftPos = leftPos;
                            var f = r_leftPos <= _leftPos + Width && _leftPos < r_leftPos + _viewWidth;
                            return Tuple.Create(ReguInd(i, _items.Count), i, f);
                        })
                        .ToArray();

                // Views whose index has no visible slot go back to the pool and are parked at
                // TranslationX = Width, just past the right edge, rather than being removed from
                // the grid.
                _iToVDic.ToArray()
                    .Where(kv => !inds.Any(tpl => tpl.Item1 == kv.Key && tpl.Item3))
                    .ForEach(kv =>
                    {
                        _viewsList.Add(kv.Value);
                        _iToVDic.Remove(kv.Key);
                        kv.Value.TranslationX = Width;
                    });

                inds.ForEachI((fi, tpl) =>
                {
                    if (tpl.Item3)
                    {
                        var ind = tpl.Item1;

                        View v;

                        // Reuse order: the view already showing this index, then the most recently
                        // pooled view rebound to the item, and only then a new ContentView added
                        // to rootGrid.
                        if (!_iToVDic.TryGetValue(ind, out v))
                        {
                            if (_viewsList.Count > 0)
                            {
                                v = _viewsList[_viewsList.Count - 1];
                                _viewsList.RemoveAt(_viewsList.Count - 1);

                                v.BindingContext = _items[ind];
                            }
                            else
                            {
                                var cp = new ContentView { ControlTemplate = ItemTemplate, WidthRequest = _viewWidth, HeightRequest = Height, HorizontalOptions = LayoutOptions.Start };
                                v = cp;
                                v.BindingContext = _items[ind];
                                rootGrid.Children.Add(cp);
                            }

                            _iToVDic[ind] = v;
                        }

                        // Pooled views stay in rootGrid, so this only adds a view that is not yet
                        // there.
                        if (!rootGrid.Children.Contains(v)) rootGrid.Children.Add(v);

                        // Screen x is the slot's strip position minus _leftPos: in the example
                        // slot 3 lands at 150, so the 100-wide item 0 is centred on the 400-wide
                        // screen.
                        v.TranslationX = tpl.Item2 * ViewAreaWidth + _viewMargin / 2 - _leftPos;
                    }
                });
            }
        }

        /// <summary>
        /// Each frame measures real elapsed ms since lastDt and asks veloF for a (duration, px/s)
        /// pair. It scrolls duration * speed / 1000 px, so a callback can shorten the last frame to
        /// land exactly. The caller gets control back at the first await.
        /// </summary>
        private async void AnimLoop(Func<double, double, Tuple<double, double>> veloF, Func<double, bool> isEndF, Action onEndF, DateTime lastDt)
        {
            int frame = _frame; int frameUnit = 1000 / frame;

            var dSum = 0d;
            var doAnim = true;

            // Only the newest loop can be stopped through _stopAnim, because each start replaces
            // it.
            _stopAnim = () => { doAnim = false; };

            var dList = new List<double>();

            while (doAnim)
            {
                await Task.Delay(frameUnit);

                var now = DateTime.Now;
                var d = (now - lastDt).TotalMilliseconds;
                dList.Add(d);

                lastDt = now;
                dSum += d;

                var tpl = veloF(d, dSum);
                // Example: a 7 ms frame at 1000 px/s moves _leftPos by 7 px.
                var diff = tpl.Item1 * tpl.Item2 / 1000;

                AdjustLeftPos(diff);
                Show();

                if (isEndF(dSum))
                {
                    onEndF();
                    break;
                }

                await Task.Delay(frameUnit);
            }
        }

        /// <summary>
        /// Samples the ease-out curve V in 100 steps of 6 ms to get the ease-out distance eSum and
        /// a table from fraction of that distance to curve position. It then picks the next item
        /// boundary past the glide and ease-out in the direction of travel, and lengthens the glide
        /// by fDur to reach it.
        /// </summary>
        private void StartAnim(double velo)
        {
            const int reso = 100;

            int dur = _easeOutDur / reso;

            var a = velo;
            var m = M(a);

            var xList = new List<Tuple<double, double, double, double>>();

            var diffSum = 0d;

            Enumerable.Range(0, _easeOutDur / dur)
                .ForEach(i =>
                {
                    // xt and yt run from 1 down to 0, so the speed starts at a and decays to 0;
                    // each step uses the speed at its midpoint.
                    var xt = (double)(reso - i) / reso;
                    var yt = (double)(reso - i - 1) / reso;

                    var diff = dur * V(m, a, (yt + xt) / 2) / 1000;

                    xList.Add(Tuple.Create(Math.Abs(diffSum), Math.Abs(diffSum + diff), xt, yt));

                    diffSum += diff;
                });

            // Normalised by the total distance, so EaseOut can look up the curve position from the
            // fraction of distance covered.
            var xList2 = xList.Select(t => Tuple.Create(t.Item1 / Math.Abs(diffSum), t.Item2 / Math.Abs(diffSum), t.Item3, t.Item4)).ToList();

            var eSum = diffSum;

            var gSum = _glideDur * velo / 1000;

            var diffSum2 = eSum + gSum; // animating diffSum

            // Example: area 100, Width 400, _leftPos 0 and velo 1000 give gSum 300 and eSum about
            // 113. That gives pred 0 + 413 + 200 - 50 = 563, rounded up to destLeftPos 600, with
            // pDis 37 and fDur 37 ms. Ending at 600 - 200 + 50 = 450 centres index 6, wrapped by
            // the item count.
            var predDestLeftPos = _leftPos + diffSum2 + Width / 2 - ViewAreaWidth / 2;
            var destLeftPos = (velo >= 0 ? Math.Ceiling(predDestLeftPos / ViewAreaWidth) : Math.Floor(predDestLeftPos / ViewAreaWidth)) * ViewAreaWidth;

            var destInd = ReguInd((int)(destLeftPos / ViewAreaWidth), _items.Count);

            var pDis = destLeftPos - predDestLeftPos;

            // pDis has the sign of velo, so fDur is the non-negative extra glide time at full
            // speed.
            var fDur = pDis / (velo / 1000);

            var totalDur = _glideDur + fDur;
            var diffSum3 = 0d;

            AnimLoop(
                (d, dSum) =>
                {
                    diffSum3 += (d * velo / 1000);
                    return Tuple.Create(d, velo);
                },
                durSum => durSum >= totalDur,
                () =>
                {
                    // The last glide frame can run past totalDur; that overrun is taken off the
                    // ease-out distance so the whole scroll still ends at destLeftPos.
                    var diff = eSum - (diffSum3 - (gSum + pDis));
                    EaseOut(velo, DateTime.Now, diff, xList2, destInd);
                },
                DateTime.Now
            );
        }

        /// <summary>
        /// Covers exactly diff px along the decay curve: the covered fraction of diff is found in
        /// xList and interpolated to a curve position xt, and the speed there drives the next
        /// frame.
        /// </summary>
        private void EaseOut(double velo, DateTime lastDt, double diff, List<Tuple<double, double, double, double>> xList, int destInd)
        {
            var a = velo;
            var m = M(a);

            double diffSum = 0;

            int minV = 1;

            Log.debug("## ease out");

            AnimLoop(
                (d, durSum) =>
                {
                    var diffSum2R = Math.Abs(diffSum) / Math.Abs(diff);
                    var t = xList.Find(v => v.Item1 <= diffSum2R && diffSum2R <= v.Item2);
                    var xt = ((diffSum2R - t.Item1) / (t.Item2 - t.Item1)) * (t.Item4 - t.Item3) + t.Item3;
                    var veloAll = V(m, a, xt);

                    // Speed stays at least 1 px/s in the travel direction, so the tail near x = 0
                    // still finishes.
                    var veloAll2 = velo >= 0 ? Math.Max(minV, veloAll) : Math.Min(-minV, veloAll);

                    // r is the time left at this speed; the frame is cut to it so the last step
                    // lands on diff.
                    var r = (diff - diffSum) / (veloAll2 / 1000);
                    var d_ = r > d ? d : r;

                    diffSum += d_ * veloAll2 / 1000;

                    return Tuple.Create(d_, veloAll2);
                },
                _diffSum => Math.Abs(diff) - Math.Abs(diffSum) <= 0,
                () =>
                {
                    Log.debug("## end");
                    // Set only on completion; a stopped animation leaves _curInd unchanged.
                    _curInd = destInd;
                },
                lastDt
            );
        }

        private double LeftPosForIndCenter(int ind)
        {
            return (ind + 0.5) * ViewAreaWidth - Width / 2;
        }

        private double ViewLeftPos(int ind)
        {
            return ind * ViewAreaWidth + _viewMargin / 2;
        }

        /// <summary>
        /// With log base 300 / 600 = 0.5, V at x = 0.5 equals maxVelo. Example: a = 1000 gives
        /// maxVelo 50 and m = log0.5(0.05) ≈ 4.32; a = 100 gives maxVelo 30 and m ≈ 1.74.
        /// </summary>
        private double M(double a)
        {
            var maxVelo = Math.Min(_easeOutBaseVelo, Math.Abs(a) * _easeOutMinVeloRatio);

            return Math.Log(maxVelo / Math.Abs(a), _easeOutBaseX / _easeOutDur);
        }

        /// <summary>
        /// Speed at curve position x in [0, 1]: a at x = 1 and 0 at x = 0.
        /// </summary>
        private double V(double m, double a, double x)
        {
            return a * Math.Pow(x, m);
        }

        private void AdjustLeftPos(double scrollUnit)
        {
            // A NaN step is ignored, so one bad frame leaves _leftPos unchanged.
            if (!double.IsNaN(scrollUnit))
            {
                _leftPos = AdjustPos(_leftPos + scrollUnit);
            }
        }

        /// <summary>
        /// Wraps into the strip: 1250 with total 500 becomes 1250 - 1000 = 250, and -116.67 becomes
        /// -116.67 + 500 * (1 + 0) = 383.33.
        /// </summary>
        private double AdjustPos(double pos)
        {
            return pos >= 0 ? pos < _totalWidth ? pos : pos - _totalWidth * Math.Floor(pos / _totalWidth) : pos + _totalWidth * (1 + Math.Ceiling(pos / _totalWidth));
        }

        /// <summary>
        /// x is relative to the control; it becomes a strip position and is matched against the
        /// active views' first-lap boxes, so taps on margins report nothing.
        /// </summary>
        public void Tap(double x)
        {
            var pos = AdjustPos(_leftPos + x);

            // With no match, FirstOrDefault gives a pair with a null Value, which is checked next.
            var v = _iToVDic.FirstOrDefault(kv2 => { var l = ViewLeftPos(kv2.Key); return l <= pos && pos <= l + _viewWidth; });

            if(v.Value != null)
            {
                ItemTapped?.Invoke(v.Key);
            }
        }

        /// <summary>
        /// ldx is the finger's leftward movement, so the content follows the finger.
        /// </summary>
        private void Pan(double ldx)
        {
            AdjustLeftPos(ldx);

            Show();
        }

        private int ReguInd(int v, int n)
        {
            // C# % keeps the sign of v, so negatives are shifted: ReguInd(-1, 3) is -1 + 3 = 2.
            var m = v % n;

            return m >= 0 ? m : m + n;
        }

        /// <summary>
        /// Called once per gesture, after the finger moves more than BeginSwipeThreshold px
        /// horizontally; the default does nothing.
        /// </summary>
        public Action RequestDisallowInterceptTouchEventF = () => { };

        /// <summary>
        /// Moves at constant speed over _cancelDur ms. Example: area 100, Width 400, _leftPos 430
        /// give centre 630 in view 6, target 450, diff 20 and speed 50 px/s.
        /// </summary>
        private void Cancel()
        {
            var t = _leftPos + Width / 2; // 画面中央の座標

            var i = (Math.Floor(t / ViewAreaWidth)); // 画面中央にあるビューの番号

            var l = i * ViewAreaWidth; // ビューの左端の座標

            var r = l + ViewAreaWidth / 2 - Width / 2; // ビューが中央に来るように左となったときの座標

            var diff = r - _leftPos; // 加える差

            // No animation when already aligned, so _curInd is then left unchanged.
            if (diff < 0 || diff > 0)
            {
                var diffSum = 0d;
                var v = (diff / _cancelDur * 1000);

                AnimLoop(
                    (d, _) =>
                    {
                        var r2 = (diff - diffSum) / (v / 1000);
                        // Same last-frame clamp as EaseOut, so the snap ends exactly on r.
                        var d_ = r2 > d ? d : r2;
                        diffSum += (d_ * v / 1000);

                        return Tuple.Create(d_, v);
                    },
                    _diffSum => Math.Abs(diff) - Math.Abs(diffSum) <= 0,
                    () => { _curInd = ReguInd((int)(l / ViewAreaWidth), _items.Count); },
                    DateTime.Now
                );
            }
        }

        private double _startX;
        private double _startY;
        private double _lastX;
        private DateTime _lastDt;

        private bool _swiping = false;
        private bool _tapping = false;

        private bool _requestedDisallow = false;

        private void BeginInertia(double velo)
        {
            const int maxVelo = 1500;
            // Finger speed is clamped to ±1500 px/s before inertia is planned.
            StartAnim(Math.Max(-maxVelo, Math.Min(maxVelo, velo)));
        }

        /// <summary>
        /// Distances in px; BeginInertiaThreshold is in px/s.
        /// </summary>
        double BeginSwipeThreshold { get => 20; }
        double TapThreshold { get => 8; }
        double BeginInertiaThreshold { get => 30; }

        public bool IsHandlingTouch { get => _swiping || _tapping; }
        public event Action<int> ItemTapped;

        public void HandleTouch(TouchType tType, Point pt)
        {
            // Touches are ignored while there is nothing to scroll.
            if (_items == null || _items.Count == 0) return;

            switch (tType)
            {
                case TouchType.Begin:

                    _startX = pt.X;
                    _startY = pt.Y;
                    _lastX = _startX;

                    _swiping = true;
                    _tapping = true;

                    _lastDt = DateTime.Now;

                    _requestedDisallow = false;

                    _xList.Clear();
                    // A finger down stops any running animation where it is.
                    _stopAnim();

                    break;
                case TouchType.Move:

                    var sx = pt.X;
                    var sy = pt.Y;

                    var sdx = sx - _startX;
                    var sdxr = sdx / Bounds.Width;

                    if (_tapping)
                    {
                        // The tap is lost once the finger moves more than 8 px on either axis and
                        // is not regained in this gesture.
                        if (Math.Abs(sx - _startX) > TapThreshold || Math.Abs(sy - _startY) > TapThreshold)
                        {
                            _tapping = false;
                        }
                    }

                    if (_swiping)
                    {
                        if (!_requestedDisallow)
                        {
                            if (Math.Abs(sx - _startX) > BeginSwipeThreshold)
                            {
                                RequestDisallowInterceptTouchEventF();
                                _requestedDisallow = true;
                            }
                        }

                        Pan(_lastX - sx);

                        var now = DateTime.Now;

                        _xList.Add(Tuple.Create((now - _lastDt).TotalMilliseconds, sx - _lastX));

                        _lastX = sx;
                        _lastDt = now;
                    }

                    break;
                case TouchType.End:
                case TouchType.Cancel:

                    // 最後のデータ入力
                    var ex = pt.X;
                    var now2 = DateTime.Now;

                    _xList.Add(Tuple.Create((now2 - _lastDt).TotalMilliseconds, ex - _lastX));

                    // After reporting the tap, the carousel recentres, since the touch may have
                    // stopped an animation between items.
                    if (_tapping && tType == TouchType.End &&
                        Math.Abs(pt.X - _startX) < TapThreshold && Math.Abs(pt.Y - _startY) < TapThreshold)

                    {
                        Tap(ex);
                        Cancel();
                    }
                    else if (_swiping)
                    {
                        var ifCancel = false;

                        // Newest samples first, so speed uses only the last six moves. Example:
                        // six samples totalling +60 px in 50 ms give 1200 px/s, and
                        // BeginInertia(-1200) keeps _leftPos falling as the finger moved right.
                        _xList.Reverse();
                        var n = 6;
                        var maxDur = _xList.Take(n).Sum(t => t.Item1);
                        var maxDiff = _xList.Take(n).Sum(t => t.Item2);

                        if(_xList.Count == 0)
                        {
                            var _maxDur = (DateTime.Now - _lastDt).TotalMilliseconds;
                            maxDur = _maxDur;
                            maxDiff = _lastX - ex;
                        }

                        if (Math.Abs(maxDiff) > 20 && maxDur > 0) // 動いていれば慣性スクロールへ
                        {
                            var velo = (maxDiff / maxDur) * 1000;

                            if (Math.Abs(velo) > BeginInertiaThreshold)
                            {
                                BeginInertia(-velo);
                                ifCancel = true;
                            }
                        }

                        // 慣性スクロールに移行しないなら
                        if (!ifCancel) Cancel();
                    }
                    else Cancel();

                    break;
            }
        }
    }
}
