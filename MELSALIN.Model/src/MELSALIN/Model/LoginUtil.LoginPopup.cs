using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    public static partial class LoginUtil
    {
        /// <summary>
        /// Opens the login screen as a popup from vm (the "ログイン" buttons of the screens that need
        /// a login and the hamburger menu call it and start it as a task): it posts the popup request as vm's screen would, with a LoginVM made
        /// for a popup.
        /// </summary>
        public static FSharpAsync<Unit> showLoginVMAsPopup<a>(a vm) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                GlobalDef.postVMsg<a, ViewMessage>(vm, ViewMessage.NewVMShowAsPopup(toLoginVM(true)));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }));
    }
}
