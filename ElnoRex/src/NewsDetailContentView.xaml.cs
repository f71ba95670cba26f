/*
 * Shows or hides a switch view and picks its layout from the count values the view model
 * publishes: hidden at zero, a one-symbol or two-symbol layout, or the related-symbols layout for
 * any other count. The subscription is held in a field until DisposeIfNeedBe releases it.
 */
using System;
using System.Reactive.Disposables;
using Xamarin.Forms;
using MELSALIN = MELSALIN.Common;
using TAM = MELSALIN.Model;
using AppCommon;
using System.Reactive.Linq;

namespace ElnoRex.Views
{
    public partial class NewsDetailContentView : AppCommon.Views.NewsDetailViewBase
    {
	IDisposable _relateSymDisp;

	public NewsDetailContentView()
	{
	    InitializeComponent();
	}

	protected override void OnBindingContextChanged()
	{
	    base.OnBindingContextChanged();
	    if (!(BindingContext is TAM.NewsDetailVM vm)) return;
	    _relateSymDisp = vm.CountSub.AsObservable()
		.WeakSubscribe(cnt => {
		    // Case 0 only hides the view, keeping the previous layout.
		    _switchView.IsVisible = cnt != 0;
		    switch(cnt) {
		    case 0:
			break;
		    case 1:
			_switchView.CurrentView = _oneSymbol;
			break;
		    case 2:
			_switchView.CurrentView = _twoSymbols;
			break;
		    default:
			_switchView.CurrentView = _relatedSymbols;
			break;
		    }
		});
	}


	// ビュー部品が削除されるタイミングでは呼ばれないので
	// 明示的に呼んで購読を開放する。
	public void DisposeIfNeedBe()
	{
	    // Setting null afterwards makes a repeated call a no-op.
	    _relateSymDisp?.Dispose();
	    _relateSymDisp = null;
	}
    }
}
