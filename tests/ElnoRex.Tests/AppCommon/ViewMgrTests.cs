/*
 * Tests ViewMgr's path from a tab key to a view model, from a view model to its bound view, and a
 * message that closes a popup and then navigates to a tab. Each test takes a fresh ViewMgr from
 * NewViewMgr, registers VM keys through VMInfoUtil and view builders by view-model type, and calls
 * EndRegistVMKeyToView before asking for any view. TabsPage acts as the root page: it keeps its
 * popups in a list so a test can read what was closed and opened, and its other navigation calls
 * complete at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppCommon;
using AppCommon.Views;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.AppCommonTests {
    [Collection("Forms")]
    public class ViewMgrTests {
        /// <summary>
        /// Two empty view models that differ only in type, which is the key views are registered
        /// by.
        /// </summary>
        sealed class ListVM : ViewModelBase { }
        sealed class OtherVM : ViewModelBase { }

        /// <summary>
        /// Sets up the Forms platform and registers an ILoginMgr service (a LoginMgr given null),
        /// then constructs the ViewMgr.
        /// </summary>
        static ViewMgr NewViewMgr() {
            FormsTestPlatform.Init();
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            return new ViewMgr(false);
        }

        /// <summary>A root page with a tab bar (no More tab) and a stack of popups, the current view the topmost.</summary>
        sealed class TabsPage : ContentPage, IViewHandler, IHasTab {
            /// <summary>
            /// The popup stack: ShowAsPopup pushes, ClosePopup removes the last, and
            /// CurrentPageView reads the last, so the topmost popup is the current view.
            /// </summary>
            public readonly List<View> Popups = new List<View>();
            public Task ShowAsNavPush(View pView, bool animate = true, bool ignoreTopmost = false) => Task.CompletedTask;
            public Task PopToRoot() => Task.CompletedTask;
            public Task RewindAll() => Task.CompletedTask;
            public Task ShowAsPopup(View pView, bool wrapByNav, bool animate) { Popups.Add(pView); return Task.CompletedTask; }
            public Task ClosePopup() { if (Popups.Count > 0) Popups.RemoveAt(Popups.Count - 1); return Task.CompletedTask; }
            public Task CloseAllPopup() { Popups.Clear(); return Task.CompletedTask; }
            public Task ShowAsTopmostPopup(View pView, bool wrapByNav, bool disableCloseByBackBtn, bool animate) => Task.CompletedTask;
            public Task CloseTopmostPopup(bool animate, Func<View, bool> predicate = null) => Task.CompletedTask;
            public void DoIfNotTopmostPopup(Action doF) => doF();
            public void ShowOverwrap(OverwrapContainerView cView) { }
            public Task CloseOverwrap() => Task.CompletedTask;
            public void ShowNotify(string msg, NotifyType nType) { }
            public void HideNotify() { }
            public ViewMgr ViewMgr { get; set; }
            public View CurrentPageView => Popups.LastOrDefault();
            public View CurrentPageViewExceptTopmost => Popups.LastOrDefault();
            public void Test() { }
            public bool UseMore => false;
            public string LastActiveTabKey => null;
            public void SetTabs(Tuple<TabInfo, Lazy<View[]>>[] tabs) { }
            public Task InitialSetTabCompl => Task.CompletedTask;
            public void ActivateTab(int ind, string[] navStrs = null) { }
        }

        [Fact]
        public void ClosePopupThenNavigateToATabOffTheBarShowsItInPlaceOfThePopup() {
            var vMgr = NewViewMgr();
            // Each test registers under its own VM key ("ViewMgrTestSixth" here), so registrations
            // from different tests in the static VMInfoUtil do not meet on one key.
            VMInfoUtil.registVMInfos(ListModule.OfArray(new[] {
                new VMInfo("ViewMgrTestSixth", "list", FuncConvert.FromFunc<FSharpOption<JToken>, ViewModelBase>(_ => new ListVM())) }));
            vMgr.RegistVMKeyToView(typeof(ListVM), () => new StackLayout());
            vMgr.EndRegistVMKeyToView();
            var page = new TabsPage();
            // One root page named "tabs", built by returning this test's TabsPage; the second
            // array picks "tabs" as the page to use.
            vMgr.SetPages(new[] { Tuple.Create("tabs", (Func<Page>)(() => page)) }, new Func<string>[] { () => "tabs" });
            // six tabs: the bar shows five, so the sixth opens as a popup
            vMgr.SetTabs(Enumerable.Range(1, 6).Select(i => new TabInfo { TabKey = "tab" + i, VMKey = "ViewMgrTestSixth" }).ToArray(), null, new List<TabInfoEx>(), false);
            var shown = new OtherVM();
            // The popup shown at present is bound to OtherVM; the message below is sent from that
            // view model.
            page.Popups.Add(new StackLayout { BindingContext = shown });

            // Wait blocks until the handler's task has finished, so the popup list can be read
            // right after.
            GlobalDef.msgHandlerF(Tuple.Create<object, object>(shown, ViewMessage.NewVMClosePopupThenNavigateTo(new[] { "tab6" }))).Wait();

            // One popup remains and it is ListVM's: the OtherVM popup was closed and the sixth
            // tab's view was put on the stack in its place.
            Assert.IsType<ListVM>(Assert.Single(page.Popups).BindingContext);
        }

        [Fact]
        public void ATabKeyMakesItsViewModelAndTheViewModelItsBoundView() {
            var vMgr = NewViewMgr();
            VMInfoUtil.registVMInfos(ListModule.OfArray(new[] {
                new VMInfo("ViewMgrTestList", "list", FuncConvert.FromFunc<FSharpOption<JToken>, ViewModelBase>(_ => new ListVM())) }));
            vMgr.RegistVMKeyToView(typeof(ListVM), () => new StackLayout());
            vMgr.EndRegistVMKeyToView();

            // TabInfoToVM finds the factory registered under the VMKey "ViewMgrTestList" and runs
            // it; VMToViewWithBind builds the view registered for that type and sets the model as
            // its BindingContext.
            var vm = vMgr.TabInfoToVM(new TabInfo { TabKey = "list", VMKey = "ViewMgrTestList" });
            var view = vMgr.VMToViewWithBind(vm);

            Assert.IsType<ListVM>(vm);
            Assert.IsType<StackLayout>(view);
            Assert.Same(vm, view.BindingContext);
            // A view model with no view registered shows a label naming it instead of failing.
            var unknown = Assert.IsType<Label>(vMgr.ViewFromVM(new OtherVM()));
            // The text is "unknown VM:" followed by the type's name.
            Assert.Equal("unknown VM:OtherVM", unknown.Text);
        }

        /// <summary>
        /// A view model shown as a popup or a pushed page (VMToViewWithBindAsync, which the app's view messages run
        /// on the main thread) gets its view built on that thread: a view's bindings queue their work to the main
        /// thread, so a view built on another would have its bindings applied on two threads at once.
        /// </summary>
        [Fact]
        public void AShownViewModelsViewIsBuiltOnTheThreadShowingIt() {
            var vMgr = NewViewMgr();
            System.Threading.Thread builtOn = null;
            // The builder records the thread it runs on.
            vMgr.RegistVMKeyToView(typeof(ListVM), () => { builtOn = System.Threading.Thread.CurrentThread; return new StackLayout(); });
            vMgr.EndRegistVMKeyToView();

            var vm = new ListVM();
            // Not awaited: the view must already be built when the call returns, on this thread,
            // since FormsTestPlatform runs main-thread work on its caller.
            var shown = vMgr.VMToViewWithBindAsync(vm);
            Assert.Same(System.Threading.Thread.CurrentThread, builtOn);
            // The task's result is the built view, bound to the same view model.
            Assert.Same(vm, shown.Result.BindingContext);
        }
    }
}
