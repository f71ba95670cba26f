/*
 * Code-behind for a XAML view based on ComplianceViewBase; its constructor only loads the markup.
 */
using System.Reactive.Linq;

using AppCommon.Converters;
using AppCommon.Controls;
using AppCommon.Views;
using MELSALIN.Model;
using AppCommon;

namespace ElnoRex.Views
{
	public partial class ComplianceView : AppCommon.Views.ComplianceViewBase
	{
		public ComplianceView ()
		{
			// Builds the elements declared in the XAML, so none exist before this call.
			InitializeComponent ();
		}
	}
}
