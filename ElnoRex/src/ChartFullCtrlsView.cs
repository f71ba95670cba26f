/*
 * Defers building the view's ChartFullCtrlsContent from construction to the first CreateContent
 * call.
 */
using Microsoft.FSharp.Core;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElnoRex.Views
{
	public partial class ChartFullCtrlsView : global::AppCommon.Views.ChartFullCtrlsViewBase
	{
		bool _contentCreated = false;
		public ChartFullCtrlsView ()
		{
			InitializeComponent ();
		}

		public void CreateContent(){
			// The flag makes repeat calls no-ops, so the existing content is never replaced.
			if(!_contentCreated){
				Content = new ChartFullCtrlsContent();
				_contentCreated = true;
			}
		}
	}
}
