using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reactive.Disposables;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;

using AppCommon;
using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Views;

using MELSALIN.Common;
using MELSALIN.Model;

using ElnoRex.FS;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CapacityPageView : AppCommon.Views.CapacityPageViewBase
	{
		public CapacityPageView()
		{
            // Builds the controls declared in this page's XAML, which the XamlCompilation
            // attribute compiles ahead of time.
            InitializeComponent();
        }

        public CapacityPageView(string title)
            : base(title)
        {
            // The base constructor has already run with the title before the XAML controls are
            // built.
            InitializeComponent();
        }

        /// <summary>
        /// Standard sender and EventArgs handler that passes the tap unchanged to the base page's
        /// handling.
        /// </summary>
        protected void OnDetailTapped(object sender, EventArgs e)
		{
			base.OnDetailTapped(sender, e);
		}
	}
}
