/*
 * Displays an IList as a horizontally swipeable, wrap-around row of panes, with the item at the
 * center index in the middle and its neighbours partly visible at the sides. Each item gets one
 * cached ContentView, templated from ItemTemplate or a "panetempl" resource. Panes are placed by
 * relative offset through GetRelativeIdxs, GetPaneRect and AdjustViewIndex. Touch events from a
 * TouchEffect drive everything: a press records the start, horizontal moves shift the visible
 * panes by the finger offset, and a release selects an item, jumps to a tapped pane, or animates a
 * snap to a whole pane. When the snap ends, the center index is updated, events fire, and ResetPos
 * requests a layout pass that puts each pane back at rest and hides the others.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Effects;
using ElnoRex;

namespace ElnoRex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract class PanLayout : AbsoluteLayout, IDisposable
    {
        /// <summary>
        /// Name passed to UIUtil.AnimateEx for the snap animation started by EndPan.
        /// </summary>
        private static readonly string _adjustPan = "showcaseAdjustPan";
        /// <summary>
        /// True from the start of EndPan until FinishedEndPanAnim. While it is set, small releases
        /// are not treated as taps and TapR_Tapped does nothing.
        /// </summary>
        private bool _fSwiping = false;

        /// <summary>
        /// Views laid out around the center. ProcByRatio shifts every one of them while a drag or
        /// snap is in progress.
        /// </summary>
        private List<View> _centerViews = new List<View>();
        private Func<int, View> _indToViewF;
        private IList Items = null;
        /// <summary>
        /// Item count taken in SetItem. Zero disables EndPan, and values below two disable Pan.
        /// </summary>
        private int _viewNum;
        /// <summary>
        /// One view per item, keyed by the item itself, so items that compare equal share a single
        /// view. SetItem replaces the whole dictionary.
        /// </summary>
        private Dictionary<object, View> decView = new Dictionary<object, View>();
        private View _centerView;
        private int _centerInd;

        public double BeginSwipeThreshold { get; set; }
        public event Action<int> Appearing;
        public event Action<int> Appeared;
        public event Action<int> Disappearing;
        public event Action<int> CenterChanged;
        public uint PanAnimationDuration { get; set; }

        public int CenterIndex => _centerInd;

        public View CurrentView { get {
                return _centerView;
            } }

        public bool PanEnable => _viewNum > 0;
        public virtual bool IsEnablePane
        {
            get
            {
                return Items != null && Items.Count > 0;
            }
        }
        /// <summary>
        /// When set, FinishedEndPanAnim hides _leave's view, raises Disappearing with its index and
        /// clears both.
        /// </summary>
        private Tuple<int, View, int> _leave, _next;
        /// <summary>
        /// Set by ResetPos. LayoutChildren does its work only while this is true and clears it
        /// afterwards.
        /// </summary>
        private bool resetPos = false;
        public TouchEffect TouchEffect { get; set; }

        /// <summary>
        /// Center index captured at touch press. EndPan computes the new center relative to this
        /// value, not to the current center.
        /// </summary>
        private int _startIdx = 0;

        public PanLayout()
        {
            PanAnimationDuration = 350;
            _indToViewF = new Func<int, View>((idx) => { return IndexToView(idx); });
            // Touch input for panning and selection arrives through this effect's TouchAction
            // handler.
            var te = new TouchEffect() { Capture = true };
            TouchEffect = te;
            te.TouchAction += Effect_TouchAction;
            Effects.Add(te);
        }

        /// <summary>
        /// The default of 3 gives one pane on each side of the center. Changing the count rebuilds
        /// all views from the current items, because both the relative offsets and the pane width
        /// depend on it.
        /// </summary>
        public static readonly BindableProperty PaneCountProperty = BindableProperty.Create("PaneCount", typeof(int), typeof(PanLayout), 3, BindingMode.OneWay, propertyChanged: (bindableObject, oldValue, newValue) =>
        {
            if ((bindableObject as PanLayout).Items != null)
            {
                (bindableObject as PanLayout).SetItem((bindableObject as PanLayout).Items);
            }

        });

        public int PaneCount
        {
            get
            {
                return (int)GetValue(PaneCountProperty);
            }
            set
            {
                SetValue(PaneCountProperty, value);
            }
        }

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(ControlTemplate), typeof(PanLayout), default(ControlTemplate), BindingMode.OneWay, propertyChanged: (bindableObject, oldValue, newValue) =>
        {
            (bindableObject as PanLayout).ItemTemplateChanged(newValue as ControlTemplate);
        });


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
        /// Applies a non-null template to every existing child as a TemplatedView. Views created
        /// later get their template in GetView.
        /// </summary>
        public void ItemTemplateChanged(ControlTemplate template)
        {
            if (template == null)
            {
                return;
            }
            foreach (View v in Children)
            {
                var view = v as TemplatedView;
                view.ControlTemplate = template;
            }
        }


        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create("ItemSource", typeof(IList), typeof(PanLayout), default(IList), BindingMode.OneWay, propertyChanged: (bindableObject, oldValue, newValue) =>
        {
            (bindableObject as PanLayout).ItemSourceChanged(newValue as IList);
        });
        public IList ItemSource
        {
            get
            {
                return (IList)GetValue(ItemSourceProperty);
            }
            set
            {
                SetValue(ItemSourceProperty, value);
            }
        }

        /// <summary>
        /// SetItem runs on the main thread, so the new items appear only once the queued call has
        /// run.
        /// </summary>
        public void ItemSourceChanged(IList items)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                SetItem(items);
            });
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;


        bool isBeingDragged = false;

        /// <summary>
        /// Only the first pointer to press is tracked. Its id gates Pan and EndPan, so other
        /// fingers are ignored until release.
        /// </summary>
        private void Effect_TouchAction(object sender, TouchActionEventArgs args)
        {
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    if (isBeingDragged == false)
                    {
                        isBeingDragged = true;
                        touchId = args.Id;
                        pressPoint = args.Location;
                        _startIdx = _centerInd;
                        // Refreshes the panes around the current center without clearing
                        // TranslationX, so views keep their present offset.
                        SetCenterViews(_centerInd, false);
                    }
                    break;
                case TouchActionType.Moved:
                    if (!IsEnablePane)
                    {
                        return;
                    }
                    var offset = args.Location.X - pressPoint.X;
                    var offset2 = args.Location.Y - pressPoint.Y;
                    // Jitter filter: the average of the horizontal and vertical distances must
                    // reach 10, and the horizontal distance must be at least the vertical one. For
                    // example, dx 12 and dy 4 average 8, so there is no pan yet.
                    if ((Math.Abs(offset) + Math.Abs(offset2)) / 2 < 10) return;
                    if (Math.Abs(offset) < Math.Abs(offset2)) return;
                    if (isBeingDragged && touchId == args.Id)
                    {
                        Pan(offset);
                    }
                    break;
                case TouchActionType.Released:
                    var offset3 = args.Location.X - pressPoint.X;
                    var offset4 = args.Location.Y - pressPoint.Y;
                    int touchIdx = -1;
                    // Finds the pane under the release point and maps it to an item index,
                    // wrapping around the list. Only the first pane containing X is used.
                    foreach (var idx in GetRelativeIdxs(PaneCount))
                    {
                        var prect = GetPaneRect(idx);
                        if (prect.Left <= args.Location.X && args.Location.X < prect.Right)
                        {
                            touchIdx = AdjustViewIndex(idx + _centerInd);
                            if (touchIdx < 0) continue;
                            // A release at exactly the press point, over some child, counts as a
                            // selection and ends handling here without moving the center.
                            if (ItemSelected != null && offset3 == 0 && offset4 == 0 && InsideView(args.Location.X))
                            {
                                ItemSelected?.Invoke(IndexToView(touchIdx), new SelectedItemChangedEventArgs(Items[touchIdx]));
                                isBeingDragged = false;
                                return;
                            }
                            break;
                        }
                    }
                    // When IsEnablePane is false, a tap on another pane moves the center at once,
                    // with no animation.
                    if (!IsEnablePane)
                    {
                        if (touchIdx != -1 && touchIdx != _centerInd)
                        {
                            _centerInd = touchIdx;
                            FinishedEndPanAnim(true);
                        }
                        isBeingDragged = false;
                    }
                    else if (!_fSwiping && (Math.Abs(offset3) + Math.Abs(offset4)) / 2 < 10)
                    {
                        // A small movement counts as a tap: the distance from the midline to the
                        // tap point is passed to EndPan, which snaps one pane that way. For
                        // example, with width 300 a tap at 250 gives -100, which moves to the next
                        // item.
                        if (touchIdx != -1 && _centerInd != touchIdx)
                        {
                            var nn = Width / 2 - args.Location.X;
                            EndPan(nn, nn < 0 ? -1 : 1);
                        }
                        isBeingDragged = false;
                    }
                    else
                    {
                        // A real drag: the finger offset goes to EndPan, which decides whether to
                        // snap forward, backward or back to the start.
                        if (isBeingDragged && touchId == args.Id)
                        {
                            isBeingDragged = false;
                            EndPan(offset3, offset3 < 0 ? -1 : 1);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns count offsets around zero: 3 gives -1, 0, 1 and 4 gives -2, -1, 0, 1. The center
        /// pane is always at offset 0.
        /// </summary>
        protected virtual int[] GetRelativeIdxs(int count)
        {
            int[] idx = new int[count];
            for (int i = 0; i < count; i++)
                idx[i] = i - count / 2;
            return idx;
        }

        /// <summary>
        /// Moves the center to the tapped view's item and later raises CenterChanged on the main
        /// thread. It is ignored while a snap animation runs.
        /// </summary>
        private void TapR_Tapped(object sender, EventArgs e)
        {
            if (_fSwiping) return;

            var cv = sender as ContentView;
            if (cv != null)
            {
                var data = cv.BindingContext;
                var index = Items.IndexOf(data);

                if (index != _centerInd)
                {
                    _centerInd = index;

                    ResetPos();
                    Task.Run(() =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            CenterChanged?.Invoke(index);
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Lays out the panes needed for offset r, then shifts all of them by r pixels.
        /// </summary>
        private void ProcByRatio(double r)
        {
            if (_centerViews == null) return;
            SetCenterAndNextView(r);
            foreach (var v in _centerViews)
            {
                v.TranslationX = r;
            }
            if (_next != null && _next.Item2 != null)
            {
                _next.Item2.TranslationX = r;
            }
        }

        public void Pan(double ratio)
        {
            if (_viewNum > 1)
                ProcByRatio(ratio);
        }

        /// <summary>
        /// ratio is the current pixel offset and veloR its direction. The end is rounded to whole
        /// panes, so the center moves only past half a pane width. With pane width 150 and ratio
        /// -100, end is -175, and removing the -25 remainder gives -150: one pane forward. A ratio
        /// of -50 gives -125, which rounds to 0 and snaps back.
        /// </summary>
        public void EndPan(double ratio, double veloR)
        {
            if (_viewNum > 0)
            {
                _fSwiping = true;
                ProcByRatio(ratio);
                var start = ratio;
                var end = (Math.Abs(ratio) + GetPaneWidth() / 2) * veloR;
                end -= end % GetPaneWidth();
                UIUtil.AnimateEx(this, _adjustPan, r => ProcByRatio(r)
                              , start, end, PanAnimationDuration, Easing.Linear
                              , () =>
                              {
                                  // end is a whole multiple of the pane width, so this is the
                                  // start index minus the panes moved, wrapped into the list.
                                  int idx = AdjustViewIndex((int)(_startIdx - end / GetPaneWidth()));
                                  if (idx < 0) idx = 0;
                                  if (_centerInd != idx)
                                  {
                                      _centerInd = idx;
                                  }

                                  FinishedEndPanAnim(true);
                              });
            }
        }

        /// <summary>
        /// Raises Appeared and resets positions even when the center did not move.
        /// </summary>
        private void FinishedEndPanAnim(bool centerChanged)
        {
            if (_leave != null)
            {
                _leave.Item2.IsVisible = false;
                Disappearing?.Invoke(_leave.Item1);
                _leave = null;
            }
            _next = null;

            if (centerChanged) CenterChanged?.Invoke(_centerInd);
            _fSwiping = false;
            Appeared?.Invoke(_centerInd);
            ResetPos();
        }

        /// <summary>
        /// The base layout is not called, so children are positioned only here and by Adjust. After
        /// ResetPos, a pass places each cached view at its resting pane and hides every other
        /// child.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            if (resetPos)
            {
                var cs = new List<View>();
                var indexes = GetRelativeIdxs(PaneCount);
                for (int k = 0; k < indexes.Count(); k++)
                {
                    // Skips offsets larger than the number of other items. For example, with 2
                    // items and 5 panes, offsets -2 and 2 are dropped.
                    if (Math.Abs(indexes[k]) > Items.Count - 1) continue;
                    var idx = AdjustViewIndex(indexes[k] + _centerInd);
                    if (idx == -1) continue;
                    var key = Items[idx];

                    if (decView.ContainsKey(key))
                    {
                        var v = decView[key];
                        if (v != null)
                        {
                            Adjust(indexes[k], v, true);
                            v.IsVisible = true;
                            v.InputTransparent = true;
                            cs.Add(decView[key]);
                        }
                    }
                }
                foreach (var v in Children)
                {
                    if (!cs.Contains(v)) v.IsVisible = false;
                }
                resetPos = false;
            }
        }

        /// <summary>
        /// Returns the cached view for an item, or creates a ContentView bound to it, adds it as a
        /// child and gives it ItemTemplate, falling back to a "panetempl" resource from the
        /// application and then from this layout.
        /// </summary>
        private View GetView(object data)
        {
            if (decView.ContainsKey(data))
            {
                return decView[data];
            }
            else
            {
                var cv = new ContentView();
                decView[data] = cv;
                if (!Children.Contains(cv))
                {
                    Children.Add(cv);
                }
                cv.BindingContext = data;
                cv.ControlTemplate = ItemTemplate ?? Application.Current.Resources["panetempl"] as ControlTemplate ?? Resources["panetempl"] as ControlTemplate;
                return cv;
            }
        }

        /// <summary>
        /// Wraps the index around the list before the lookup. A negative result gives null.
        /// </summary>
        private View IndexToView(int index)
        {
            var idx = AdjustViewIndex(index);
            if (idx < 0 || idx > Items.Count)
            {
                return null;
            }
            return GetView(Items[idx]);
        }

        /// <summary>
        /// A list set as the binding context is used as the items, just like ItemSource.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var items = base.BindingContext as IList;
            if (items == null)
            {
                return;
            }
            SetItem(items);
        }

        /// <summary>
        /// Drops every cached view and restarts at index 0. An empty or null list leaves no panes
        /// and disables panning.
        /// </summary>
        private void SetItem(IList items)
        {
            int[] idxs = GetRelativeIdxs(PaneCount);
            foreach (var v in decView.Values)
            {
                Children.Remove(v);
            }
            decView = new Dictionary<object, View>();
            _centerInd = 0;
            _viewNum = 0;
            Items = items;
            if (Items != null && Items.Count > 0)
            {
                _viewNum = Items.Count;
                SetCenterViews(0, true);
                ResetPos();
            }
        }

        /// <summary>
        /// Jumps without animation and without raising CenterChanged. The comparison runs on the
        /// main thread, against the center at that moment.
        /// </summary>
        public void SetCenter(int ind)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (_centerInd != ind)
                {
                    _centerInd = ind;
                    SetCenterViews(ind, true);
                    ResetPos();
                }
            });
        }

        /// <summary>
        /// Defers repositioning to LayoutChildren by setting the flag and forcing a layout pass.
        /// </summary>
        private void ResetPos()
        {
            resetPos = true;
            this.ForceLayout();
        }


        /// <summary>
        /// Lays out the view for each offset around index, wrapped into the list, and makes these
        /// the views ProcByRatio shifts. fResetTrans clears any drag offset first.
        /// </summary>
        private void SetCenterViews(int index, bool fResetTrans)
        {
            if (Items == null || Items.Count == 0) return;
            List<View> cs = new List<View>();
            int[] idx = GetRelativeIdxs(PaneCount);
            foreach (var x in idx)
            {
                var view = IndexToView(index + x);
                if (view == null) continue;
                view.IsVisible = true;

                Adjust(x, view, fResetTrans);
                cs.Add(view);
            }
            _centerViews = cs;
        }

        /// <summary>
        /// Also brings in panes beyond the edge in the drag direction, one more per full pane width
        /// dragged. With pane width 150, 3 panes and ratio -200, num is 2, so offsets 2 and 3 are
        /// laid out and shifted along with the rest.
        /// </summary>
        private void SetCenterAndNextView(double ratio)
        {
            if (!PanEnable || Items.Count == 0) return;

            SetCenterViews(_centerInd, false);

            // Items.Count に比べて、多数の Pane が指定されていると、
            // Adjust後、画面に表示したくない Pane が表示されたりするので、避ける
            if (Items.Count < PaneCount) return;

            int num = (int)(Math.Abs(ratio) / GetPaneWidth()) + 1;
            int[] idxs = GetRelativeIdxs(PaneCount);

            for (int i = 1; i < num + 1; i++)
            {
                int sgn = ratio < 0 ? -1 : 1;
                int edge = sgn < 0 ? idxs.Last() : idxs.First();
                var key = edge + i * sgn * -1;
                var t = AdjustViewIndex(_centerInd + key);
                if (t < 0) continue;
                var nextView = GetView(Items[t]);
                if (!_centerViews.Contains(nextView))
                {
                    _centerViews.Add(nextView);
                    nextView.IsVisible = true;
                }
                Adjust(key, nextView, true);
                nextView.TranslationX = ratio;
            }
        }

        private void AddViewIfNeedBe(int index, View v)
        {
            if (!Children.Contains(v))
            {
                Children.Add(v);
                Appearing?.Invoke(index);
            }
            else v.IsVisible = true;
        }

        /// <summary>
        /// Wraps an index into the list: with 5 items, -1 gives 4 and 7 gives 2. Only one lap below
        /// zero is corrected, so -6 stays negative, and a negative result means no pane. A single
        /// item accepts only 0, and no items gives -1.
        /// </summary>
        protected virtual int AdjustViewIndex(int ind)
        {
            if (Items == null)
            {
                return -1;
            }
            var sz = Items.Count;
            if (sz == 0) return -1;
            if (sz == 1) return ind == 0 ? 0 : -1;

            if (ind < 0) return ind + sz;
            else if (ind >= sz) return ind % sz;
            return ind;
        }

        /// <summary>
        /// Places the view in the pane at relative offset index, clearing its drag translation
        /// first when asked.
        /// </summary>
        public virtual void Adjust(int index, View view, bool fTranslation = true)
        {
            if (fTranslation)
            {
                view.TranslationX = 0;
            }
            view.Layout(GetPaneRect(index));
        }

        /// <summary>
        /// Each pane is Width/(PaneCount-1) wide and shifted half a pane so that offset 0 is
        /// centered. With width 300 and 3 panes, offset 0 spans 75 to 225, and offsets -1 and 1
        /// stick halfway out on either side.
        /// </summary>
        public virtual Rectangle GetPaneRect(int index)
        {
            double width = Width / (PaneCount-1);
            var x = index * width + width / 2;
            return new Rectangle(x, 0, width, Height);
        }

        /// <summary>
        /// Integer pane width used for snapping. Truncation can make it slightly smaller than the
        /// width GetPaneRect uses.
        /// </summary>
        public virtual int GetPaneWidth()
        {
            return (int)Width / (PaneCount - 1);
        }

        /// <summary>
        /// True when x falls within the horizontal bounds of any child, visible or not.
        /// </summary>
        bool InsideView(double x)
        {
            return Children.Any(v => v.X <= x && x < v.X + v.Width);
        }

        Point pressPoint;
        long touchId;

        /// <summary>
        /// Clearing the effects detaches the touch handling, so the layout stops reacting to drags
        /// and taps.
        /// </summary>
        public void Dispose()
        {
            Effects.Clear();
        }
    }
}
