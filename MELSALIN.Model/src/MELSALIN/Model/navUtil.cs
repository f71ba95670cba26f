/*
 * Holds navigation and device hooks as static delegate properties that a host assigns at startup,
 * plus a two-case comparable tag type. Each settable hook's default throws, so calling it before
 * it is assigned raises an exception. openURLByBrowser cannot be reassigned, but it forwards to
 * openURLByBrowserWithOption, which is read at call time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    public static class navUtil
    {
        public static Func<BaseDef.SecT, string, BaseDef.ExchangeCode, string, FSharpOption<string>, Core.ViewModelBase> getSymbolDetailVM { get; set; } =
            (secType, code, exchange, name, option) =>
                throw new Exception("");

        public static Func<IEnumerable<Tuple<string, string, string, string, string, string>>, bool, Core.ViewModelBase> getSymbolListRegisterVM { get; set; } =
            (symbols, flag) =>
                throw new Exception("");

        public static Func<BaseDef.Ticket, bool, Core.ViewModelBase> getSymbolListRegisterVMForTicket { get; set; } =
            (ticket, flag) =>
                throw new Exception("");

        public static Action<string[]> navigateTo { get; set; } =
            strVals =>
                throw new Exception("");

        public static CommonUtil.OpenUrlOption openUrlOptionEmpty { get; } = new CommonUtil.OpenUrlOption(null, false);

        public static Action<string, CommonUtil.OpenUrlOption> openURLByBrowserWithOption { get; set; } =
            (url, option) =>
                throw new Exception("openURLByBrowser: Need to implement!!");

        /// <summary>
        /// The property is read on every call, so assigning openURLByBrowserWithOption later also
        /// changes what this hook does; it always passes openUrlOptionEmpty.
        /// </summary>
        public static Action<string> openURLByBrowser { get; } =
            url =>
                openURLByBrowserWithOption(url, openUrlOptionEmpty);

        public static Action<string> openAppStoreURL { get; set; } =
            url =>
                throw new Exception("openAppStoreURL: Need to implement!!");

        public static Func<bool> callPhoneDialogShown { get; set; } =
            () =>
                throw new Exception("callPhoneDialogShown: Need to implement!!");

        public static Func<string, bool> callPhone { get; set; } =
            telno =>
                throw new Exception("callPhone: Need to implement!!");

        public static Func<int, int, bool> showRequestReview { get; set; } =
            (frequency, interval) =>
                throw new Exception("showRequestReview: Need to implement!!");

        /// <summary>
        /// Two-valued union: each case is a single shared instance picked by tag, 0 for Repalce and
        /// 1 for Cancel. Equality, hashing and ordering all go by that tag.
        /// </summary>
        [Serializable]
        public sealed class ReplaceOrCancelType : IEquatable<ReplaceOrCancelType>, IStructuralEquatable, IComparable<ReplaceOrCancelType>, IComparable, IStructuralComparable
        {
            private readonly int _tag;
            private static readonly ReplaceOrCancelType _unique_Repalce = new ReplaceOrCancelType(0);
            private static readonly ReplaceOrCancelType _unique_Cancel = new ReplaceOrCancelType(1);

            /// <summary>
            /// Internal, so code outside the assembly reaches instances only through Repalce and
            /// Cancel.
            /// </summary>
            internal ReplaceOrCancelType(int tag)
            {
                _tag = tag;
            }

            public static ReplaceOrCancelType Repalce => _unique_Repalce;

            public bool IsRepalce => Tag == 0;

            public static ReplaceOrCancelType Cancel => _unique_Cancel;

            public bool IsCancel => Tag == 1;

            public int Tag => _tag;

            /// <summary>
            /// Any tag other than 0 prints as Cancel.
            /// </summary>
            public override string ToString() => IsRepalce ? "Repalce" : "Cancel";

            /// <summary>
            /// The tag difference orders Repalce before Cancel: Repalce.CompareTo(Cancel) gives 0 -
            /// 1 = -1. Any instance compares greater than null.
            /// </summary>
            public int CompareTo(ReplaceOrCancelType obj) => obj == null ? 1 : _tag - obj._tag;

            public int CompareTo(object obj) => CompareTo((ReplaceOrCancelType)obj);

            /// <summary>
            /// The comparer argument is ignored; the result is the same tag subtraction.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) => CompareTo((ReplaceOrCancelType)obj);

            public int GetHashCode(IEqualityComparer comp) => _tag;

            public override int GetHashCode() => _tag;

            /// <summary>
            /// Returns false for null or for objects of another type rather than throwing; the
            /// comparer is ignored.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => obj is ReplaceOrCancelType other && _tag == other._tag;

            public bool Equals(ReplaceOrCancelType obj) => obj != null && _tag == obj._tag;

            public override bool Equals(object obj) => obj is ReplaceOrCancelType other && Equals(other);
        }
    }
}
