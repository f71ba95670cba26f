/*
 * A serializable view model that holds only a label. New builds it from optional saved JSON, and
 * Serialize records it under the key MvxVCont3 with a body stamped with the current time.
 */
using System;

using MELSALIN.Common;

using Newtonsoft.Json.Linq;

using Microsoft.FSharp.Core;

namespace MELSALIN.Model.Core
{
    // Mutable for ViewModel, because SerializableAttribute
    [Serializable]
    public class MvxVCont3VM : ViewModelBase
    {
        string label;

        public MvxVCont3VM(string label)
        {
            this.label = label;
        }

        /// <summary>
        /// Builds the page from its saved state; with none the label is "-".
        /// </summary>
        public static ViewModelBase New(FSharpOption<JToken> jtOpt)
        {
            // A null option is F# None; otherwise the token's ToString text becomes the label.
            var s = jtOpt != null ? jtOpt.Value.ToString() : "-";
            return new MvxVCont3VM(s);
        }
        #region コンテンツ切り替え時のシリアライズ・デシリアライズ
        /// <summary>
        /// Declared with new, so a call made through a ViewModelBase reference runs the base method
        /// instead.
        /// </summary>
        public new FSharpOption<Tuple<string, string>> Serialize()
        {
            return FSharpOption<Tuple<string, string>>.Some(
                new Tuple<string, string>(
                "MvxVCont3",
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                      new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("{\"now\":\"Cont3-%s\"}"))
                      .Invoke(DateTime.Now.ToString())));
        }
        #endregion
    }
}
