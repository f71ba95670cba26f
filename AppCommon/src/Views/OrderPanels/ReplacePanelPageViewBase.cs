using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using AppCommon.Controls;
using AppCommon.Util;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Model = MELSALIN.Model;

namespace AppCommon.Views.OrderPanels
{
    /// <summary>
    /// The replace (correct-order) panel, the way OrderPanelPageViewBase is the order panel: it
    /// binds a ReplacePanelVM, shows the view of its current execution-condition view model in the
    /// XAML's sjSwitchView (made once per view model through SJVMToViewF), follows its title and
    /// side, and gives the bar its setting and refresh buttons. The side's colours are the
    /// subclass's (SetSideColor). ElnoRex's ReplacePanelPageView derives from it.
    /// </summary>
    public abstract class ReplacePanelPageViewBase : PageViewBase, IOnClose
    {
        Dictionary<object, View> _sjVMToVDic = new Dictionary<object, View>();
        SwitchView sjSwitchView => this.FindByName<SwitchView>("sjSwitchView");
        OverwrapView oWrapV => this.FindByName<OverwrapView>("oWrapV");
        Grid rootElement => this.FindByName<Grid>("rootElement");

        /// <summary>Set by AppBase from the host's RepSJVMToViewF.</summary>
        public static Func<object, View> SJVMToViewF { get; set; }

        protected abstract SymbolInfoViewBase SInfoView { get; }

        IDisposable _sjDisp;
        IDisposable _titleDisp;
        IDisposable _sideCDisp;

        public abstract void SetSideColor(FSharpOption<Model.BaseDef.Side> sideOpt);

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vmo = this.BindingContext as Model.ReplacePanelVM;
            if (vmo != null)
            {
                DisposeIfNeedBe();
                _sjDisp = vmo.SJVMOptSub.AsObservable().WeakSubscribe(sjvmOpt =>
                {
                    if (FSharpUtil.IsSome(sjvmOpt))
                    {
                        var sjvm = sjvmOpt.Value;
                        if (!_sjVMToVDic.TryGetValue(sjvm, out var v))
                        {
                            v = SJVMToViewF(sjvm);
                            v.BindingContext = sjvm;
                            _sjVMToVDic[sjvm] = v;
                        }
                        sjSwitchView.CurrentView = v;
                    }
                    else
                        sjSwitchView.CurrentView = null;
                });
                _titleDisp = vmo.TitleSub.AsObservable().WeakSubscribe(s => _titleSub.Value = s);
                _sideCDisp = vmo.SideOptSub.AsObservable().WeakSubscribe(SetSideColor);
                _navBtnSub.Value = new[] {
                    new NavigateBarButton { Text = "設定", Command = vmo.SettingCmd, Icon = new FileImageSource { File = "setting.png" } },
                    new NavigateBarButton { Command = vmo.RefreshCmd, Icon = new FileImageSource { File = "refresh.png" } },
                };
            }
        }

        public void OnClose()
        {
            DisposeIfNeedBe();
            SInfoView.Perge();
            SInfoView.BindingContext = null;
            oWrapV.Perge();
            oWrapV.BindingContext = null;
            rootElement.Children.Clear();
            _navBtnSub.Value = new NavigateBarButton[0];
        }

        void DisposeIfNeedBe()
        {
            _sjDisp?.Dispose();
            _sjDisp = null;
            _titleDisp?.Dispose();
            _titleDisp = null;
            _sideCDisp?.Dispose();
            _sideCDisp = null;
        }
    }
}
