using System;
using MELSALIN.Model.Core;
using Microsoft.FSharp.Core;

// Types the model's files use and that stand nowhere in the parts, written from their callers.
namespace MELSALIN.Model
{
    /// <summary>
    /// The kinds of changed-symbol lists; ChangedSymbolVMBase.apiTtoApi maps each to its endpoint.
    /// </summary>
    [Serializable]
    public enum ChgSymApiT
    {
        IPO,
        ExTran,
        Finance,
        Stable,
        Mergered,
        Capital,
        ChangedUnit,
        Listing,
        ListSuspension,
        ListDelay,
        BizName,
        Delist,
        Supervis,
        CodeChange,
        SpinOff,
        DivStocks,
        NewMergered
    }

    /// <summary>Background of a board row's price cells: none, quote side, or own order side.</summary>
    [Serializable]
    public enum BoardCellBk
    {
        NoneBk,
        BuyBk,
        SellBk,
        BuyOrderBk,
        SellOrderBk
    }

    /// <summary>Which notices the information screen lists.</summary>
    [Serializable]
    public enum AllOrIndividual
    {
        All,
        Individual
    }

    /// <summary>
    /// How dividends are received; sent to the server as its integer. None means no type chosen
    /// (DividedReceiveSettingVM.setReq then sends nothing).
    /// </summary>
    [Serializable]
    public enum DividedReceiveType
    {
        None = 0
    }

    public static partial class ModelCommonUtil
    {
        /// <summary>
        /// How showNotReadDocAlert tells of unread documents: the plain alert, or a web view built
        /// by the app's factory from the documents' URL.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ShowNotReadDocMode
        {
            internal ShowNotReadDocMode()
            {
            }

            public static ShowNotReadDocMode SNRDAlert { get; } = new _SNRDAlert();

            public static ShowNotReadDocMode NewSNRDWebView(Func<string, ViewModelBase> item)
            {
                return new SNRDWebView(item);
            }

            internal sealed class _SNRDAlert : ShowNotReadDocMode
            {
            }

            public sealed class SNRDWebView : ShowNotReadDocMode
            {
                internal readonly Func<string, ViewModelBase> item;

                internal SNRDWebView(Func<string, ViewModelBase> item)
                {
                    this.item = item;
                }

                public Func<string, ViewModelBase> Item => this.item;
            }
        }
    }
}
