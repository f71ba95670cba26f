/*
 * Page base for the regulation information screen; it only sets the page title on construction.
 */
using Xamarin.Forms;

namespace AppCommon.Views
{
    public abstract class ComplianceViewBase : PageViewBase
    {
        // homeへ遷移する事があるためタイトルがあるViewは継承しないこと
        public ComplianceViewBase()
            : base()
        {
            _titleSub.Value = "規制情報";
        }
    }
}
