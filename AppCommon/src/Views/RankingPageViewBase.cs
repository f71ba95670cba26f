/*
 * Base for the ranking page. The constructor calls InitCategoryMap, where subclasses fill
 * categoryMap with one ContentView per category key. OnPicked then swaps the page's "_content"
 * area to the view stored under the key built from the bound view model. Selecting a list row
 * sends the row to the view model's detail navigation.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using MELSALIN.Model;

//FSharp
using M = Microsoft.FSharp.Core;

namespace AppCommon.Views
{
	public abstract class RankingPageViewBase : PageViewBase
	{
		RankingViewModelBase vm;

		public RankingPageViewBase() : base()
		{
			_titleSub.Value = "ランキング";
			InitCategoryMap();
		}

		protected abstract void InitCategoryMap();

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// This is null when the context is not a RankingViewModelBase, and then OnPicked and
			// ItemSelected do nothing.
			vm = BindingContext as RankingViewModelBase;
		}

		private ContentView _content => this.FindByName<ContentView>("_content");

		private void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection at the end raises this event again with a null item, and this
			// return ends that second call.
			if (null == e.SelectedItem)
			{
				return;
			}

			var item = e.SelectedItem as KVOwner;
			if (null != vm && null != item)
			{
				vm.ToDetailView(item);
			}
			((ListView)sender).SelectedItem = null; //to disable
		}

		protected Dictionary<string, ContentView> categoryMap = new Dictionary<string, ContentView>();

		protected void OnPicked(object sender, System.Tuple<string, string> args)
		{
			if (null == vm) { return; }

			var c = vm.Category;
			// The exchange is appended only for this category, so its map keys are the category
			// followed by vm.Exchange. Every other category is looked up as is.
			if(c == "業種別指数")
			{
				c += vm.Exchange;
			}

			// If no entry exists for the key, the current content stays unchanged.
			if(categoryMap.ContainsKey(c))
			{
				_content.Content = categoryMap[c];
			}
		}
	}
}
