/*
 * Code-behind for the home page. It sets the title and logo, exposes the view models it composes,
 * and wires taps on the position list and the two theme carousels. Each binding change to a
 * HomeKantanVM attaches the handlers, records the current theme VM for each carousel, and sets a
 * refresh button that calls that VM's Reload. Tap handlers look up the tapped index in the view
 * model's list when the tap happens, and ignore indexes past its end.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FSharp.Control.Reactive;
using System.Runtime.CompilerServices;
using AppCommon;
using AppCommon.Views;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model;
using ElnoRex.FS.Model;
using System.Reactive.Linq;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/HomeKantanView.xaml")]
    public partial class HomeKantanView : AppCommon.Views.PageViewBase, AppCommon.Views.ICompositeView
    {

        /// <summary>
        /// Yields every ranking VM of each container, then the all-theme and pop-theme VMs; yields
        /// an empty array when BindingContext is not a HomeKantanVM.
        /// </summary>
        IEnumerable<object> AppCommon.Views.ICompositeView.CandidateVMs
        {
            get
            {
                var vm = this.BindingContext as HomeKantanVM;
                if ( null == vm ) return new object[0];
                return vm.RankingVmContainers.Items
                    .SelectMany( x => x.RankingVms )
                    .Concat<object>( new object[] { vm.AllThemeVm, vm.PopThemeVm } );
            }
        }

        public HomeKantanView()
        {
            this._titleSub.Value = "ホーム";
            InitializeComponent();
            this._titleImgPathSub.Value = "logo.png";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = this.BindingContext as HomeKantanVM;
            if ( null == vm ) return;

            // Tap handlers are added only on the first call. Later changes of binding context
            // reuse the handlers already on each carousel.
            this.SetPosCellListTapped();
            // The theme VM is recorded per carousel on each call, and the page VM is read again
            // from BindingContext on each tap.
            this.SetTheme( this._allTheme, vm.AllThemeVm );
            this.SetTheme( this._popTheme, vm.PopThemeVm );
            // Replaced on each binding change, so the refresh command always targets the newest
            // view model's Reload.
            this._navBtnSub.Value =
                new[] { new NavigateBarButton() {
                    Icon = new FileImageSource() { File = "refresh.png" },
                    Command = new Command(vm.Reload)
                } };
        }

        /// <summary>
        /// Guards the single subscription to _posCellList.ItemTapped; without it, each binding
        /// change would add another handler and one tap would run the command repeatedly.
        /// </summary>
        private bool _posCellListTappedSet;
        /// <summary>
        /// Holds the theme VM from the latest SetTheme call per carousel; a key being present also
        /// means that carousel's tap handler is already attached.
        /// </summary>
        private readonly Dictionary<InertiaCarouselLayout, HomeKantanThemeSearchVM> _themeVms =
            new Dictionary<InertiaCarouselLayout, HomeKantanThemeSearchVM>();

        private void SetPosCellListTapped()
        {
            if ( this._posCellListTappedSet ) return;
            this._posCellListTappedSet = true;
            this._posCellList.ItemTapped += ind => {
                var vm = this.BindingContext as HomeKantanVM;
                if ( null != vm ) {
                    // With three positions, index 2 runs the third item's ToSellOrderCmd, while
                    // index 3 does nothing.
                    if ( vm.PosCellListSub.Value.Length > ind ) {
                        var item = vm.PosCellListSub.Value[ind];
                        item.ToSellOrderCmd.Execute(null);
                    }
                }
            };
        }

        private void SetTheme( InertiaCarouselLayout icLayout, HomeKantanThemeSearchVM themeVm )
        {
            // Checked before the assignment, which would otherwise always make the key present.
            bool wired = this._themeVms.ContainsKey( icLayout );
            this._themeVms[icLayout] = themeVm;
            if ( wired ) return;
            icLayout.ItemTapped += ind => {
                var vm = this.BindingContext as HomeKantanVM;
                var curThemeVm = this._themeVms[icLayout];
                if ( null != vm) {
                    if ( curThemeVm.ThemeList.Count > ind ) {
                        var item = curThemeVm.ThemeList[ind];
                        vm.ToThemeResult(curThemeVm, item);
                    }
                }
            };
        }

        private void ThemeSelected( HomeKantanThemeSearchVM themeVm, object sender, SelectedItemChangedEventArgs e )
        {
            // A cleared selection arrives as null and is ignored; items that are not ThemeObj are
            // skipped too.
            if ( null == e.SelectedItem  ) return;

            var vm = this.BindingContext as HomeKantanVM;
            if ( null != vm ) {
                var item = e.SelectedItem as ThemeObj;
                if ( null != item ) {
                    vm.ToThemeResult( themeVm, item );
                }
            }
        }

        protected override void LayoutChildren( double x, double y, double width, double height )
        {
            base.LayoutChildren( x, y, width, height );
        }

    }
}
