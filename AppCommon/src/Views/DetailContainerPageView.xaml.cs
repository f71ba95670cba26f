/*
 * Page view that exposes the current view of a contained view container. The base class reads that
 * container through the overridable ViewContainer, and the XAML-backed subclass supplies the
 * element named viewContainer.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;


using AppCommon.Controls;
using static MELSALIN.Common.CommonUtil;
#pragma warning disable 0168, 0219
namespace AppCommon.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class DetailContainerPageViewBase : PageViewBase, IContainerView {

        protected virtual IContainerView ViewContainer { get; }
        public DetailContainerPageViewBase() {
        }
        public DetailContainerPageViewBase(String title) {
            _titleSub.Value = title;
        }
        /// <summary>
        /// The base's ViewContainer has no setter and is not assigned here, so this depends on a
        /// subclass override.
        /// </summary>
        public View CurrentView => ViewContainer.CurrentView;
    }

    public partial class DetailContainerPageView : DetailContainerPageViewBase {

        protected override IContainerView ViewContainer => viewContainer;

        public DetailContainerPageView() : base() {
            // Builds the XAML tree, which creates viewContainer before ViewContainer is read.
            InitializeComponent();
        }

        public DetailContainerPageView(String title) : base(title) {
            InitializeComponent();
        }
    }

}
