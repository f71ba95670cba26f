/*
 * A compiled-XAML news page that sets its subtitle once it is built and, when closed through
 * IOnClose, calls DisposeIfNeedBe on its content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;
using AppCommon.Views;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewsDetailView : PageViewBase , IOnClose
	{
		public NewsDetailView ()
		{
			InitializeComponent ();
            _titleSub.Value = "ニュース";
        }

        protected override void OnBindingContextChanged()
        {
			base.OnBindingContextChanged();
		}

        public void OnClose()
        {
            // The null check makes closing do nothing when no content is set.
            if (_content != null)
            {
                _content.DisposeIfNeedBe();
            }
        }
    }
}
