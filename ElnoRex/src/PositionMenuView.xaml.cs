/*
 * Code-behind for a compiled XAML view that loads its layout when built and passes DummyCmd calls
 * through to its base view class.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PositionMenuView : AppCommon.Views.PositionMenuViewBase
	{
        public PositionMenuView ()
		{
			InitializeComponent ();
        }

        void DummyCmd (object sender, EventArgs e)
        {
            base.DummyCmd(sender, e);
        }
    }
}
