/*
 * Combines a content container and a symbol-info header, which subclasses supply through two
 * abstract properties, and passes the page-mark and current-view members through to the container.
 * When the binding context changes, either of two view-model types hands its ContentContainer to
 * the container and its SymbolInfo to the header. Any other context leaves both children's
 * contexts unchanged. OnClose closes the container and then calls Perge on the header.
 */
using Xamarin.Forms;
using MELSALIN.Common;
using System.Collections.Concurrent;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Microsoft.FSharp.Core;
using AppCommon;

namespace AppCommon.Views
{
    public abstract class ViewContainerWithHeaderPageViewBase : ContentView, IContainerView, IOnClose
    {
        /// <summary>
        /// Subclasses must return non-null instances, because every member dereferences both
        /// properties without checks.
        /// </summary>
        protected abstract ViewContainerPageViewBase VCont { get; }
        protected abstract SymbolInfoViewBase SymbolInfo { get; }

        public View CurrentView
        {
            get
            {
                return VCont.CurrentView;
            }
        }
        public ViewContainerPageViewBase ViewContainerPageView
        {
            get
            {
                return VCont;
            }
        }
        /// <summary>
        /// This property has no backing field: reads and writes go straight to the container, so
        /// the container must exist before it is accessed.
        /// </summary>
        public bool ViewContainerIsPageMarkVisible
        {
            get
            {
                return VCont.IsPageMarkVisible;
            }
            set
            {
                VCont.IsPageMarkVisible = value;
            }
        }

        public ViewContainerWithHeaderPageViewBase()
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var opt = this.BindingContext as ViewContainerWithHeaderVM;
            if (opt != null)
            {
                VCont.BindingContext = opt.ContentContainer;
                SymbolInfo.BindingContext = opt.SymbolInfo;
            }
            else
            {
                var o2 = this.BindingContext as ViewContainerWithHeaderKVVM;
                if (o2 != null)
                {
                    VCont.BindingContext = o2.ContentContainer;
                    SymbolInfo.BindingContext = o2.SymbolInfo;
                }
            }
        }

        public void OnClose()
        {
            VCont.OnClose();
            SymbolInfo.Perge();
        }
    }
}
