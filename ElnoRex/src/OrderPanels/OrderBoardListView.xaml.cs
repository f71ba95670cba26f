/*
 * Keeps a board ListView in step with its bound BoardRowsVM. Each time the binding context becomes
 * a BoardRowsVM, the view subscribes to its property changes and asks it to reset its collection.
 * A drop in height, and on iOS the first Collection change, also trigger a reset. A colour-pattern
 * change rebinds the nari row and reapplies the row template. Dispose removes the subscription to
 * the static colour-pattern event.
 */
using AppCommon.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model;

namespace ElnoRex.Views.OrderPanels
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class OrderFullBoardListView : AppCommon.Views.BoardListViewBase
  {
    BoardRowsVM _vm;

    double? _lastHeight;
    protected override ListView _boardRowListView
    {
      get { return boardRowListView; }
    }
    bool _collectionRaised = false;
    public OrderFullBoardListView()
    {
      InitializeComponent();
      ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
      this.SizeChanged += OrderFullBoardListView_SizeChanged;
    }

    /// <summary>
    /// The first event only records the height; after that, only a smaller height than last time
    /// resets the collection, after a half-second delay.
    /// </summary>
    private async void OrderFullBoardListView_SizeChanged(object sender, EventArgs e)
    {
      if(_lastHeight.HasValue)
      {
        if(_lastHeight.Value > this.Height)
        {
          await Task.Delay(500);
          ResetCollection();
        }
      }
      _lastHeight = this.Height;
    }

    void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Color> pattern)
    {
      BoardRowsVM vm = this.BindingContext as BoardRowsVM;
      if(vm != null)
      {
        // Setting null first makes the same view model count as a new binding context, so the row
        // rebinds.
        boardNariRow.BindingContext = null;
        boardNariRow.BindingContext = vm.NariRowVM;
      }

      if(boardRowListView != null)
      {
        boardRowListView.BeginRefresh();
        boardRowListView.ItemTemplate = null;
        boardRowListView.ItemTemplate = this.Resources["boadRowTempl"] as DataTemplate;
        boardRowListView.EndRefresh();
      }
    }

    protected override void OnBindingContextChanged()
    {
      base.OnBindingContextChanged();
    var vm = this.BindingContext as BoardRowsVM;
    
    // The previous view model is unsubscribed before any replacement; if the new context is not a
    // BoardRowsVM, _vm keeps the old reference but no longer receives events.
    if(_vm != null)
      ((INotifyPropertyChanged)_vm).PropertyChanged -= OrderFullBoardListView_PropertyChanged;

      if(vm != null)
      {
        _vm = vm;
        ((INotifyPropertyChanged)_vm).PropertyChanged += OrderFullBoardListView_PropertyChanged;
      ResetCollection();
      }
    }

    void OrderFullBoardListView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if(Device.RuntimePlatform == Device.iOS)
      {
        if(e.PropertyName == "Collection")
        {
          if(!_collectionRaised)
          {
            _collectionRaised = true;
            ResetCollection();
          }
        }
      }
    }

    void ResetCollection()
    {
      (this.BindingContext as BoardRowsVM)
        ?.ResetCollection();
    }

    public void Dispose()
    {
      ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
    }
  }
}
