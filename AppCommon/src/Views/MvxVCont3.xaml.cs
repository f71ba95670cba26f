/*
 * Code-behind for a partial ContentView whose constructor does no work of its own, not even
 * InitializeComponent, so creating one builds no content here.
 */
using System.Collections.Concurrent;
using MELSALIN.Common;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive;
using Xamarin.Forms;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Microsoft.FSharp.Core;


namespace AppCommon.Views
{
    public partial class MvxVCont3 : ContentView
    {
        public MvxVCont3()
        {
        }
    }
}
