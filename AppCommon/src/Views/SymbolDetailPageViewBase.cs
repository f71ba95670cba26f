/*
 * ContentView that switches its "_content" area among three views: detail, record and margin.
 * ViewMgr builds each view lazily from its view model, and the result is cached per view model. A
 * change of the bound SymbolDetailViewModel's InfoType shows the view for vm.CurrentVM, and the
 * detail view is shown first.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using MELSALIN.Model;
using MELSALIN.Model.Core;
using AppCommon.Util;

//---for F#
using M = Microsoft.FSharp.Core;

namespace AppCommon.Views
{
	public abstract class SymbolDetailPageViewBase : ContentView, IContainerView
	{
		ContentView _content => this.FindByName<ContentView>("_content");

		ViewMgr                                   _vMgr = MELSALIN.Services.resolve<ViewMgr>();
		/// <summary>
		/// Keyed by view model instance, so VMToViewWithBind creates a view only on its first
		/// display and then reuses it.
		/// </summary>
		Dictionary<ViewModelBase, Lazy<View>>     _vmToLViewDic = new Dictionary<ViewModelBase, Lazy<View>>();

		public SymbolDetailPageViewBase() : base()
		{
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			var vm = this.BindingContext as SymbolDetailViewModel;
			if (null == vm)
				return;

			new ViewModelBase[] { vm.SymbolInfoDetailViewModel, vm.SymbolInfoRecordViewModel, vm.SymbolInfoMarginViewModel }.ForEach(vm2 =>
			{
				_vmToLViewDic[vm2] = new Lazy<View>(() => _vMgr.VMToViewWithBind(vm2));
			});

			// vm.CurrentVM must be one of the three registered view models, or the dictionary
			// lookup throws KeyNotFoundException.
			vm.InfoType.Changed += (sender, e) => _content.Content = _vmToLViewDic[vm.CurrentVM].Value;

			_content.Content = _vmToLViewDic[vm.SymbolInfoDetailViewModel].Value;
		}

		public View CurrentView
		{
			get 
			{
				var vm = this.BindingContext as SymbolDetailViewModel;
				if (null != vm)
				{
					// This uses the same lookup as the InfoType handler, so reading it creates the
					// current view if it was not built yet.
					return _vmToLViewDic[vm.CurrentVM].Value;
				}
				return null;
			}
		}
	}
}
