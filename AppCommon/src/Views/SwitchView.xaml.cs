/*
 * ContentView that holds a set of child views (the XAML content property) and shows the one
 * assigned to CurrentView. It also copies that view's HeightRequest onto itself. CurrentView is
 * exposed as a two-way bindable property as well, and that property's change callback goes through
 * the same setter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

using MELSALIN.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views
{
	/// <summary>
	/// 1つのビューを切り替えるビューです
	/// </summary>
	[ContentProperty ("Children")]
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SwitchView : ContentView
	{
		public SwitchView()
		{
			InitializeComponent ();

			_viewCol.CollectionChanged += (sender, e) =>
			{
				// Only Add actions are handled, so removing the current view from Children leaves
				// it as Content.
				if(e.Action == NotifyCollectionChangedAction.Add)
				{
					foreach(var v in e.NewItems)
					{
						// An added view is shown only if it is the same instance as CurrentView.
						if(v == this.CurrentView ) this.Content = (View)v;
					}
				}
			};
		}

		ObservableCollection<View>	 _viewCol = new ObservableCollection<View>();

		/// <summary>
		///  ビューの集まりです
		/// </summary>
		public IList<View> Children => _viewCol;

		View _curView;
		/// <summary>
		///  現在表示するビューです
		/// </summary>
		public View CurrentView
		{
			get
			{
				return _curView;
			}
			set
			{
				_curView = value;
				// A null view collapses this control to height 0. Otherwise the height copies the
				// view's request, so a view with no explicit request passes on the unset value -1.
				if(_curView == null)
					this.HeightRequest = 0.0;
				else
					this.HeightRequest = _curView.HeightRequest;
				CurrentViewChanged();
			}
		}

		/// <summary>
		/// The propertyChanged callback sends bound values through the CurrentView setter, so
		/// binding and direct assignment apply height and content the same way.
		/// </summary>
		public static readonly BindableProperty CurrentViewProperty =
			BindableProperty.Create<SwitchView, View>(
				getter: view => view.CurrentView,
				defaultValue: null,
				defaultBindingMode: BindingMode.TwoWay,
				propertyChanged: (bindableObject, oldValue, newValue) => ((SwitchView) bindableObject).CurrentView = newValue);

		void CurrentViewChanged()
		{
			this.Content = _curView;
		}
	}
}
