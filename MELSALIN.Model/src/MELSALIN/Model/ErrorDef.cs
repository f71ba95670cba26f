using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// Error texts shown in alerts. The app sets its own wording at start (App.DefineStr, "エラー定義");
    /// until then these defaults stand.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ErrorDef
    {
        public static string errInputPass = "暗証番号を入力してください。";

        public static string errInputLoginAccOrPass = "口座番号または暗証番号が異なります。";

        public static string errRetryOrOther = "エラーが発生しました。再試行しても解消されない場合はアプリを終了して再度お試しください。";

        public static string errLoginInform = "再度ログインしてください。";

        public static string okBtnS = "OK";

        /// <summary>
        /// The server's description when it sent one, else the generic retry text.
        /// </summary>
        public static string descOr(FSharpOption<string> desc)
        {
            return desc != null ? desc.Value : errRetryOrOther;
        }
    }
}
