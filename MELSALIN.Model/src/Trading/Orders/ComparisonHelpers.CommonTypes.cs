/*
 * Provides field-by-field ordering, hashing and equality for account attribute, position, order,
 * symbol, price and register records, plus shared alert values and wrappers for curried F#
 * functions. Each ordering is lexicographic: fields are compared in a fixed sequence and the first
 * nonzero result wins. Strings are compared ordinally, flags with false before true, enums by
 * their integer value, and option, array and tuple fields through F# generic comparison. Longer
 * orderings are split into chained methods that pass a partial result forward as previous, so a
 * chain gives the same answer as one long comparison. Hashes fold each field through Mix in a
 * fixed order, and equality checks stop at the first differing field. The internal static methods
 * each end with a Unit parameter that callers fill with null, which is how F# represents unit.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;
using BaseDef = MELSALIN.Model.BaseDef;
using CommonType = MELSALIN.Model.CommonType;

namespace Trading.Orders
{
    internal static class ComparisonHelpers
    {
        /// <summary>
        /// Shared read-only pair of button labels: Item1 is "OK" and Item2 is a Japanese label for
        /// the second button. Tuple is immutable, so every reader gets the same unchangeable
        /// instance.
        /// </summary>
        internal static readonly Tuple<string, string> ButtonLabels = new Tuple<string, string>("OK", "キャンセル");

        /// <summary>
        /// Created once, during static initialization of the class, by calling
        /// ViewInteraction.showAlert with the error text and an "OK" button. The F# async it
        /// returns runs only when a caller starts it, and the same value can be started again for
        /// each alert.
        /// </summary>
        internal static readonly FSharpAsync<Unit> RetryOrOtherAlert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");

        /// <summary>
        /// Built the same way as RetryOrOtherAlert, but from ErrorDef.errLoginInform.
        /// </summary>
        internal static readonly FSharpAsync<Unit> LoginInformAlert = ViewInteraction.showAlert(ErrorDef.errLoginInform, "OK");

        /// <summary>
        /// Mutable static int with no initializer, so it starts at 0 and is shared by all code that
        /// reads or writes it.
        /// </summary>
        internal static int Revision;

        /// <summary>
        /// Added at every Mix step, so even a field hash of 0 changes the running hash: Mix(0, 0)
        /// is this constant rather than 0.
        /// </summary>
        private const int HashMix = -1640531527;

        /// <summary>
        /// Folds one field hash into the running hash as HashMix + value + (hash &lt;&lt; 6) +
        /// (hash &gt;&gt; 2). Overflow wraps in C#'s default unchecked context, and &gt;&gt; is an
        /// arithmetic shift, so a negative hash keeps its sign in that term. Because the previous
        /// hash is shifted, order matters: Mix(Mix(0, 1), 2) and Mix(Mix(0, 2), 1) differ by 63.
        /// Example: Mix(0, 5) = -1640531527 + 5 = -1640531522.
        /// </summary>
        private static int Mix(int hash, int value)
        {
            return HashMix + (value + ((hash << 6) + (hash >> 2)));
        }

        /// <summary>
        /// A null string contributes 0; any other string uses string.GetHashCode, which .NET does
        /// not keep stable across processes, so hashes built from it hold only within one run.
        /// </summary>
        private static int HashText(string text)
        {
            return text != null ? text.GetHashCode() : 0;
        }

        /// <summary>
        /// Turns a flag into 1 or 0 so it can enter Mix as an integer.
        /// </summary>
        private static int HashFlag(bool flag)
        {
            return flag ? 1 : 0;
        }

        /// <summary>
        /// Returns only -1, 0 or 1 and compares instead of subtracting, so extreme inputs cannot
        /// overflow: CompareCode(int.MinValue, 1) gives -1, while int.MinValue - 1 would wrap to a
        /// positive number.
        /// </summary>
        private static int CompareCode(int left, int right)
        {
            if (left < right)
            {
                return -1;
            }
            return left > right ? 1 : 0;
        }

        /// <summary>
        /// Orders false before true: CompareFlag(false, true) is CompareCode(0, 1), which is -1.
        /// </summary>
        private static int CompareFlag(bool left, bool right)
        {
            return CompareCode(left ? 1 : 0, right ? 1 : 0);
        }

        /// <summary>
        /// Uses F# generic comparison with the given comparer. Under F# rules None orders before
        /// any Some, and two Some values compare their decimals, so None &lt; Some 0m &lt; Some
        /// 1.5m.
        /// </summary>
        private static int CompareOption(IComparer comp, FSharpOption<decimal> left, FSharpOption<decimal> right)
        {
            return HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, left, right);
        }

        /// <summary>
        /// Compares only the identity fields of an account attribute, from mailAddressText through
        /// divRecTypeLabel. It supplies F#'s default generic comparer for the array and option
        /// fields and is the last link of the CompareAccAttrNames chain.
        /// </summary>
        internal static int CompareAccAttrIdentity(BaseDef.AccAttr left, BaseDef.AccAttr right, Unit unitVar)
        {
            return CompareAccAttrIdentityWith(LanguagePrimitives.GenericComparer, left, right, null);
        }

        /// <summary>
        /// Continues an account-attribute comparison. A positive previous is returned untouched.
        /// Otherwise courseKind, courseDescription, sidCode and accountNumber are compared
        /// ordinally, and the identity fields decide a full tie. A previous of zero or below does
        /// not stop the chain: callers return negative results themselves and pass only 0 or 1
        /// here.
        /// </summary>
        internal static int CompareAccAttrNames(BaseDef.AccAttr left, BaseDef.AccAttr right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            // Ordinal comparison works on UTF-16 code units with no culture rules. A null string
            // sorts before any non-null one, and two nulls are equal.
            int result = string.CompareOrdinal(left.courseKind, right.courseKind);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.courseDescription, right.courseDescription);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.sidCode, right.sidCode);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.accountNumber, right.accountNumber);
            if (result != 0)
            {
                return result;
            }
            // Every name field tied, so the identity fields decide.
            return CompareAccAttrIdentity(left, right, null);
        }

        /// <summary>
        /// Third flag group of the default-comparer chain: tfxKouzaFlag, cfdKouzaFlag, then
        /// tokuteiKouzaFlag, each ordered false before true.
        /// </summary>
        internal static int CompareAccAttrFlagsHigh(BaseDef.AccAttr left, BaseDef.AccAttr right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = CompareFlag(left.tfxKouzaFlag, right.tfxKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.cfdKouzaFlag, right.cfdKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.tokuteiKouzaFlag, right.tokuteiKouzaFlag);
            // The last flag of a group splits its result. A negative value is returned here, while
            // 0 or 1 travels on as previous; the next method returns a 1 at once and continues on
            // 0. Example: left.tokuteiKouzaFlag true and right false give 1, which
            // CompareAccAttrNames hands straight back.
            if (result < 0)
            {
                return result;
            }
            return CompareAccAttrNames(left, right, result, null);
        }

        /// <summary>
        /// Second flag group: jrNisaKouzaFlag, shisuuSakimonoKouzaFlag, then isJrNisaFlag. It hands
        /// off to CompareAccAttrFlagsHigh with the same split of the last result.
        /// </summary>
        internal static int CompareAccAttrFlagsMid(BaseDef.AccAttr left, BaseDef.AccAttr right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = CompareFlag(left.jrNisaKouzaFlag, right.jrNisaKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.shisuuSakimonoKouzaFlag, right.shisuuSakimonoKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.isJrNisaFlag, right.isJrNisaFlag);
            if (result < 0)
            {
                return result;
            }
            return CompareAccAttrFlagsHigh(left, right, result, null);
        }

        /// <summary>
        /// Start of the default-comparer account-attribute chain; previous lets a caller feed in a
        /// result it already holds. It checks optionOKouzaFlag, shinyouKouzaFlag and nisaKouzaFlag,
        /// then walks FlagsMid, FlagsHigh, Names and Identity. memberCode and branchCode are not
        /// compared anywhere along this chain.
        /// </summary>
        internal static int CompareAccAttrFlagsLow(BaseDef.AccAttr left, BaseDef.AccAttr right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = CompareFlag(left.optionOKouzaFlag, right.optionOKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.shinyouKouzaFlag, right.shinyouKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.nisaKouzaFlag, right.nisaKouzaFlag);
            if (result < 0)
            {
                return result;
            }
            return CompareAccAttrFlagsMid(left, right, result, null);
        }

        /// <summary>
        /// Compares mailAddressText, the accountTypeList and deliveryTypeList arrays,
        /// lastLoginTimeOption and divRecTypeLabel, in that order. Only the array and option steps
        /// use comp; strings are always compared ordinally.
        /// </summary>
        internal static int CompareAccAttrIdentityWith(IComparer comp, BaseDef.AccAttr left, BaseDef.AccAttr right, Unit unitVar)
        {
            int result = string.CompareOrdinal(left.mailAddressText, right.mailAddressText);
            if (result != 0)
            {
                return result;
            }
            // Under F# generic comparison a null array orders before a non-null one, and two nulls
            // tie.
            result = HashCompare.GenericComparisonWithComparerIntrinsic<BaseDef.AccountType[]>(comp, left.accountTypeList, right.accountTypeList);
            if (result != 0)
            {
                return result;
            }
            result = HashCompare.GenericComparisonWithComparerIntrinsic<BaseDef.DelivT[]>(comp, left.deliveryTypeList, right.deliveryTypeList);
            if (result != 0)
            {
                return result;
            }
            // None sorts before Some; two Some strings are compared through comp.
            result = HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(comp, left.lastLoginTimeOption, right.lastLoginTimeOption);
            if (result != 0)
            {
                return result;
            }
            return string.CompareOrdinal(left.divRecTypeLabel, right.divRecTypeLabel);
        }

        /// <summary>
        /// Twin of CompareAccAttrNames that takes a comparer. The field order and the handling of
        /// previous are the same, and comp is only passed on to CompareAccAttrIdentityWith.
        /// </summary>
        internal static int CompareAccAttrNamesWith(IComparer comp, BaseDef.AccAttr left, BaseDef.AccAttr right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = string.CompareOrdinal(left.courseKind, right.courseKind);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.courseDescription, right.courseDescription);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.sidCode, right.sidCode);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.accountNumber, right.accountNumber);
            if (result != 0)
            {
                return result;
            }
            return CompareAccAttrIdentityWith(comp, left, right, null);
        }

        /// <summary>
        /// Takes no previous argument, because CompareAccAttrFlagsMidWith calls it only after its
        /// own fields tied. It orders isJrNisaFlag, tfxKouzaFlag, cfdKouzaFlag and
        /// tokuteiKouzaFlag, then splits the last result before CompareAccAttrNamesWith.
        /// </summary>
        internal static int CompareAccAttrFlagsHighWith(IComparer comp, BaseDef.AccAttr left, BaseDef.AccAttr right, Unit unitVar)
        {
            // isJrNisaFlag heads this group, while the default-comparer chain checks it at the end
            // of FlagsMid. The overall field sequence of the two chains is still the same.
            int result = CompareFlag(left.isJrNisaFlag, right.isJrNisaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.tfxKouzaFlag, right.tfxKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.cfdKouzaFlag, right.cfdKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.tokuteiKouzaFlag, right.tokuteiKouzaFlag);
            if (result < 0)
            {
                return result;
            }
            return CompareAccAttrNamesWith(comp, left, right, result, null);
        }

        /// <summary>
        /// A positive previous from CompareAccAttrWith is returned before any field is read.
        /// Otherwise nisaKouzaFlag, jrNisaKouzaFlag and shisuuSakimonoKouzaFlag are compared, and
        /// any nonzero result is returned directly.
        /// </summary>
        internal static int CompareAccAttrFlagsMidWith(IComparer comp, BaseDef.AccAttr left, BaseDef.AccAttr right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = CompareFlag(left.nisaKouzaFlag, right.nisaKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.jrNisaKouzaFlag, right.jrNisaKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.shisuuSakimonoKouzaFlag, right.shisuuSakimonoKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            // All three flags tied, so result is 0 and there is nothing to pass forward.
            return CompareAccAttrFlagsHighWith(comp, left, right, null);
        }

        /// <summary>
        /// Full ordering of two account attributes with a caller-supplied comparer. The sequence
        /// runs memberCode, branchCode, optionOKouzaFlag and shinyouKouzaFlag here, then
        /// nisaKouzaFlag through shisuuSakimonoKouzaFlag, isJrNisaFlag through tokuteiKouzaFlag,
        /// the four name fields, and finally the identity fields. Both arguments are read without a
        /// null check.
        /// </summary>
        internal static int CompareAccAttrWith(IComparer comp, BaseDef.AccAttr left, BaseDef.AccAttr right, Unit unitVar)
        {
            int result = string.CompareOrdinal(left.memberCode, right.memberCode);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.branchCode, right.branchCode);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.optionOKouzaFlag, right.optionOKouzaFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.shinyouKouzaFlag, right.shinyouKouzaFlag);
            // A negative shinyouKouzaFlag result ends the comparison here; 0 or 1 goes on as
            // previous.
            if (result < 0)
            {
                return result;
            }
            return CompareAccAttrFlagsMidWith(comp, left, right, result, null);
        }

        /// <summary>
        /// Folds all twenty fields through Mix, from divRecTypeLabel to memberCode, the reverse of
        /// the comparison order. Null strings add 0 and flags add 0 or 1. The arrays and the option
        /// are hashed by F# generic hashing with comp, so arrays with equal elements give equal
        /// hashes.
        /// </summary>
        internal static int HashAccAttr(IEqualityComparer comp, BaseDef.AccAttr value, Unit unitVar)
        {
            // Starts at 0; the first Mix already moves the value off zero because HashMix is
            // added.
            int hash = 0;
            hash = Mix(hash, HashText(value.divRecTypeLabel));
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, value.lastLoginTimeOption));
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<BaseDef.DelivT[]>(comp, value.deliveryTypeList));
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<BaseDef.AccountType[]>(comp, value.accountTypeList));
            hash = Mix(hash, HashText(value.mailAddressText));
            hash = Mix(hash, HashText(value.accountNumber));
            hash = Mix(hash, HashText(value.sidCode));
            hash = Mix(hash, HashText(value.courseDescription));
            hash = Mix(hash, HashText(value.courseKind));
            hash = Mix(hash, HashFlag(value.tokuteiKouzaFlag));
            hash = Mix(hash, HashFlag(value.cfdKouzaFlag));
            hash = Mix(hash, HashFlag(value.tfxKouzaFlag));
            hash = Mix(hash, HashFlag(value.isJrNisaFlag));
            hash = Mix(hash, HashFlag(value.shisuuSakimonoKouzaFlag));
            hash = Mix(hash, HashFlag(value.jrNisaKouzaFlag));
            hash = Mix(hash, HashFlag(value.nisaKouzaFlag));
            hash = Mix(hash, HashFlag(value.shinyouKouzaFlag));
            hash = Mix(hash, HashFlag(value.optionOKouzaFlag));
            hash = Mix(hash, HashText(value.branchCode));
            hash = Mix(hash, HashText(value.memberCode));
            return hash;
        }

        /// <summary>
        /// Checks the four name fields and the identity fields, with comp used only for the arrays
        /// and the option. string.Equals is ordinal and treats two nulls as equal. Evaluation stops
        /// at the first mismatch, so the string checks run before any array is walked.
        /// </summary>
        internal static bool EqualAccAttrIdentityWith(BaseDef.AccAttr left, BaseDef.AccAttr right, IEqualityComparer comp, Unit unitVar)
        {
            return string.Equals(left.courseKind, right.courseKind)
                && string.Equals(left.courseDescription, right.courseDescription)
                && string.Equals(left.sidCode, right.sidCode)
                && string.Equals(left.accountNumber, right.accountNumber)
                && string.Equals(left.mailAddressText, right.mailAddressText)
                && HashCompare.GenericEqualityWithComparerIntrinsic<BaseDef.AccountType[]>(comp, left.accountTypeList, right.accountTypeList)
                && HashCompare.GenericEqualityWithComparerIntrinsic<BaseDef.DelivT[]>(comp, left.deliveryTypeList, right.deliveryTypeList)
                && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, left.lastLoginTimeOption, right.lastLoginTimeOption)
                && string.Equals(left.divRecTypeLabel, right.divRecTypeLabel);
        }

        /// <summary>
        /// Puts the nine account flags in front of EqualAccAttrIdentityWith. memberCode and
        /// branchCode are not part of this check, so records that differ only there are reported
        /// equal.
        /// </summary>
        internal static bool EqualAccAttrFlagsWith(BaseDef.AccAttr left, BaseDef.AccAttr right, IEqualityComparer comp, Unit unitVar)
        {
            return left.optionOKouzaFlag == right.optionOKouzaFlag
                && left.shinyouKouzaFlag == right.shinyouKouzaFlag
                && left.nisaKouzaFlag == right.nisaKouzaFlag
                && left.jrNisaKouzaFlag == right.jrNisaKouzaFlag
                && left.shisuuSakimonoKouzaFlag == right.shisuuSakimonoKouzaFlag
                && left.isJrNisaFlag == right.isJrNisaFlag
                && left.tfxKouzaFlag == right.tfxKouzaFlag
                && left.cfdKouzaFlag == right.cfdKouzaFlag
                && left.tokuteiKouzaFlag == right.tokuteiKouzaFlag
                && EqualAccAttrIdentityWith(left, right, comp, null);
        }

        /// <summary>
        /// Version without a comparer that also checks tokuteiKouzaFlag first. The ER equality
        /// intrinsics compare arrays element by element and options by content, with no
        /// IEqualityComparer needed.
        /// </summary>
        internal static bool EqualAccAttrIdentity(BaseDef.AccAttr left, BaseDef.AccAttr right, Unit unitVar)
        {
            return left.tokuteiKouzaFlag == right.tokuteiKouzaFlag
                && string.Equals(left.courseKind, right.courseKind)
                && string.Equals(left.courseDescription, right.courseDescription)
                && string.Equals(left.sidCode, right.sidCode)
                && string.Equals(left.accountNumber, right.accountNumber)
                && string.Equals(left.mailAddressText, right.mailAddressText)
                && HashCompare.GenericEqualityERIntrinsic<BaseDef.AccountType[]>(left.accountTypeList, right.accountTypeList)
                && HashCompare.GenericEqualityERIntrinsic<BaseDef.DelivT[]>(left.deliveryTypeList, right.deliveryTypeList)
                && HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(left.lastLoginTimeOption, right.lastLoginTimeOption)
                && string.Equals(left.divRecTypeLabel, right.divRecTypeLabel);
        }

        /// <summary>
        /// Checks branchCode and eight of the flags here, and tokuteiKouzaFlag with the remaining
        /// fields in EqualAccAttrIdentity. memberCode is not among the fields compared.
        /// </summary>
        internal static bool EqualAccAttr(BaseDef.AccAttr left, BaseDef.AccAttr right, Unit unitVar)
        {
            return string.Equals(left.branchCode, right.branchCode)
                && left.optionOKouzaFlag == right.optionOKouzaFlag
                && left.shinyouKouzaFlag == right.shinyouKouzaFlag
                && left.nisaKouzaFlag == right.nisaKouzaFlag
                && left.jrNisaKouzaFlag == right.jrNisaKouzaFlag
                && left.shisuuSakimonoKouzaFlag == right.shisuuSakimonoKouzaFlag
                && left.isJrNisaFlag == right.isJrNisaFlag
                && left.tfxKouzaFlag == right.tfxKouzaFlag
                && left.cfdKouzaFlag == right.cfdKouzaFlag
                && EqualAccAttrIdentity(left, right, null);
        }

        /// <summary>
        /// Forwards to ComparePosStockDirect.
        /// </summary>
        internal static int ComparePosStock(CommonType.PosStock left, CommonType.PosStock right, Unit unitVar)
        {
            return ComparePosStockDirect(left, right, null);
        }

        /// <summary>
        /// Orders positions by fundTypeNameShort, price, leavesQty, holdQty and sellableQty.
        /// positionId, fundType and fundTypeName play no part, so positions that differ only there
        /// compare as 0.
        /// </summary>
        internal static int ComparePosStockDirect(CommonType.PosStock left, CommonType.PosStock right, Unit unitVar)
        {
            int result = string.CompareOrdinal(left.fundTypeNameShort, right.fundTypeNameShort);
            if (result != 0)
            {
                return result;
            }
            // decimal.Compare ignores scale: 1.0m and 1.00m compare as 0.
            result = decimal.Compare(left.price, right.price);
            if (result != 0)
            {
                return result;
            }
            result = decimal.Compare(left.leavesQty, right.leavesQty);
            if (result != 0)
            {
                return result;
            }
            result = decimal.Compare(left.holdQty, right.holdQty);
            if (result != 0)
            {
                return result;
            }
            return decimal.Compare(left.sellableQty, right.sellableQty);
        }

        /// <summary>
        /// Mixes the four decimal fields and then the four text fields, the reverse of the order
        /// EqualPosStock checks them. Decimals equal by value, such as 1.0m and 1.00m, hash the
        /// same, which keeps this in line with the == checks in EqualPosStock.
        /// </summary>
        internal static int HashPosStock(IEqualityComparer comp, CommonType.PosStock value, Unit unitVar)
        {
            int hash = 0;
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, value.sellableQty));
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, value.holdQty));
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, value.leavesQty));
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, value.price));
            hash = Mix(hash, HashText(value.fundTypeNameShort));
            hash = Mix(hash, HashText(value.fundTypeName));
            hash = Mix(hash, HashText(value.fundType));
            hash = Mix(hash, HashText(value.positionId));
            return hash;
        }

        /// <summary>
        /// Accepts any object. When obj is null or not a PosStock, the as cast yields null and the
        /// result is false. left is dereferenced without a check, so it must be non-null.
        /// </summary>
        internal static bool EqualPosStock(CommonType.PosStock left, object obj, Unit unitVar)
        {
            CommonType.PosStock right = obj as CommonType.PosStock;
            return right != null
                && string.Equals(left.positionId, right.positionId)
                && string.Equals(left.fundType, right.fundType)
                && string.Equals(left.fundTypeName, right.fundTypeName)
                && string.Equals(left.fundTypeNameShort, right.fundTypeNameShort)
                && left.price == right.price
                && left.leavesQty == right.leavesQty
                && left.holdQty == right.holdQty
                && left.sellableQty == right.sellableQty;
        }

        /// <summary>
        /// Forwards to CompareOrderingCoreDirect, keeping its previous-argument contract.
        /// </summary>
        internal static int CompareOrderingCore(CommonType.Ordering left, CommonType.Ordering right, int previous, Unit unitVar)
        {
            return CompareOrderingCoreDirect(left, right, previous, null);
        }

        /// <summary>
        /// Same sequence as CompareOrderingDirect without accountType, but with a previous argument
        /// in front: a positive previous returns at once. It then compares cashMargin, marginType
        /// and side by their integer enum values, followed by the core fields.
        /// </summary>
        internal static int CompareOrderingMargins(CommonType.Ordering left, CommonType.Ordering right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = CompareCode((int)left.cashMargin, (int)right.cashMargin);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode((int)left.marginType, (int)right.marginType);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode((int)left.side, (int)right.side);
            // A negative result for side returns here; 0 or 1 becomes previous for the core step,
            // which returns a 1 unchanged.
            if (result < 0)
            {
                return result;
            }
            return CompareOrderingCore(left, right, result, null);
        }

        /// <summary>
        /// Tail of an Ordering comparison: priceType by enum value, orderPrice, orderQty, and
        /// isActive with inactive before active.
        /// </summary>
        internal static int CompareOrderingCoreDirect(CommonType.Ordering left, CommonType.Ordering right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = CompareCode((int)left.priceType, (int)right.priceType);
            if (result != 0)
            {
                return result;
            }
            result = decimal.Compare(left.orderPrice, right.orderPrice);
            if (result != 0)
            {
                return result;
            }
            result = decimal.Compare(left.orderQty, right.orderQty);
            if (result != 0)
            {
                return result;
            }
            return CompareFlag(left.isActive, right.isActive);
        }

        /// <summary>
        /// Full ordering: accountType, cashMargin, marginType, side, priceType, orderPrice,
        /// orderQty, isActive. orderId is not compared, so two orders with equal values and
        /// different ids compare as 0 even though EqualOrderingDirect calls them different.
        /// </summary>
        internal static int CompareOrderingDirect(CommonType.Ordering left, CommonType.Ordering right, Unit unitVar)
        {
            // Enums are cast to int and compared through CompareCode, so the order follows their
            // numeric values, not their names.
            int result = CompareCode((int)left.accountType, (int)right.accountType);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode((int)left.cashMargin, (int)right.cashMargin);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode((int)left.marginType, (int)right.marginType);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode((int)left.side, (int)right.side);
            if (result < 0)
            {
                return result;
            }
            return CompareOrderingCoreDirect(left, right, result, null);
        }

        /// <summary>
        /// Hashes every field that EqualOrderingDirect compares, in reverse of that order; enum
        /// values enter Mix as their integer values.
        /// </summary>
        internal static int HashOrdering(IEqualityComparer comp, CommonType.Ordering value, Unit unitVar)
        {
            int hash = 0;
            hash = Mix(hash, HashFlag(value.isActive));
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, value.orderQty));
            hash = Mix(hash, HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, value.orderPrice));
            hash = Mix(hash, (int)value.priceType);
            hash = Mix(hash, (int)value.side);
            hash = Mix(hash, (int)value.marginType);
            hash = Mix(hash, (int)value.cashMargin);
            hash = Mix(hash, (int)value.accountType);
            hash = Mix(hash, HashText(value.orderId));
            return hash;
        }

        /// <summary>
        /// Compares all nine fields, orderId first; both arguments are dereferenced, so both must
        /// be non-null.
        /// </summary>
        internal static bool EqualOrderingDirect(CommonType.Ordering left, CommonType.Ordering right, Unit unitVar)
        {
            return string.Equals(left.orderId, right.orderId)
                && left.accountType == right.accountType
                && left.cashMargin == right.cashMargin
                && left.marginType == right.marginType
                && left.side == right.side
                && left.priceType == right.priceType
                && left.orderPrice == right.orderPrice
                && left.orderQty == right.orderQty
                && left.isActive == right.isActive;
        }

        /// <summary>
        /// A null right gives false without reading any field; left must still be non-null.
        /// </summary>
        internal static bool EqualOrdering(CommonType.Ordering left, CommonType.Ordering right, Unit unitVar)
        {
            return right != null && EqualOrderingDirect(left, right, null);
        }

        /// <summary>
        /// Forwards to ComparePosSumDirect.
        /// </summary>
        internal static int ComparePosSum(CommonType.PosSum left, CommonType.PosSum right, Unit unitVar)
        {
            return ComparePosSumDirect(left, right, null);
        }

        /// <summary>
        /// Orders position summaries by the integer value of marginType, then leavesQty, holdQty,
        /// totalPositionVal and dispAvg. decimal.Compare is exact and cannot overflow.
        /// </summary>
        internal static int ComparePosSumDirect(CommonType.PosSum left, CommonType.PosSum right, Unit unitVar)
        {
            int result = CompareCode((int)left.marginType, (int)right.marginType);
            if (result != 0)
            {
                return result;
            }
            result = decimal.Compare(left.leavesQty, right.leavesQty);
            if (result != 0)
            {
                return result;
            }
            result = decimal.Compare(left.holdQty, right.holdQty);
            if (result != 0)
            {
                return result;
            }
            result = decimal.Compare(left.totalPositionVal, right.totalPositionVal);
            if (result != 0)
            {
                return result;
            }
            return decimal.Compare(left.dispAvg, right.dispAvg);
        }

        /// <summary>
        /// Supplies F#'s default generic comparer to CompareSymbolInfoGroupsWith.
        /// </summary>
        internal static int CompareSymbolInfoGroups(CommonType.SymbolInfo left, CommonType.SymbolInfo right, Unit unitVar)
        {
            return CompareSymbolInfoGroupsWith(LanguagePrimitives.GenericComparer, left, right, null);
        }

        /// <summary>
        /// Supplies F#'s default generic comparer to CompareSymbolInfoCoreWith.
        /// </summary>
        internal static int CompareSymbolInfoCore(CommonType.SymbolInfo left, CommonType.SymbolInfo right, Unit unitVar)
        {
            return CompareSymbolInfoCoreWith(LanguagePrimitives.GenericComparer, left, right, null);
        }

        /// <summary>
        /// Supplies F#'s default generic comparer to the full CompareSymbolInfoWith ordering.
        /// </summary>
        internal static int CompareSymbolInfo(CommonType.SymbolInfo left, CommonType.SymbolInfo right, Unit unitVar)
        {
            return CompareSymbolInfoWith(LanguagePrimitives.GenericComparer, left, right, null);
        }

        /// <summary>
        /// Last part of a SymbolInfo ordering: exdvText, symbolCodeText and loansMarker ordinally,
        /// then the two MarginTerm arrays of marginTermPair. marginTermPair must be non-null on
        /// both sides, because its items are read without a check.
        /// </summary>
        internal static int CompareSymbolInfoGroupsWith(IComparer comp, CommonType.SymbolInfo left, CommonType.SymbolInfo right, Unit unitVar)
        {
            int result = string.CompareOrdinal(left.exdvText, right.exdvText);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.symbolCodeText, right.symbolCodeText);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.loansMarker, right.loansMarker);
            if (result != 0)
            {
                return result;
            }
            // The pair is read once into locals; Item1 decides before Item2 is looked at.
            Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> leftPair = left.marginTermPair;
            Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> rightPair = right.marginTermPair;
            result = HashCompare.GenericComparisonWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, leftPair.Item1, rightPair.Item1);
            if (result != 0)
            {
                return result;
            }
            return HashCompare.GenericComparisonWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, leftPair.Item2, rightPair.Item2);
        }

        /// <summary>
        /// Middle part of the ordering: orderDecimals, isCompliant with false first, shortSellFlag
        /// as ordinal text and temporaryPostValue, then the group fields.
        /// </summary>
        internal static int CompareSymbolInfoCoreWith(IComparer comp, CommonType.SymbolInfo left, CommonType.SymbolInfo right, Unit unitVar)
        {
            int result = CompareCode(left.orderDecimals, right.orderDecimals);
            if (result != 0)
            {
                return result;
            }
            result = CompareFlag(left.isCompliant, right.isCompliant);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.shortSellFlag, right.shortSellFlag);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode(left.temporaryPostValue, right.temporaryPostValue);
            if (result != 0)
            {
                return result;
            }
            return CompareSymbolInfoGroupsWith(comp, left, right, null);
        }

        /// <summary>
        /// Full ordering: displayName, exchangeKind by integer value, exchangeLabel and decimals,
        /// then the middle and group parts. symbolText and securityKind are not compared, though
        /// HashSymbolInfo mixes them in.
        /// </summary>
        internal static int CompareSymbolInfoWith(IComparer comp, CommonType.SymbolInfo left, CommonType.SymbolInfo right, Unit unitVar)
        {
            int result = string.CompareOrdinal(left.displayName, right.displayName);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode((int)left.exchangeKind, (int)right.exchangeKind);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.exchangeLabel, right.exchangeLabel);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode(left.decimals, right.decimals);
            if (result != 0)
            {
                return result;
            }
            return CompareSymbolInfoCoreWith(comp, left, right, null);
        }

        /// <summary>
        /// Merges the two MarginTerm array hashes into one value before the running hash starts,
        /// then mixes the remaining fields one by one, ending with securityKind.
        /// </summary>
        internal static int HashSymbolInfo(IEqualityComparer comp, CommonType.SymbolInfo value, Unit unitVar)
        {
            int hash = 0;
            Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> pair = value.marginTermPair;
            int first = HashCompare.GenericHashWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, pair.Item1);
            // (first << 5) + first is first * 33, which is then XORed with the second hash. With
            // first = 2 and second = 5 this gives 66 ^ 5 = 71.
            hash = Mix(hash, ((first << 5) + first) ^ HashCompare.GenericHashWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, pair.Item2));
            hash = Mix(hash, HashText(value.loansMarker));
            hash = Mix(hash, HashText(value.symbolCodeText));
            hash = Mix(hash, HashText(value.exdvText));
            hash = Mix(hash, value.temporaryPostValue);
            hash = Mix(hash, HashText(value.shortSellFlag));
            hash = Mix(hash, HashFlag(value.isCompliant));
            hash = Mix(hash, value.orderDecimals);
            hash = Mix(hash, value.decimals);
            hash = Mix(hash, HashText(value.exchangeLabel));
            hash = Mix(hash, (int)value.exchangeKind);
            hash = Mix(hash, HashText(value.displayName));
            hash = Mix(hash, HashText(value.symbolText));
            hash = Mix(hash, (int)value.securityKind);
            return hash;
        }

        /// <summary>
        /// Checks only isCompliant, shortSellFlag, temporaryPostValue, the three group text fields
        /// and the two MarginTerm arrays. Names, exchange fields and decimal counts are not
        /// compared.
        /// </summary>
        internal static bool EqualSymbolInfoWith(CommonType.SymbolInfo left, CommonType.SymbolInfo right, IEqualityComparer comp, Unit unitVar)
        {
            if (left.isCompliant == right.isCompliant
                && string.Equals(left.shortSellFlag, right.shortSellFlag)
                && left.temporaryPostValue == right.temporaryPostValue
                && string.Equals(left.exdvText, right.exdvText)
                && string.Equals(left.symbolCodeText, right.symbolCodeText)
                && string.Equals(left.loansMarker, right.loansMarker))
            {
                // The arrays are compared with comp, so the caller's equality rules apply to the
                // MarginTerm elements.
                Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> leftPair = left.marginTermPair;
                Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> rightPair = right.marginTermPair;
                return HashCompare.GenericEqualityWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, leftPair.Item1, rightPair.Item1)
                    && HashCompare.GenericEqualityWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, leftPair.Item2, rightPair.Item2);
            }
            // Any scalar mismatch ends here without touching marginTermPair.
            return false;
        }

        /// <summary>
        /// Version without a comparer that adds exchangeLabel, decimals and orderDecimals. It
        /// compares marginTermPair as a whole tuple with F# ER equality, which goes into both
        /// arrays element by element. displayName, exchangeKind, symbolText and securityKind are
        /// not checked.
        /// </summary>
        internal static bool EqualSymbolInfo(CommonType.SymbolInfo left, CommonType.SymbolInfo right, Unit unitVar)
        {
            return string.Equals(left.exchangeLabel, right.exchangeLabel)
                && left.decimals == right.decimals
                && left.orderDecimals == right.orderDecimals
                && left.isCompliant == right.isCompliant
                && string.Equals(left.shortSellFlag, right.shortSellFlag)
                && left.temporaryPostValue == right.temporaryPostValue
                && string.Equals(left.exdvText, right.exdvText)
                && string.Equals(left.symbolCodeText, right.symbolCodeText)
                && string.Equals(left.loansMarker, right.loansMarker)
                && HashCompare.GenericEqualityERIntrinsic<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>>(left.marginTermPair, right.marginTermPair);
        }

        /// <summary>
        /// Default-comparer entry for the price comparison, keeping the previous-argument contract.
        /// </summary>
        internal static int CompareSymbolInfoPrice(CommonType.SymbolInfoPrice left, CommonType.SymbolInfoPrice right, int previous, Unit unitVar)
        {
            return CompareSymbolInfoPriceWith(LanguagePrimitives.GenericComparer, left, right, previous, null);
        }

        /// <summary>
        /// Compares changeOption and percentageChangeOption, with None before any Some, then
        /// currentPriceStatusCode and currentPriceCompareValue as plain integers. Example: a left
        /// changeOption of None against a right of Some 0.5m gives a negative result before the
        /// second option is read.
        /// </summary>
        internal static int CompareSymbolInfoPriceWith(IComparer comp, CommonType.SymbolInfoPrice left, CommonType.SymbolInfoPrice right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = CompareOption(comp, left.changeOption, right.changeOption);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.percentageChangeOption, right.percentageChangeOption);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode(left.currentPriceStatusCode, right.currentPriceStatusCode);
            if (result != 0)
            {
                return result;
            }
            return CompareCode(left.currentPriceCompareValue, right.currentPriceCompareValue);
        }

        /// <summary>
        /// Default-comparer entry for the bid, ask, volume and SpValue part.
        /// </summary>
        internal static int CompareOhlcTail(CommonType.SymbolInfoPriceOHLC left, CommonType.SymbolInfoPriceOHLC right, Unit unitVar)
        {
            return CompareOhlcTailWith(LanguagePrimitives.GenericComparer, left, right, null);
        }

        /// <summary>
        /// A positive previous is returned before any field is read. Otherwise OpenValue,
        /// HighValue, LowValue and ClosingValue are compared with F#'s default generic comparer,
        /// and ties go on to CompareOhlcTail.
        /// </summary>
        internal static int CompareOhlc(CommonType.SymbolInfoPriceOHLC left, CommonType.SymbolInfoPriceOHLC right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            IComparer comp = LanguagePrimitives.GenericComparer;
            int result = CompareOption(comp, left.OpenValue, right.OpenValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.HighValue, right.HighValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.LowValue, right.LowValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.ClosingValue, right.ClosingValue);
            if (result != 0)
            {
                return result;
            }
            return CompareOhlcTail(left, right, null);
        }

        /// <summary>
        /// Compares BidValue, AskValue, BidVolumeValue, AskVolumeValue and SpValue as optional
        /// decimals, with None before any Some.
        /// </summary>
        internal static int CompareOhlcTailWith(IComparer comp, CommonType.SymbolInfoPriceOHLC left, CommonType.SymbolInfoPriceOHLC right, Unit unitVar)
        {
            int result = CompareOption(comp, left.BidValue, right.BidValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.AskValue, right.AskValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.BidVolumeValue, right.BidVolumeValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.AskVolumeValue, right.AskVolumeValue);
            if (result != 0)
            {
                return result;
            }
            return CompareOption(comp, left.SpValue, right.SpValue);
        }

        /// <summary>
        /// Same order as CompareOhlc, but every step, the tail included, uses the supplied
        /// comparer.
        /// </summary>
        internal static int CompareOhlcWith(IComparer comp, CommonType.SymbolInfoPriceOHLC left, CommonType.SymbolInfoPriceOHLC right, int previous, Unit unitVar)
        {
            if (previous > 0)
            {
                return previous;
            }
            int result = CompareOption(comp, left.OpenValue, right.OpenValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.HighValue, right.HighValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.LowValue, right.LowValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareOption(comp, left.ClosingValue, right.ClosingValue);
            if (result != 0)
            {
                return result;
            }
            return CompareOhlcTailWith(comp, left, right, null);
        }

        /// <summary>
        /// Checks HighValue through SpValue with comp; two None values are equal, and None never
        /// equals Some 0m. OpenValue is not among the compared fields, so records that differ only
        /// there are reported equal.
        /// </summary>
        internal static bool EqualOhlc(CommonType.SymbolInfoPriceOHLC left, CommonType.SymbolInfoPriceOHLC right, IEqualityComparer comp, Unit unitVar)
        {
            return HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, left.HighValue, right.HighValue)
                && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, left.LowValue, right.LowValue)
                && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, left.ClosingValue, right.ClosingValue)
                && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, left.BidValue, right.BidValue)
                && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, left.AskValue, right.AskValue)
                && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, left.BidVolumeValue, right.BidVolumeValue)
                && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, left.AskVolumeValue, right.AskVolumeValue)
                && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, left.SpValue, right.SpValue);
        }

        /// <summary>
        /// Forwards to CompareRegisterItemDirect.
        /// </summary>
        internal static int CompareRegisterItem(CommonType.RegisterItem left, CommonType.RegisterItem right, Unit unitVar)
        {
            return CompareRegisterItemDirect(left, right, null);
        }

        /// <summary>
        /// Orders by SymbolText, SymbolCodeText, SymbolNameText, the integer value of ExchangeValue
        /// and ExchangeNameText. SecurityTypeValue is left out, though HashRegisterItem mixes it
        /// in.
        /// </summary>
        internal static int CompareRegisterItemDirect(CommonType.RegisterItem left, CommonType.RegisterItem right, Unit unitVar)
        {
            int result = string.CompareOrdinal(left.SymbolText, right.SymbolText);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.SymbolCodeText, right.SymbolCodeText);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(left.SymbolNameText, right.SymbolNameText);
            if (result != 0)
            {
                return result;
            }
            result = CompareCode((int)left.ExchangeValue, (int)right.ExchangeValue);
            if (result != 0)
            {
                return result;
            }
            return string.CompareOrdinal(left.ExchangeNameText, right.ExchangeNameText);
        }

        /// <summary>
        /// Mixes six fields, from ExchangeNameText to SecurityTypeValue. No comparer is needed
        /// because none of them are arrays or options.
        /// </summary>
        internal static int HashRegisterItem(CommonType.RegisterItem value, Unit unitVar)
        {
            int hash = 0;
            hash = Mix(hash, HashText(value.ExchangeNameText));
            hash = Mix(hash, (int)value.ExchangeValue);
            hash = Mix(hash, HashText(value.SymbolNameText));
            hash = Mix(hash, HashText(value.SymbolCodeText));
            hash = Mix(hash, HashText(value.SymbolText));
            hash = Mix(hash, (int)value.SecurityTypeValue);
            return hash;
        }

        /// <summary>
        /// F# function object for int -&gt; string that forwards each call to Inner unchanged;
        /// StringIntFormatter wraps its result in this type. [Serializable] lets an instance be
        /// serialized only if Inner can be serialized too.
        /// </summary>
        [Serializable]
        internal sealed class IntFormatter : FSharpFunc<int, string>
        {
            public FSharpFunc<int, string> Inner;

            /// <summary>
            /// DebuggerNonUserCode marks this constructor as non-user code, so debugger stepping
            /// with Just My Code passes over it.
            /// </summary>
            [DebuggerNonUserCode]
            internal IntFormatter(FSharpFunc<int, string> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// Calls the wrapped function with the same argument and returns its string.
            /// </summary>
            public override string Invoke(int arg30)
            {
                return this.Inner.Invoke(arg30);
            }
        }

        /// <summary>
        /// Function object for string -&gt; int -&gt; string. Applying a string calls Inner with it
        /// and wraps the returned int -&gt; string function in an IntFormatter, so each partial
        /// application yields another wrapper.
        /// </summary>
        [Serializable]
        internal sealed class StringIntFormatter : FSharpFunc<string, FSharpFunc<int, string>>
        {
            public FSharpFunc<string, FSharpFunc<int, string>> Inner;

            [DebuggerNonUserCode]
            internal StringIntFormatter(FSharpFunc<string, FSharpFunc<int, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, string> Invoke(string arg20)
            {
                // Inner runs as soon as the string is supplied, before any int arrives, so
                // anything it does per string happens at this step.
                FSharpFunc<int, string> closure = this.Inner.Invoke(arg20);
                return new ComparisonHelpers.IntFormatter(closure);
            }
        }

        /// <summary>
        /// Outermost wrapper for int -&gt; string -&gt; int -&gt; string.
        /// f.Invoke(a).Invoke(s).Invoke(b) passes through IntStringIntFormatter, StringIntFormatter
        /// and IntFormatter in turn and returns Inner's final string.
        /// </summary>
        [Serializable]
        internal sealed class IntStringIntFormatter : FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>
        {
            public FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> Inner;

            [DebuggerNonUserCode]
            internal IntStringIntFormatter(FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<int, string>> Invoke(int arg10)
            {
                // The inner function is applied to the first int now, and its result is wrapped so
                // the next argument also goes through a wrapper.
                FSharpFunc<string, FSharpFunc<int, string>> closure = this.Inner.Invoke(arg10);
                return new ComparisonHelpers.StringIntFormatter(closure);
            }
        }

        /// <summary>
        /// Forwards an AccAttr to Inner and returns the resulting string; StringAccAttrFormatter
        /// produces instances of this type.
        /// </summary>
        [Serializable]
        internal sealed class AccAttrFormatter : FSharpFunc<BaseDef.AccAttr, string>
        {
            public FSharpFunc<BaseDef.AccAttr, string> Inner;

            [DebuggerNonUserCode]
            internal AccAttrFormatter(FSharpFunc<BaseDef.AccAttr, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(BaseDef.AccAttr arg20)
            {
                return this.Inner.Invoke(arg20);
            }
        }

        /// <summary>
        /// Function object for string -&gt; AccAttr -&gt; string. The string goes to Inner at once,
        /// and the one-argument function that comes back is wrapped in an AccAttrFormatter.
        /// </summary>
        [Serializable]
        internal sealed class StringAccAttrFormatter : FSharpFunc<string, FSharpFunc<BaseDef.AccAttr, string>>
        {
            public FSharpFunc<string, FSharpFunc<BaseDef.AccAttr, string>> Inner;

            [DebuggerNonUserCode]
            internal StringAccAttrFormatter(FSharpFunc<string, FSharpFunc<BaseDef.AccAttr, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<BaseDef.AccAttr, string> Invoke(string arg10)
            {
                FSharpFunc<BaseDef.AccAttr, string> closure = this.Inner.Invoke(arg10);
                return new ComparisonHelpers.AccAttrFormatter(closure);
            }
        }
    }
}
