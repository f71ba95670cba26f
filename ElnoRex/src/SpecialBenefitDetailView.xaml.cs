/*
 * Code-behind for a view that shows an image taken from its bound view model's result list.
 * OnBindingContextChanged moves the CollectionChanged subscription to whichever view model is now
 * bound, and Dispose removes it. Each change to the list queues an update on the main thread that
 * picks the image and re-lays out the view.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using AppCommon.Controls;
using AppCommon.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Common;
using AppCommon.Views;
using FFImageLoading.Forms;
using System.Threading.Tasks;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecialBenefitDetailView : SpecialBenefitDetailViewBase, IDisposable
    {
        /// <summary>
        /// The view model currently subscribed to, kept so its handler can be detached later.
        /// </summary>
        MELSALIN.Model.SpecialBenefitDetailViewModel _vm = null;
        
        public SpecialBenefitDetailView()
        {
            InitializeComponent();
            }

        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
                var listView = (ListView)sender;
            listView.SelectedItem = null;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Detach from the previous view model first, or its list changes would still update
            // this view.
            if (_vm != null)
            {
                _vm.ResultList.CollectionChanged -= ResultList_CollectionChanged;
            }
            var vm = this.BindingContext as MELSALIN.Model.SpecialBenefitDetailViewModel;
            if (vm != null)
            {
                vm.ResultList.CollectionChanged += ResultList_CollectionChanged;
            }
            _vm = vm;
        }

        private void ResultList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Task.Run(() =>
            {
                // Both the image and the layout are updated on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        var vm = this.BindingContext as MELSALIN.Model.SpecialBenefitDetailViewModel;
                        // An empty list leaves the current image unchanged, but the layout is
                        // still invalidated.
                        if (vm != null && vm.ResultList.Count() > 0)
                        {
                            // Takes the first entry whose map has a non-empty ImageUrl; entries
                            // without that key are skipped.
                            var imageUrl = vm.ResultList.FirstOrDefault(kv => kv.KV.Map.ContainsKey("ImageUrl") && !string.IsNullOrEmpty(kv.KV["ImageUrl"]));
                            if (imageUrl != null)
                            {
                                _image.Source = ImageSource.FromUri(new Uri(imageUrl.KV["ImageUrl"]));
                            }
                            else
                            {
                                _image.Source = null;
                            }
                        }
                        this.InvalidateLayout();
                    }
                    catch (Exception ex)
                    {
                        // A malformed URL makes the Uri constructor throw, which is logged here.
                        Log.error(ex.ToString());
                    }
                });
            });
        }

        public void Dispose()
        {
            // Detaches from the last bound view model.
            if (_vm != null)
            {
                _vm.ResultList.CollectionChanged -= ResultList_CollectionChanged;
            }
        }
    }
}
