/*
 * Empty abstract ContentView that derived chart control views inherit from; it adds no members.
 */
using Microsoft.FSharp.Control;
using Xamarin.Forms;
using AppCommon.Controls;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace AppCommon.Views
{
    public abstract class ChartFullCtrlsViewBase : ContentView
    {
    }
}
