using AppCommon;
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
        sealed class ListVM : ViewModelBase { }
        sealed class OtherVM : ViewModelBase { }

        static ViewMgr NewViewMgr() {
            FormsTestPlatform.Init();
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            return new ViewMgr(false);
        }

        [Fact]
        public void ATabKeyMakesItsViewModelAndTheViewModelItsBoundView() {
            var vMgr = NewViewMgr();
            VMInfoUtil.registVMInfos(ListModule.OfArray(new[] {
                new VMInfo("ViewMgrTestList", "list", FuncConvert.FromFunc<FSharpOption<JToken>, ViewModelBase>(_ => new ListVM())) }));
            vMgr.RegistVMKeyToView(typeof(ListVM), () => new StackLayout());
            vMgr.EndRegistVMKeyToView();

            var vm = vMgr.TabInfoToVM(new TabInfo { TabKey = "list", VMKey = "ViewMgrTestList" });
            var view = vMgr.VMToViewWithBind(vm);

            Assert.IsType<ListVM>(vm);
            Assert.IsType<StackLayout>(view);
            Assert.Same(vm, view.BindingContext);
            // A view model with no view registered shows a label naming it instead of failing.
            var unknown = Assert.IsType<Label>(vMgr.ViewFromVM(new OtherVM()));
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
            vMgr.RegistVMKeyToView(typeof(ListVM), () => { builtOn = System.Threading.Thread.CurrentThread; return new StackLayout(); });
            vMgr.EndRegistVMKeyToView();

            var vm = new ListVM();
            var shown = vMgr.VMToViewWithBindAsync(vm);
            Assert.Same(System.Threading.Thread.CurrentThread, builtOn);
            Assert.Same(vm, shown.Result.BindingContext);
        }
    }
}
