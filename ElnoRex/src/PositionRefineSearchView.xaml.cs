/*
 * Code-behind for a compiled XAML view whose constructor stores a factory for check-button views
 * and then loads the markup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PositionRefineSearchView : AppCommon.Views.PositionRefineSearchViewBase
    {
        private Func<Object, View> _btnFactory;

        public PositionRefineSearchView()
        {
            // Each call returns a new CheckBtnView whose bindings resolve against the passed
            // object.
            _btnFactory = new Func<object, View>((obj) =>
            {
                return new CheckBtnView { BindingContext = obj };
            });

            InitializeComponent();
        }
    }
}
