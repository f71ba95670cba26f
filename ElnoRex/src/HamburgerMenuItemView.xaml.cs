/*
 * A Xamarin.Forms view for one hamburger menu entry that reacts to its bound item. Construction
 * hooks the app's lifecycle event, and on iOS each event reloads the item's image. A
 * binding-context change swaps the badge subscription, or unhooks the lifecycle event when the
 * context is not a HamburgerItemVM. Tapping runs the header command, adds the child view on the
 * first tap where the item has children, and on iOS asks the enclosing list to resize.
 */
using System;
using AppCommon;
using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive;
using System.Reactive.Linq;
using MELSALIN.Common;
namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HamburgerMenuItemView : ContentView
    {
        public HamburgerMenuItemView()
        {
            var app = Application.Current as App;
            if (app != null) {
                app.LifecycleChanged += App_LifecycleChanged;
            }
            InitializeComponent();
        }

        void App_LifecycleChanged(object sender, App.LifecycleEventArg args)
        {
            try
            {
                if (Device.RuntimePlatform == "iOS") {
                    var item = BindingContext as HamburgerItemVM;
                    if (item == null) {
                        return;
                    }
                    // Clearing the source first makes the image reload even when ImageSource is
                    // the same object, because assigning an equal value again would not raise a
                    // property change.
                    image.Source = null;
                    image.Source = item.ImageSource;
                }
            }catch(Exception e)
            {
                Log.error(e.ToString());
            }
        }

        HamburgerMenuChildItemView _child;
        HamburgerMenuItemBadgeView _badge;
        IDisposable _badgeD;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Ending the previous item's subscription keeps an earlier item's badge stream from
            // adding a badge after rebinding.
            _badgeD?.Dispose();
            _badgeD = null;
            var item = BindingContext as HamburgerItemVM;
            if (item != null) {
                _badgeD = 
                    item
                    .BadgeSSub
                    .AsObservable()
                    .Subscribe((s) => {
                    // The badge is added once, on the first non-empty value, and stays even if
                    // later values are empty.
                    if((!string.IsNullOrEmpty(s)) && _badge == null) {
                        _badge = new HamburgerMenuItemBadgeView();
                        Grid.SetColumn(_badge, 1);
                        _hGrid.Children.Add(_badge);
                    }
                });
            }else
            {
                var app = Application.Current as App;
                if (app != null)
                {
                    app.LifecycleChanged -= App_LifecycleChanged;
                }
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var item = BindingContext as HamburgerItemVM;
            if (item != null) {
                if (item.HeaderCommand.CanExecute(null)) {
                    item.HeaderCommand.Execute(null);

                    // The child view is built once and reused on later taps.
                    if (item.HasChildren && _child == null)
                    {
                        _child = new HamburgerMenuChildItemView();
                        Grid.SetRow(_child, 1);
                        _itemGrid.Children.Add(_child);
                    }
                    if (Device.RuntimePlatform == "iOS")
                    {
                        // Queuing the refresh lets the command and the added child view take
                        // effect before the list recomputes its size.
                        Device.BeginInvokeOnMainThread(() =>
                            {
                                var parentList = UIUtil.FindFromAncestor<ResizableListView>(this) as ResizableListView;
                                // When no ResizableListView ancestor exists, nothing is refreshed.
                                parentList?.OnDataChanged();
                            }
                                                   );
                    }
                }    
            }
        }
    }
}
