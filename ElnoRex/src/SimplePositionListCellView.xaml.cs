/*
 * A content view whose bindable Command runs when its grid is tapped; each new command value
 * clears the grid's gesture recognizers and attaches one tap recognizer carrying it.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimplePositionListCellView : ContentView
    {
		#region コマンドプロパティ

		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create("Command", typeof(ICommand), typeof(SimplePositionListCellView), null,
				propertyChanged: (bindableObject, oldValue, newValue) =>
				{
					var control = (SimplePositionListCellView)bindableObject;
					var grid = control._mainGrid;

					// Clearing first leaves exactly one tap recognizer, so replacing the command
					// doesn't also fire the previous one.
					RemoveAllGestures(grid);

					grid.GestureRecognizers.Add(new TapGestureRecognizer() { Command = newValue as ICommand });
				});

		private static void RemoveAllGestures(Grid grid)
		{
			// Removes the first recognizer, then recurses until none remain; the recursion depth
			// equals the starting count.
			if (grid.GestureRecognizers.Count > 0)
			{
				grid.GestureRecognizers.Remove(grid.GestureRecognizers[0]);
				RemoveAllGestures(grid);
			}
		}

		#endregion

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

        public SimplePositionListCellView()
        {
            InitializeComponent();
        }

	}
}
