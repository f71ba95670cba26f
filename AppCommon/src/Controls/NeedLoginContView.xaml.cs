/*
 * Hosts a content view and a cover view in _mainGrid and shows the content only when
 * ModelCommonUtil.isAccUser accepts the current user, showing the cover otherwise. Each setter
 * removes the view it replaces, sets the initial visibility from _lMgr.CurrentUser and adds the
 * new one. The constructor subscribes to CurrentUserOb and flips both visibilities on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Model.CommonServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NeedLoginContView :ContentView {
        public View MainContent {
            set {
                if ( _contView != null ) _mainGrid.Children.Remove(_contView);
                _contView = value;
                _contView.IsVisible = ModelCommonUtil.isAccUser(_lMgr.CurrentUser);
                _mainGrid.Children.Add(_contView);
            }
        }

        public View Cover {
            set {
                if ( _coverView != null ) _mainGrid.Children.Remove(_coverView);
                _coverView = value;
                _coverView.IsVisible = !ModelCommonUtil.isAccUser(_lMgr.CurrentUser);
                _mainGrid.Children.Add(_coverView);
            }
        }

        ILoginMgr _lMgr = MELSALIN.Services.resolve<ILoginMgr>();
        View _contView = null;
        View _coverView = null;

        IDisposable _userD;
        public NeedLoginContView() {
            InitializeComponent();

            _userD = _lMgr.CurrentUserOb.WeakSubscribe(user => {
                Device.BeginInvokeOnMainThread(() => {
                    // Updates are skipped until MainContent has been set, so a cover set alone
                    // keeps its initial visibility.
                    if ( _contView != null ) {
                        bool acc = ModelCommonUtil.isAccUser(user);
                        Log.debug($"### NeedLogCV:acc={acc}");
                        _contView.IsVisible = acc;
                        if ( _coverView != null) _coverView.IsVisible = !acc;
                    }
                });
            });
        }
    }
}
