/*
 * Provides base views and converters for an order panel. A number box shares one tap-intercept
 * setting between its plus and minus buttons. A page swaps the view in tankaSwitchView per
 * settable view model and colours itself by trade side. Two converters map F# options to display
 * values, and a full-size overlay container holds one view. The page subscribes to three view
 * model streams when its binding context is set and disposes them on rebinding or close, while the
 * container adds its view in ShowContent and disposes it in OnClose.
 */
using AppCommon.Controls;
using AppCommon.Util;
using Xamarin.Forms;
using System;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using MELSALIN.Model;
using Model = MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class NumBoxViewBase : ContentView
    {
        /// <summary>
        /// The change callback pushes each new value to both buttons. The default false is never
        /// pushed, because the callback runs only when the value changes.
        /// </summary>
        public static readonly BindableProperty InterceptTapEventProperty =
            BindableProperty.Create("InterceptTapEvent", typeof(bool), typeof(NumBoxViewBase), false, BindingMode.TwoWay, null, (bindable, oldValue, newValue) => {
                var numBoxV = bindable as NumBoxViewBase;
                numBoxV.PlusBtn.InterceptTapEvent = (bool)newValue;
                numBoxV.MinusBtn.InterceptTapEvent = (bool)newValue;
            }, null, null, null);
        public bool InterceptTapEvent {
            get { return (bool)GetValue(InterceptTapEventProperty); }
            set { SetValue(InterceptTapEventProperty, value); }
        }

        /// <summary>
        /// Subclasses supply both buttons, and these must be non-null before InterceptTapEvent is
        /// first changed.
        /// </summary>
        protected abstract IInterceptTapEvent PlusBtn { get; }
        protected abstract IInterceptTapEvent MinusBtn { get; }
    }

	public abstract class OrderPanelPageViewBase : PageViewBase, IOnClose
    {
        #region Refer to Xamarin.Forms Element by name
        /// <summary>
        /// Caches one view per settable view model, so when a view model is emitted again the view
        /// built for it earlier is shown instead of a new one.
        /// </summary>
        Dictionary<Model.ISettableVM, View> _sjVMToVDic = new Dictionary<Model.ISettableVM, View>();
        SwitchView tankaSwitchView => this.FindByName<SwitchView>("tankaSwitchView");
        SymbolInfoViewBase sInfoView => this.FindByName<SymbolInfoViewBase>("sInfoView");
        OverwrapView oWrapV => this.FindByName<OverwrapView>("oWrapV");
        Grid rootElement => this.FindByName<Grid>("rootElement");
        #endregion

        /// <summary>
        /// This factory must be assigned before any view model is emitted, because the subscription
        /// calls it without a check.
        /// </summary>
        public static Func<Model.ISettableVM, View> SJVMToViewF { get; set; }

        IDisposable _sjDisp;
        IDisposable _titleDisp;
        IDisposable _sideCDisp;
        public OrderPanelPageViewBase() {
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var vmo = (Model.OrderPanelVM)this.BindingContext;
            if (vmo != null) {
                // Old subscriptions are disposed first, so rebinding to another view model does
                // not leave the previous streams updating this page.
                DisposeIfNeedBe();
                //// 画面更新Bind
                _sjDisp = vmo.SJVMOb.WeakSubscribe((sjvm) => {
                    if (!_sjVMToVDic.TryGetValue(sjvm, out var v)) {
                        v = SJVMToViewF(sjvm);
                        v.BindingContext = sjvm;
                        _sjVMToVDic[sjvm] = v;
                    }
                    tankaSwitchView.CurrentView = v;
                });
				_titleDisp = vmo.TitleSub.AsObservable().WeakSubscribe (s => _titleSub.Value = s);
				_sideCDisp = vmo.SideOptSub.AsObservable().WeakSubscribe ((sideOpt) => {
					// The bar colour changes only for Some. A None side leaves the last colour in
					// place.
					if (FSharpUtil.IsSome(sideOpt))
						_barColorSub.Value = () => sideOpt.Value == Model.BaseDef.Side.Buy ? "OrdBuyTitleColor".ToColor () : "OrdSellTitleColor".ToColor ();
				});
                // 右上ボタンを設定
				_navBtnSub.Value = new[] {
					new NavigateBarButton { Text = "設定", Command = vmo.SettingCmd, Icon = new FileImageSource { File = "setting.png" } },
					new NavigateBarButton { Command = vmo.RefreshCmd, Icon = new FileImageSource { File = "refresh.png" } },
				};
                // ローカル色設定
                Resources["SBOnBtnColor"] = vmo.SideOptSub.Value.Value == Model.BaseDef.Side.Buy ? "OrdBuyAccentColor".ToColor () : "OrdSellAccentColor".ToColor ();
                // Like the line above, each colour is chosen once at bind time from the current
                // side. The Uturn entries take the opposite side's colours, so a Buy panel gets
                // the sell accent and sell panel colours for them.
                Resources["SBPnlColor"] = vmo.SideOptSub.Value.Value == Model.BaseDef.Side.Buy ? "OPBuyPnl".ToColor() : "OPSellPnl".ToColor();
                Resources["UturnBtnColor"] = vmo.SideOptSub.Value.Value == Model.BaseDef.Side.Buy ? "OrdSellAccentColor".ToColor() : "OrdBuyAccentColor".ToColor();
                Resources["UturnPnlColor"] = vmo.SideOptSub.Value.Value == Model.BaseDef.Side.Buy ? "OPSellPnl".ToColor() : "OPBuyPnl".ToColor();
                Resources["DoneOnBtnColor"] = vmo.SideOptSub.Value.Value == Model.BaseDef.Side.Buy ? "OrdBuyTitleColor".ToColor() : "OrdSellTitleColor".ToColor();
            }
        }

        /// <summary>
        /// Subscriptions are disposed first so that no stream updates the views that are then
        /// purged. After that, the root's children are removed and the navigation buttons are
        /// emptied.
        /// </summary>
        public void OnClose() {
            DisposeIfNeedBe();
            sInfoView.Perge();
            sInfoView.BindingContext = null;
            oWrapV.Perge();
            oWrapV.BindingContext = null;
            rootElement.Children.Clear();
            _navBtnSub.Value = new NavigateBarButton[0];
        }

        void DisposeIfNeedBe() {
            _sjDisp?.Dispose();
            _sjDisp = null;
            _titleDisp?.Dispose();
            _titleDisp = null;
            _sideCDisp?.Dispose();
            _sideCDisp = null;
        }
    }

    public class NumOptToStrVConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Some 12.5 becomes "12.5" and None becomes an empty string. Any value that is not an
            // FSharpOption<decimal> makes the cast throw.
            var numOpt = (FSharpOption<decimal>)value;
            return numOpt.IsSome() ? numOpt.Value.ToString() : "";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var str = (string)value;
            // decimal.TryParse is called without the culture argument, and unparsable text such as
            // "abc" or an empty box gives None rather than an error.
            if(decimal.TryParse(str, out var num)) return num.AsSome();
            else return FSharpOption<decimal>.None;
        }
    }
    public class SideOptToColorVConverter : IValueConverter {
        public Color BuyColor { get; set; }
        public Color SellColor { get; set; }
        /// <summary>
        /// Both colours start from the accent resources and can be replaced on each converter
        /// instance.
        /// </summary>
        public SideOptToColorVConverter () {
			BuyColor = "OrdBuyAccentColor".ToColor();
			SellColor = "OrdSellAccentColor".ToColor();
		}
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var sideOpt = (FSharpOption<Model.BaseDef.Side>)value;
            // A None side shows AccentOffColor, whatever BuyColor and SellColor are set to.
            if (sideOpt.IsSome()) {
                return sideOpt.Value == Model.BaseDef.Side.Buy ? BuyColor : SellColor;
            } else return "AccentOffColor".ToColor ();
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }

    public partial class OverwrapContainerView : ContentView, IOnClose, IContainerView, IRotatable {
        View _view;
        public event System.Action ShowEvent;
        public event System.Action HideEvent;
        public View CurrentView { get => _view; }
        public bool AsHamburgerMenuContainer { get; set; }
        /// <summary>
        /// Rotation follows the contained view, and a view that is not IRotatable makes the
        /// container non-rotatable.
        /// </summary>
        public bool IsRotatable => _view is IRotatable r ? r.IsRotatable : false;
        public bool ShowNavBarWhenRotate { get => false; }

        public object NativeView { get; set; }

        public OverwrapContainerView (View view) {
            InitializeComponent ();
            this._view = view;
            // A tap on the container posts a close message to its binding context. It posts the
            // hamburger-menu close when AsHamburgerMenuContainer is set, and the overlay close
            // otherwise.
            var tGReg = new TapGestureRecognizer(_ => {
                if (this.AsHamburgerMenuContainer)
                    GlobalDef.postVMsg(this.BindingContext, Model.ViewMessage.VMCloseHamburgerMenu);
                else
				    GlobalDef.postVMsg (this.BindingContext, Model.ViewMessage.VMCloseOverwrapFromContent);
			});
			GestureRecognizers.Add (tGReg);
            _rLayout.SizeChanged += (sender, e) => {
                
            };
		}

        public void ShowContent() {
            // The view is placed at the origin with the parent's full width and height, and only
            // after that is its view model told it is active.
            _rLayout.Children.Add(_view, 
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(_ => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

			(_view.BindingContext as Model.Core.ViewModelBase)?.OnActivate(); // 表示されたことを通知
		}

        public void Hide() {
            // The event is invoked without a null check, so a handler must be attached before Hide
            // is called.
            HideEvent();
        }

        public void OnClose() {
            UIUtil.DeactivateIfNeedBe(_view);
            UIUtil.DisposeView(_view);
        }
    }
}
