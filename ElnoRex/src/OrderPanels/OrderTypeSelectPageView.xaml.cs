/*
 * Shows a coach mark over the first child of its main grid and removes it on request or when the
 * view closes.
 */
using System;
using AppCommon.Views;
using static MELSALIN.Model.CoachMark;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderTypeSelectPageView 
		: ContentView
		, ICoachMarkNavigatable
		, AppCommon.Views.IOnClose
	{
		public OrderTypeSelectPageView ()
		{
            var start =DateTime.Now;

			InitializeComponent ();


        }

        private void DummyCmd(object sender, EventArgs e)
        {
        }

        public void CoachMarkShow(CoachMarkVM coachMarkVM)
        {
            var cm = new CoachMarkView();
            cm.BindingContext = coachMarkVM;
            // The overlay points at the grid's first child and is appended after it, landing at
            // index 1, where CoachMarkClose removes it.
            cm.SetTarget(_mainGrid.Children[0]);
            _mainGrid.Children.Add(cm);
        }

        public void CoachMarkClose()
        {
            // With only one child there is no overlay to remove.
            if (_mainGrid.Children.Count > 1)
            {
                _mainGrid.Children.RemoveAt(1);
            }
        }

        public void OnClose()
        {
            this.CoachMarkClose();
        }
    }
}
