/*
 * Defines an immutable record of five display strings for one symbol-list entry, with structural
 * equality, ordering and hashing, and a cell view model that merges such a record with a
 * SymbolListItem. Equality compares the five strings in a fixed order (name, tradable value,
 * _haitouRimawari, colour, code) and stops at the first difference. Comparison and hashing are
 * handed to SymbolListHelpers. The cell copies name and colour into fields and wraps two values in
 * Subjects for binding. It rebuilds the SymbolListItem with the record's code and name in place of
 * the item's own. Its command opens a symbol-detail popup through the message function supplied at
 * construction and logs any exception instead of letting it escape.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using MELSALIN.Model.Core;
using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.SymbolList;
using App.OrderFlow;

namespace ElnoRex.FS
{
    /// <summary>
    /// All fields are readonly and set only in the constructor, so equality and the hash stay
    /// stable while an instance is used as a key.
    /// </summary>
    [Serializable()]
    public sealed class SymbolListItemEx : IEquatable<SymbolListItemEx>, IStructuralEquatable, IComparable<SymbolListItemEx>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _symbolName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _ezTradableValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _haitouRimawari;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _color;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _symbolCode;

        public string SymbolName => _symbolName;

        public string EzTradableValue => _ezTradableValue;

        public string HaitouRimawari => _haitouRimawari;
        public string Color => _color;
        public string SymbolCode => _symbolCode;

        public SymbolListItemEx(string symbolName, string ezTradableValue, string haitouRimawari, string color, string symbolCode)
        {
            _symbolName = symbolName;
            _ezTradableValue = ezTradableValue;
            _haitouRimawari = haitouRimawari;
            _color = color;
            _symbolCode = symbolCode;
        }

        public override string ToString()
        {
            // Uses F#'s %+A structural printer, so the text shows the field values rather than
            // just the type name.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SymbolListItemEx, string>, Unit, string, string, SymbolListItemEx>("%+A")).Invoke(this);
        }

        public int CompareTo(SymbolListItemEx obj)
        {
            // A null argument sorts before any instance, so x.CompareTo(null) gives 1; otherwise
            // SymbolListHelpers decides.
            return (this == null) ? ((obj == null) ? 0 : (-1)) : ((obj == null) ? 1 : SymbolListHelpers.CompareSymbolsWithComparer(this, obj, null));
        }

        public int CompareTo(object obj)
        {
            // An argument of another non-null type fails the cast with InvalidCastException; a
            // null argument casts to null and gives 1.
            return CompareTo((SymbolListItemEx)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            SymbolListItemEx symbolListItemEx = (SymbolListItemEx)obj;
            // The IComparer passed in is not used; the ordinal helper is called with null instead.
            return (this == null) ? (((SymbolListItemEx)obj == null) ? 0 : (-1)) : (((SymbolListItemEx)obj == null) ? 1 : SymbolListHelpers.CompareSymbolsOrdinal(this, symbolListItemEx, null));
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The comparer argument is ignored, so the parameterless GetHashCode, which routes
            // here, yields the same value.
            return (this == null) ? 0 : SymbolListHelpers.HashSymbol(this, null);
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
            {
                return obj == null;
            }
            if (!(obj is SymbolListItemEx symbolListItemEx))
            {
                return false;
            }
            // string.Equals(string, string) is ordinal and case-sensitive, and two nulls count as
            // equal. For example, ("A","1",…) against ("A","2",…) fails on the second field
            // without reading the rest.
            bool condition = !string.Equals(_symbolName, symbolListItemEx._symbolName);
            SymbolListItemEx symbolListItemEx2 = this;
            if (!condition)
            {
                condition = !string.Equals(symbolListItemEx2._ezTradableValue, symbolListItemEx._ezTradableValue);
                symbolListItemEx2 = this;
                if (!condition)
                {
                    condition = !string.Equals(symbolListItemEx2._haitouRimawari, symbolListItemEx._haitouRimawari);
                    symbolListItemEx2 = this;
                    if (!condition)
                    {
                        condition = !string.Equals(symbolListItemEx2._color, symbolListItemEx._color);
                        symbolListItemEx2 = this;
                        // Reached only when the first four fields match, so the result depends on
                        // the code alone.
                        return !condition && string.Equals(symbolListItemEx2._symbolCode, symbolListItemEx._symbolCode);
                    }
                }
            }
            return false;
        }

        public bool Equals(SymbolListItemEx obj)
        {
            if (this == null)
            {
                return obj == null;
            }
            // Unlike the object overload, no type test is needed; null is the only early exit.
            if (obj == null)
            {
                return false;
            }
            bool condition = !string.Equals(_symbolName, obj._symbolName);
            SymbolListItemEx symbolListItemEx = this;
            if (!condition)
            {
                condition = !string.Equals(symbolListItemEx._ezTradableValue, obj._ezTradableValue);
                symbolListItemEx = this;
                if (!condition)
                {
                    condition = !string.Equals(symbolListItemEx._haitouRimawari, obj._haitouRimawari);
                    symbolListItemEx = this;
                    if (!condition)
                    {
                        condition = !string.Equals(symbolListItemEx._color, obj._color);
                        symbolListItemEx = this;
                        return !condition && string.Equals(symbolListItemEx._symbolCode, obj._symbolCode);
                    }
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            // Null or any other type gives false; otherwise the typed overload performs the
            // field-by-field check.
            return obj is SymbolListItemEx symbolListItemEx && Equals(symbolListItemEx);
        }
    }

    [Serializable()]
    public class SimpleSymbolListCellVM : ViewModelBase
    {
        /// <summary>
        /// Function that posts view messages to the host; toSymbolDetail uses it to open the detail
        /// popup.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> vMsgF;

        internal string symbolName;
        internal int securityType;
        internal string color;


        internal Subject<string> _ezTradableValueSub;
        internal Subject<string> _haitouRimawariSub;
        /// <summary>
        /// A rebuilt copy, not the item passed to the constructor; OrgItem and Ticket expose this
        /// copy.
        /// </summary>
        internal SymbolListItem _item;

        /// <summary>A cell for one sheet item, with the code, name, values and colour the search returned for it.</summary>
        internal SimpleSymbolListCellVM(FSharpFunc<ViewMessage, Unit> vMsgF, SymbolListItem item, SymbolListItemEx ex)
        {
            this.vMsgF = vMsgF;
            symbolName = ex.SymbolName;
            // Stored as int so SecurityType can be bound without the enum type.
            securityType = (int)item.SecT;
            color = ex.Color;
            // Seeded with the search values; the shown text can be changed later through these
            // Subjects without replacing the cell.
            _ezTradableValueSub = new Subject<string>(ex.EzTradableValue);
            _haitouRimawariSub = new Subject<string>(ex.HaitouRimawari);
            // No, SecT, Symbol, Exchange and ExchangeName come from item; SymbolCode and
            // SymbolName come from ex, so the record's values win over the item's for those two.
            _item = new SymbolListItem(item.No, item.SecT, item.Symbol, ex.SymbolCode, ex.SymbolName, item.Exchange, item.ExchangeName);
        }

        public int No => _item.No;

        public string SymbolName => symbolName;

        public int SecurityType => securityType;

        public Subject<string> EzTradableValueSub => _ezTradableValueSub;

        public Subject<string> HaitouRimawariSub => _haitouRimawariSub;

        public SymbolListItem OrgItem => _item;

        public Ticket Ticket => _item.Ticket;

        public string Color => color;

        /// <summary>
        /// A new command object is created each time the property is read.
        /// </summary>
        public ICommand ToSymbolDetailCmd => VmUtil.toEverCmd(new SymbolListHelpers.CellToDetailCallback(this));

        internal void toSymbolDetail()
        {
            try
            {
                // The detail view model takes its identifiers from the rebuilt _item, with the
                // exchange string converted by sToEx, and its display name from the symbolName
                // field.
                vMsgF.Invoke(ViewMessage.NewVMShowAsPopup2(new SimpleSymbolDetailVM(_item.SecT, _item.Symbol, _item.SymbolCode, ModelCommonUtil.sToEx(_item.Exchange), symbolName), false, true));
            }
            catch (Exception ex)
            {
                // Any exception from building the detail view model or posting the message is
                // logged at error level as full text and swallowed, so the command returns
                // normally.
                Log.logF.Invoke(Log.LogType.LTERR).Invoke(ex.ToString());
            }
        }
    }
}
