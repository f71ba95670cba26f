/*
 * Builds the rows of a menu page from a set of tabs plus extra entries, and keeps a last-login
 * text up to date. Each row carries an icon, a name, a visibility subject and a command. Tab rows
 * resolve a view model through ViewMgr and post a navigation push, while extra rows run their own
 * action. The constructor subscribes to the current-user stream, and Dispose ends that
 * subscription. NavigateTo picks a tab by key for deep navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using System.Windows.Input;
using MELSALIN.Model;
using static MELSALIN.Model.CommonServices;
using FFImageLoading.Forms;

using System.ComponentModel;

namespace AppCommon.Views {

    public class MorePageRowVM {
        public ImageSource ImageSource { get; set; }
        public string Name { get; set; }
        public ICommand NavCmd { get; set; }

        public MELSALIN.Common.CommonUtil.Subject<bool> VisibleSub { get { return _visSub; } }
        /// <summary>
        /// Starts as true, so a row counts as visible until something pushes false.
        /// </summary>
        MELSALIN.Common.CommonUtil.Subject<bool> _visSub = new MELSALIN.Common.CommonUtil.Subject<bool>( true );
    }

    public class MorePageVM : IDisposable, INotifyPropertyChanged {

        public ICommand ShowOrderEditorCommand { get; set; }

        TabInfo[] _tabs;
        /// <summary>
        /// Built once, on the first read of RowVMs; later reads return the same list and the same
        /// commands.
        /// </summary>
        System.Lazy< List<MorePageRowVM>> _rowVMsList;
        public IEnumerable<MorePageRowVM> RowVMs { get { return _rowVMsList.Value; } }

        /// <summary>
        /// Set by the constructor to the current-user subscription; Dispose releases it.
        /// </summary>
        IDisposable _d = null;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged( string name )
        {
            var handler = PropertyChanged;
            handler?.Invoke( this, new PropertyChangedEventArgs( name ) );
        }
        #region LastLoginTimeStr

        public string LastLoginTimeStr {
            get {
                return _lastLoginTimeS;
            }

            set {
                _lastLoginTimeS = value;
                OnPropertyChanged( "LastLoginTimeStr" );
            }
        }
        string _lastLoginTimeS = string.Empty;
        #endregion

        public MorePageVM( Tuple<TabInfo, Lazy< View[] >>[] tabs, List<TabInfoEx> exTabs ) {

            // The callback may not run on the UI thread, and the setter raises PropertyChanged, so
            // the update is posted to the main thread.
            _d = MELSALIN.Services.resolve<ILoginMgr>().CurrentUserOb.Subscribe( user =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LastLoginTimeStr = Util.Util.LastLoginTimeS( user );
                });
            });

            // Keeps only the TabInfo parts for NavigateTo lookups; the lazy views are not used by
            // this class.
            _tabs = tabs.Select( tpl => tpl.Item1 ).ToArray();

            _rowVMsList = new System.Lazy<List<MorePageRowVM>>( () =>
            {
                var res = new List<MorePageRowVM>();
                foreach ( var tab in tabs ) {
                    var rowVM = new MorePageRowVM() {
                        ImageSource = new FileImageSource() { File = tab.Item1.IconPath },
                        Name = tab.Item1.Name,
                        NavCmd = new Command( () =>
                        {
                            // Resolved at tap time, so no view model is built until a row is
                            // tapped.
                            var vmHostSer = MELSALIN.Services.resolve<ViewMgr>();
                            var vm = vmHostSer.TabInfoToVM( tab.Item1 );
                            GlobalDef.postVMsg( this, ViewMessage.NewVMShowAsNavPush( vm ) );
                        } ) };
                    res.Add( rowVM );
                }
                // Extra entries always come after every tab row, in their given order.
                foreach ( var exTab in exTabs ) {
                    var rowVM = new MorePageRowVM() {
                        ImageSource = new FileImageSource() { File = exTab.IconPath },
                        Name = exTab.Name,
                        NavCmd = new Command( () => exTab.Action.Invoke() ) };
                    res.Add( rowVM );
                }
                return res;
            } );


            ShowOrderEditorCommand = new Command( () => MELSALIN.Model.Environment.showTabOrderEditF( this ) );
        }

        public void NavigateTo( string[] uiKey )
        {
            // An empty uiKey array throws here. For ["orders","detail"], the "orders" tab is
            // pushed and then navigates to "detail"; for ["orders"] it is only pushed; an
            // unmatched key does nothing.
            var fstKey = uiKey[0];
            var firstTab = _tabs.FirstOrDefault( t => t.TabKey == fstKey );
            if (firstTab != null) {
                var vmHostSer = MELSALIN.Services.resolve<ViewMgr>();
                var vm = vmHostSer.TabInfoToVM( firstTab );
                var msg = uiKey.Length >= 2 ? 
                    ViewMessage.NewVMShowAsNavPushThenNavigateTo( vm, uiKey[1], true ) :
                    ViewMessage.NewVMShowAsNavPush2( vm, false, true );
                GlobalDef.postVMsg( this, msg );
            }
        }

        public void Dispose()
        {
            _d.Dispose();
        }
    }

    class Data {
        public string Text { get; set; }
    }
}
