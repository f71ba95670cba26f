/*
 * Turns raw touch calls into a command: TouchBegin starts ModelCommonUtil.tapWithLongPress with
 * Duration and Intervals and keeps the function it returns, TouchMove clears a validity flag once
 * the pointer leaves the view's bounds widened by Margin, and TouchEnd calls that function with
 * the flag. The callback given to tapWithLongPress executes Command on the main thread only while
 * the flag is still set. Calls are expected in the order begin, moves, end.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using MELSALIN.Model;

namespace AppCommon.Controls {
    public class LongTapView :ContentView, IInterceptTapEvent {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create("Margin", typeof(double), typeof(LongTapView), 0d, BindingMode.TwoWay);
        public static readonly BindableProperty DurationProperty = BindableProperty.Create("Duration", typeof(int), typeof(LongTapView), 0, BindingMode.TwoWay);
        public static readonly BindableProperty IntervalsProperty = BindableProperty.Create("Intervals", typeof(Tuple<int, int>[]), typeof(LongTapView), default(Tuple<int, int>[]), BindingMode.TwoWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(LongTapView), default(ICommand), BindingMode.TwoWay);
        public static readonly BindableProperty InterceptTapEventProperty = BindableProperty.Create("InterceptTapEvent", typeof(Boolean), typeof(LongTapView), false, BindingMode.TwoWay);

        /// <summary>  
        /// Touch範囲拡大マージン
        /// </summary>  
        public double Margin {
            get { return (double)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }
        public int Duration {
            get { return (int)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
        public Tuple<int, int>[] Intervals {
            get { return (Tuple<int, int>[])GetValue(IntervalsProperty); }
            set { SetValue(IntervalsProperty, value); }
        }
        public ICommand Command {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public bool InterceptTapEvent {
            get { return (bool)GetValue(InterceptTapEventProperty); }
            set { SetValue(InterceptTapEventProperty, value); }
        }

        public LongTapView() {
            BackgroundColor = Color.FromRgba(0,0,0,1);
        }

        bool _validPress;
        FSharpFunc<bool,Unit> _disposeF;

        public void TouchBegin() {
            if ( IsEnabled == false ) return;
            _validPress = true;
            // A still-pending earlier press is ended with false before a new one replaces it.
            if ( _disposeF != null ) _disposeF.Invoke(false);
            _disposeF = ModelCommonUtil.tapWithLongPress(
                () => { 
                    // The flag is read when the callback runs, so a move out of bounds before then
                    // suppresses the command.
                    if( _validPress ) {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(
                            () => {
                                Command?.Execute(null);
                            }
                        );
                    }
                }, Duration, Intervals);
        }
        public void TouchMove(double x, double y) {
            if ( _validPress ) {
                double mar = Margin;
                // Example: Width 100 and Margin 10 keep x 105 valid but x 111 clears the flag;
                // once cleared it stays false until the next TouchBegin.
                _validPress = -mar < x && x < Width + mar && -mar < y && y < Height + mar;
            }
        }
        public void TouchEnd() {
            // Clearing the function afterwards makes a later TouchEnd without a TouchBegin do
            // nothing.
            if ( _disposeF != null ) _disposeF.Invoke(_validPress);
            _disposeF = null;
            _validPress = false;
        }
    }
}
