/*
 * Base for a category cell view that nests one view of its own concrete type T for each child
 * category, indented 30 units on the left, and makes a tap run the bound DoCmd command. It finds
 * the StackLayouts named _grid and _children by name.
 */
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Views
{
	public abstract class NewsCategoryCellViewBase<T>: ContentView
		where T: NewsCategoryCellViewBase<T>, new()
	{
		StackLayout _grid => this.FindByName<StackLayout>("_grid");
		StackLayout _children => this.FindByName<StackLayout>("_children");
		TapGestureRecognizer _tapGesture;

		public NewsCategoryCellViewBase()
		{
		}
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (BindingContext is NewsCategoryCellVM vm)
			{
				// Clearing first keeps the previous category's children from piling up when the
				// cell is rebound.
				_children.Children.Clear();
				foreach (var child in vm.Children.Items)
				{
					var childView = new T { BindingContext = child, Padding = new Thickness(30, 0, 0, 0) };
					this._children.Children.Add(childView);
				}
			}

			// The recognizer is added only once, and its DoCmd binding follows later
			// binding-context changes.
			if (_tapGesture == null)
			{
				_tapGesture = new TapGestureRecognizer();
				_tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "DoCmd");
				this.GestureRecognizers.Add(_tapGesture);
			}
		}

	}
}
