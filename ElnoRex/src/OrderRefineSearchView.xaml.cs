/*
 * Xamarin.Forms content view whose constructor sets a button factory before loading its XAML.
 */
using System;
using System.Reactive.Subjects;

using Xamarin.Forms;

namespace ElnoRex.Views
{
    public partial class OrderRefineSearchView : ContentView
    {
        Func<object, View> _btnFactory;

        public OrderRefineSearchView()
        {
            // Each call returns a new CheckBtnView bound to the given item.
            this._btnFactory = item =>
            {
                return new CheckBtnView
                {
                    BindingContext = item,
                };
            };

            InitializeComponent();
        }
    }
}
