/*
 * XAML-backed detail page that hands its named viewContainer element to the base class as the
 * container view; each constructor builds the base first, then loads the markup.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    using AppCommon.Views;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailContainerPageView : DetailContainerPageViewBase
    {
        /// <summary>
        /// Stays null until InitializeComponent has run, because the named element is assigned
        /// there.
        /// </summary>
        protected override IContainerView ViewContainer => viewContainer;

        public DetailContainerPageView() : base()
        {
            InitializeComponent();
        }

        public DetailContainerPageView(String title) : base(title)
        {
            InitializeComponent();
        }

    }
}
