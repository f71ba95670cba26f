/*
 * Android renderer that turns raw touches into horizontal panning of a CarouselLayout. Down
 * records the start point and decides whether this gesture may swipe at all. Move either pans, or
 * starts a swipe once horizontal travel passes BeginSwipeThreshold before vertical travel passes
 * SuppressSwipeYThreshold. Up or Cancel ends the pan with the final width fraction and a speed
 * taken from the last few move samples. Interception returns Element.Swiping, so children receive
 * the touches until a swipe begins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AppCommon.Droid.Renderer;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CarouselLayout), typeof(CarouselLayoutRenderer))]

namespace AppCommon.Droid.Renderer
{
    public class CarouselLayoutRenderer : VisualElementRenderer<CarouselLayout>
    {
        /// <summary>
        /// Gesture start in native pixels; moved to the current point when a swipe begins, so pan
        /// offsets count from there.
        /// </summary>
        double _startX = 0;
        double _startY = 0;

        /// <summary>
        /// Previous move position and time, used to build the velocity samples in _xList.
        /// </summary>
        double _lastX = 0.0;
        DateTime _lastDt;

        /// <summary>
        /// True once this gesture may no longer become a swipe; cleared on Up or Cancel.
        /// </summary>
        bool _noSwipe;

        CarouselLayout CarouselLayout => Element;

        public CarouselLayoutRenderer(Context context) : base(context)
        {
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            HandleMotionEvent(ev);
            return Element.Swiping; // イベントをCarouselLayoutにまわす
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            HandleMotionEvent(ev);
            return true; // 子サブビューに任せる
        }

        /// <summary>
        /// Per-move samples of (elapsed milliseconds, x change in pixels) recorded while swiping;
        /// cleared when a swipe starts.
        /// </summary>
        List<Tuple<double, double>> _xList = new List<Tuple<double, double>>();

        void HandleMotionEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                    case MotionEventActions.Down:
                        {
                            if (Element.PanEnable)
                            {
                                _startX = ev.GetX();
                                _startY = ev.GetY();

                                _noSwipe = false;

                                var stopPanCarouselLayout = Element.CurrentView as IStopPanCarouselLayout;
                                if(stopPanCarouselLayout != null)
                                {
                                    // StopPan gets element units, not pixels: x 540 px in a 1080
                                    // px view whose Element.Width is 360 becomes 180. A zero
                                    // native size skips the check and avoids dividing by zero.
                                    if(Width != 0 && Height != 0 && stopPanCarouselLayout.StopPan( 
                                        _startX * Element.Width / Width , 
                                        _startY * Element.Height / Height ))
                                    {
                                        _noSwipe = true; 
                                    }
                                }

                                Element.Swiping = false;
                            }
                            else
                            {
                                _noSwipe = true;
                            }
                        }
                        break;
                    case MotionEventActions.Move:
                        {
                            var x = ev.GetX();
                            var dX = x - _startX;
                            var dY = ev.GetY() - _startY;
                            if(Element.Swiping)
                            {
                                // Offset as a fraction of the width: dX 270 on a width of 1080
                                // gives Pan(0.25).
                                var f = dX / Width;
                                Element.Pan(f);

                                var nowDt = DateTime.Now;
                                _xList.Add(Tuple.Create((nowDt - _lastDt).TotalMilliseconds, x - _lastX));
                                _lastX = x;
                                _lastDt = nowDt;
                            }
                            else if(!_noSwipe)
                            {
                                if (Java.Lang.Math.Abs(dY) > Element.SuppressSwipeYThreshold)
                                {
                                    _noSwipe = true;
                                }
                                else if(Java.Lang.Math.Abs(dX ) > Element.BeginSwipeThreshold)
                                {
                                    Element.Swiping = true;
                                 
                                    // The start sits one pixel behind the current point in the
                                    // drag direction, so the first pan offset is a small nonzero
                                    // value with the drag's sign.
                                    _startX = ev.GetX() + ((dX >= 0) ? -1 : 1);

                                    _lastX = _startX;
                                    _lastDt = DateTime.Now;
                                    _xList.Clear();
                                }
                            }
                        }
                        break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                        {
                            if (Element.Swiping)
                            {
                            
                                var endX = ev.GetX();
                                var dX = endX - _startX;
                                var f = dX / Width;

                                // Newest samples come first, so Take keeps the last three moves.
                                _xList.Reverse();
                                var dicardCnt = 3;

                                // A swipe with no later move samples gets one 1 ms sample holding
                                // the whole dX, which keeps totalMs above zero.
                                if(_xList.Count == 0) { _xList.Add(Tuple.Create(1.0, dX)); } // dicardCnt が0でない場合に備える


                                var totalMs = _xList.Take(dicardCnt).Sum(t => t.Item1);
                                // Speed in percent of the width per millisecond: three 16 ms
                                // samples of 30 px each on a width of 1080 give 90/48/1080*100 ≈
                                // 0.17.
                                var xx = _xList.Take(dicardCnt).Sum(t => t.Item2) / totalMs / Width * 100;

                                Element.Swiping = false;

                                Element.EndPan(f, xx);
                            }

                            _noSwipe = false;
                        }
                        break;
            }
        }

        public override void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            base.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

    }
}
