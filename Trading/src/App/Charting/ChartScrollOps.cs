/*
 * Gives the ChartScrollType cases (CSTWhole with four doubles, CSTFrom and CSTTo with three,
 * CSTPage with a boolean, and a fieldless tag 4) their ordering, hashing and equality, and
 * supplies the closures a chart scroll strip uses to draw itself and follow a drag. Ordering
 * compares tags first and then fields in order, and each ordering method has a twin that passes a
 * caller's comparer down to its NaN fallback. The two equality variants differ only on NaN.
 * Drawing thins the main data to one point per pixel column through BuildPointsFold, maps it with
 * PointMapper and ToUIY, then draws the thumb with RenderClosure. A pan builds a PanMoveHandler
 * per move from a fixed start viewport, and PanEndHandler clears the changing flag.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Trading.Chart;
using static Trading.Chart.BaseTypes;
using static Trading.Chart.ChartScrollType;

namespace App.Charting {
    static partial class ChartScrollOps {
        /// <summary>
        /// Only items 2 to 4 are compared here, because CompareScrollType has already decided
        /// item1.
        /// </summary>
        internal static int CompareWhole(ChartScrollType.CSTWhole thisCast, ChartScrollType.CSTWhole objCast, Unit unitVar) {
            // The comparer fetched here is used only in the final else branch, when NaN leaves <,
            // > and == all false; ordinary numbers are settled by the three direct tests.
            System.Collections.IComparer comparer = LanguagePrimitives.GenericComparer;
            double left = thisCast.item2;
            double right = objCast.item2;
            int result;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
            }
            // A nonzero result ends the comparison at this field, and only a tie moves on to
            // item3, so later fields act purely as tie-breakers. Example: item2 values 2 and 5
            // return -1 whatever item3 and item4 hold.
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            // The same GenericComparer is fetched again for the item3 step; it matters only if
            // item3 involves NaN.
            comparer = LanguagePrimitives.GenericComparer;
            left = thisCast.item3;
            right = objCast.item3;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            comparer = LanguagePrimitives.GenericComparer;
            left = thisCast.item4;
            right = objCast.item4;
            // item4 is the last field, so each outcome returns at once instead of being stored in
            // result.
            if (left < right) {
                return -1;
            }
            if (left > right) {
                return 1;
            }
            if (left == right) {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
        }

        /// <summary>
        /// Orders two CSTFrom values by item1, then item2, then item3, returning at the first
        /// difference. Unlike CompareWhole it receives the union values and casts them itself, so
        /// both arguments must already be the From case; CompareScrollType checks that the tags
        /// match before calling.
        /// </summary>
        internal static int CompareFrom(ChartScrollType @this, ChartScrollType obj, Unit unitVar) {
            ChartScrollType.CSTFrom thisFrom = (CSTFrom)(@this);
            ChartScrollType.CSTFrom objFrom = (CSTFrom)(obj);
            System.Collections.IComparer comparer = LanguagePrimitives.GenericComparer;
            double left = thisFrom.item1;
            double right = objFrom.item1;
            int result;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
            }
            // A decided item1 ends the call: item1 values 3 and 7 give -1 without reading item2 or
            // item3.
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            comparer = LanguagePrimitives.GenericComparer;
            left = thisFrom.item2;
            right = objFrom.item2;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            // item3 is the final tie-breaker; when all three fields are equal the method returns
            // 0.
            comparer = LanguagePrimitives.GenericComparer;
            left = thisFrom.item3;
            right = objFrom.item3;
            if (left < right) {
                return -1;
            }
            if (left > right) {
                return 1;
            }
            if (left == right) {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
        }

        /// <summary>
        /// Applies the same three-field ordering as CompareFrom to the CSTTo case; the casts
        /// require both arguments to be that case.
        /// </summary>
        internal static int CompareTo(ChartScrollType @this, ChartScrollType obj, Unit unitVar) {
            ChartScrollType.CSTTo thisTo = (CSTTo)(@this);
            ChartScrollType.CSTTo objTo = (CSTTo)(obj);
            System.Collections.IComparer comparer = LanguagePrimitives.GenericComparer;
            double left = thisTo.item1;
            double right = objTo.item1;
            int result;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
            }
            // The first differing field decides, so later fields matter only when item1 ties.
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            comparer = LanguagePrimitives.GenericComparer;
            left = thisTo.item2;
            right = objTo.item2;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            // When item1 and item2 tie, item3 alone decides, and full equality gives 0.
            comparer = LanguagePrimitives.GenericComparer;
            left = thisTo.item3;
            right = objTo.item3;
            if (left < right) {
                return -1;
            }
            if (left > right) {
                return 1;
            }
            if (left == right) {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
        }

        /// <summary>
        /// Different cases are ordered by tag difference, so a lower tag always sorts first. Within
        /// the same case, fields are compared in order: item1 first, then the remaining items. Tag
        /// 4 has no fields, so two such values compare equal.
        /// </summary>
        internal static int CompareScrollType(ChartScrollType @this, ChartScrollType obj, Unit unitVar) {
            // The raw _tag values decide whether the two cases match. Only when they do does the
            // switch on Tag pick a comparison for that case.
            int thisTag = @this._tag;
            int objTag = obj._tag;
            if (thisTag == objTag) {
                // Tag 0 compares item1 inline and hands items 2 to 4 to CompareWhole. Tags 1 and 2
                // delegate entirely, tag 3 compares its boolean, and any other tag leaves the
                // switch and returns 0.
                switch (@this.Tag) {
                case 0:
                    var thisWhole = (CSTWhole)(@this);
                    var objWhole = (CSTWhole)(obj);
                    System.Collections.IComparer comparer = LanguagePrimitives.GenericComparer;
                    double left = thisWhole.item1;
                    double right = objWhole.item1;
                    int result;
                    if (left < right) {
                        result = -1;
                    } else if (left > right) {
                        result = 1;
                    } else if (left == right) {
                        result = 0;
                    } else {
                        // This branch is reached only when a comparison involves NaN, because none
                        // of <, > or == holds then. The generic comparer decides how NaN is
                        // ordered.
                        result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, left, right);
                    }
                    if (result < 0) {
                        return result;
                    }
                    if (result > 0) {
                        return result;
                    }
                    // Reached only when item1 ties. Example: Whole(1,2,3,4) against Whole(1,2,5,0)
                    // ties on item1 and item2, then item3 gives 3 < 5 and the result is -1, so
                    // item4 is never read.
                    return CompareWhole(thisWhole, objWhole, null);
                case 1:
                    return CompareFrom(@this, obj, null);
                case 2:
                    return CompareTo(@this, obj, null);
                case 3:
                    var thisPage = (CSTPage)(@this);
                    var objPage = (CSTPage)(obj);
                    bool thisItem = thisPage.item;
                    bool objItem = objPage.item;
                    // For the page case, false sorts before true.
                    if ((thisItem ? 1 : 0) < (objItem ? 1 : 0)) {
                        return -1;
                    }
                    return ((thisItem ? 1 : 0) > (objItem ? 1 : 0)) ? 1 : 0;
                }
                // Tags that match no case, tag 4 among them, have no fields, so matching tags
                // alone make the values equal.
                return 0;
            }
            // The result is the tag difference itself, not just -1 or 1: tag 1 against tag 3
            // yields -2. Callers should test only its sign.
            return thisTag - objTag;
        }

        /// <summary>
        /// This is the comparer-supplied counterpart of CompareWhole; the comparer is used only for
        /// NaN ties.
        /// </summary>
        internal static int CompareWholeWithComparer(System.Collections.IComparer comp, ChartScrollType.CSTWhole thisCastu, ChartScrollType.CSTWhole thatCastu, Unit unitVar) {
            // Starts at item2 because CompareScrollTypeWithComparer has already compared item1
            // before calling.
            double left = thisCastu.item2;
            double right = thatCastu.item2;
            int result;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                // comp, the caller's comparer, is consulted only here, when NaN makes the direct
                // tests fail; otherwise it is never called.
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            // The ordering only reaches item3 when item2 ties, and item4 only when item3 ties as
            // well.
            left = thisCastu.item3;
            right = thatCastu.item3;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            left = thisCastu.item4;
            right = thatCastu.item4;
            if (left < right) {
                return -1;
            }
            if (left > right) {
                return 1;
            }
            if (left == right) {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
        }

        /// <summary>
        /// Works like CompareFrom but routes NaN cases to the supplied comp instead of the fixed
        /// GenericComparer. The field order item1, item2, item3 and the early return on the first
        /// difference are the same.
        /// </summary>
        internal static int CompareFromWithComparer(System.Collections.IComparer comp, ChartScrollType @this, ChartScrollType objCast, Unit unitVar) {
            ChartScrollType.CSTFrom thisFrom = (CSTFrom)(@this);
            ChartScrollType.CSTFrom objFrom = (CSTFrom)(objCast);
            double left = thisFrom.item1;
            double right = objFrom.item1;
            int result;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                // This is the only point where comp can change the outcome for item1, and only for
                // NaN operands.
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            left = thisFrom.item2;
            right = objFrom.item2;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            left = thisFrom.item3;
            right = objFrom.item3;
            if (left < right) {
                return -1;
            }
            if (left > right) {
                return 1;
            }
            if (left == right) {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
        }

        /// <summary>
        /// Works like CompareTo, with the supplied comp used for NaN cases; both arguments must be
        /// CSTTo values.
        /// </summary>
        internal static int CompareToWithComparer(System.Collections.IComparer comp, ChartScrollType @this, ChartScrollType objCast, Unit unitVar) {
            ChartScrollType.CSTTo thisTo = (CSTTo)(@this);
            ChartScrollType.CSTTo objTo = (CSTTo)(objCast);
            double left = thisTo.item1;
            double right = objTo.item1;
            int result;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                // As in the other methods, comp is reached only when NaN prevents the direct tests
                // from deciding.
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            left = thisTo.item2;
            right = objTo.item2;
            if (left < right) {
                result = -1;
            } else if (left > right) {
                result = 1;
            } else if (left == right) {
                result = 0;
            } else {
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
            }
            if (result < 0) {
                return result;
            }
            if (result > 0) {
                return result;
            }
            left = thisTo.item3;
            right = objTo.item3;
            if (left < right) {
                return -1;
            }
            if (left > right) {
                return 1;
            }
            if (left == right) {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
        }

        /// <summary>
        /// Follows CompareScrollType step for step and only passes comp down to every NaN fallback,
        /// so both entry points give the same order for values that contain no NaN.
        /// </summary>
        internal static int CompareScrollTypeWithComparer(System.Collections.IComparer comp, ChartScrollType @this, ChartScrollType objCast, Unit unitVar) {
            int thisTag = @this._tag;
            int objTag = objCast._tag;
            if (thisTag == objTag) {
                switch (@this.Tag) {
                case 0:
                    var thisWhole = (CSTWhole)(@this);
                    var objWhole = (CSTWhole)(objCast);
                    double left = thisWhole.item1;
                    double right = objWhole.item1;
                    int result;
                    if (left < right) {
                        result = -1;
                    } else if (left > right) {
                        result = 1;
                    } else if (left == right) {
                        result = 0;
                    } else {
                        // The same comp decides a NaN in item1 as in the later fields, so one
                        // comparer governs the whole value.
                        result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
                    }
                    if (result < 0) {
                        return result;
                    }
                    if (result > 0) {
                        return result;
                    }
                    // comp is forwarded so items 2 to 4 use the same comparer as item1.
                    return CompareWholeWithComparer(comp, thisWhole, objWhole, null);
                case 1:
                    return CompareFromWithComparer(comp, @this, objCast, null);
                case 2:
                    return CompareToWithComparer(comp, @this, objCast, null);
                case 3:
                    var thisPage = (CSTPage)(@this);
                    var objPage = (CSTPage)(objCast);
                    bool thisItem = thisPage.item;
                    bool objItem = objPage.item;
                    // false sorts before true here too, matching CompareScrollType.
                    if ((thisItem ? 1 : 0) < (objItem ? 1 : 0)) {
                        return -1;
                    }
                    return ((thisItem ? 1 : 0) > (objItem ? 1 : 0)) ? 1 : 0;
                }
                return 0;
            }
            // As in CompareScrollType, values with different tags are ordered by tag difference,
            // so a CSTWhole (tag 0) sorts before any CSTPage (tag 3).
            return thisTag - objTag;
        }

        /// <summary>
        /// Each case seeds the hash with its tag and then folds the fields in from the last to the
        /// first. Each step adds the golden-ratio constant plus shifted copies of the running hash,
        /// so equal fields in different cases or positions still give different hashes. Overflow
        /// wraps silently under unchecked arithmetic.
        /// </summary>
        internal static int HashScrollType(System.Collections.IEqualityComparer comp, ChartScrollType @this, Unit unitVar) {
            int hash = 0;
            int result;
            // Tag 0 has no case label of its own. It lands in default, which casts to CSTWhole, so
            // the default branch assumes the Whole case.
            switch (@this.Tag) {
            case 1:
                var fromCase = (CSTFrom)(@this);
                hash = 1;
                // Each step mixes one field's hash into the running value, which starts at the
                // tag. For tag 1 the first step adds (1 << 6) + (1 >> 2) = 64 to item3's hash
                // before adding the constant.
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, fromCase.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, fromCase.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, fromCase.item1) + ((hash << 6) + (hash >> 2)));
                result = hash;
                break;
            case 2:
                var toCase = (CSTTo)(@this);
                hash = 2;
                // CSTTo uses the same field order as CSTFrom, but its seed is 2 instead of 1, so
                // the two cases start from different running values.
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, toCase.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, toCase.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, toCase.item1) + ((hash << 6) + (hash >> 2)));
                result = hash;
                break;
            case 3:
                var pageCase = (CSTPage)(@this);
                hash = 3;
                // The boolean adds 1 or 0 directly. With seed 3, (3 << 6) + (3 >> 2) = 192 + 0 =
                // 192, so false gives -1640531527 + 192 = -1640531335 and true gives -1640531334.
                hash = -1640531527 + (((pageCase.item ? 1 : 0) + ((hash << 6) + (hash >> 2))));
                result = hash;
                break;
            case 4:
                hash = 4;
                result = hash;
                // Tag 4 has no fields, so its hash is just the tag.
                break;
            default:
                var wholeCase = (CSTWhole)(@this);
                // Tag 0 seeds with 0, so its first step mixes item4's hash with (0 << 6) + (0 >>
                // 2) = 0.
                hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, wholeCase.item4) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, wholeCase.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, wholeCase.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, wholeCase.item1) + ((hash << 6) + (hash >> 2)));
                result = hash;
                break;
            }
            return result;
        }

        /// <summary>
        /// The caller must ensure both values have the same tag; the casts assume it. Plain == is
        /// used here, so a NaN field makes two otherwise identical values unequal.
        /// </summary>
        internal static bool EqualScrollType(ChartScrollType @this, ChartScrollType that, Unit unitVar) {
            bool result;
            // Only @this's tag is inspected; the casts in each case rely on that's tag being the
            // same.
            switch (@this.Tag) {
            // Cases without fields, such as tag 4, are always equal.
            default:
                result = true;
                break;
            case 0:
                var thisWhole = (CSTWhole)(@this);
                var thatWhole = (CSTWhole)(that);
                // && short-circuits, so the first differing field ends the check. Because IEEE
                // equality is used, -0.0 and 0.0 count as equal.
                result = thisWhole.item1 == thatWhole.item1 &&
                    thisWhole.item2 == thatWhole.item2 &&
                    thisWhole.item3 == thatWhole.item3 &&
                    thisWhole.item4 == thatWhole.item4;
                break;
            case 1:
                var thisFrom = (CSTFrom)(@this);
                var thatFrom = (CSTFrom)(that);
                // The three From fields are checked in order, and one mismatch makes the result
                // false.
                result = thisFrom.item1 == thatFrom.item1 &&
                    thisFrom.item2 == thatFrom.item2 &&
                    thisFrom.item3 == thatFrom.item3;
                break;
            case 2:
                var thisTo = (CSTTo)(@this);
                var thatTo = (CSTTo)(that);
                result = thisTo.item1 == thatTo.item1 &&
                    thisTo.item2 == thatTo.item2 &&
                    thisTo.item3 == thatTo.item3;
                break;
            case 3:
                var thisPage = (CSTPage)(@this);
                var thatPage = (CSTPage)(that);
                // CSTPage values are equal exactly when their booleans match.
                result = thisPage.item == thatPage.item;
                break;
            }
            return result;
        }

        /// <summary>
        /// Compares all four fields of two CSTWhole values with the NaN-tolerant rule;
        /// EqualScrollTypeNaN uses it for tag 0. The nested ifs stop at the first unequal field and
        /// return false.
        /// </summary>
        internal static bool EqualWhole(ChartScrollType @this, ChartScrollType obj, Unit unitVar) {
            var thisWhole = (CSTWhole)(@this);
            var objWhole = (CSTWhole)(obj);
            double left = thisWhole.item1;
            double right = objWhole.item1;
            bool bothNaN;
            // left != left is true only for NaN. The flag is set when the left side is NaN and the
            // right side is also NaN, so that a pair of NaNs counts as equal under this variant,
            // unlike EqualScrollType.
            if (left != left) {
                bothNaN = !(right == right);
            } else {
                bothNaN = false;
            }
            bool equal;
            // Example: NaN on both sides gives bothNaN true and so equal true. NaN against 5.0
            // gives bothNaN false, and then NaN == 5.0 is false.
            if (bothNaN) {
                equal = true;
            } else {
                equal = left == right;
            }
            bool result;
            // Each later field is examined only when every earlier one matched, so a mismatch in
            // item1 returns false without reading items 2 to 4.
            if (equal) {
                left = thisWhole.item2;
                right = objWhole.item2;
                if (left != left) {
                    bothNaN = !(right == right);
                } else {
                    bothNaN = false;
                }
                if (bothNaN) {
                    equal = true;
                } else {
                    equal = left == right;
                }
                if (equal) {
                    left = thisWhole.item3;
                    right = objWhole.item3;
                    if (left != left) {
                        bothNaN = !(right == right);
                    } else {
                        bothNaN = false;
                    }
                    if (bothNaN) {
                        equal = true;
                    } else {
                        equal = left == right;
                    }
                    if (equal) {
                        // item4 is the last field, so its outcome becomes the result directly.
                        left = thisWhole.item4;
                        right = objWhole.item4;
                        if (left != left) {
                            bothNaN = !(right == right);
                        } else {
                            bothNaN = false;
                        }
                        if (bothNaN) {
                            result = true;
                        } else {
                            result = left == right;
                        }
                    } else {
                        result = false;
                    }
                } else {
                    result = false;
                }
            } else {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// This equality variant treats matching NaN fields as equal. It also expects both
        /// arguments to have the same tag.
        /// </summary>
        internal static bool EqualScrollTypeNaN(ChartScrollType @this, ChartScrollType obj, Unit unitVar) {
            bool result;
            double left;
            double right;
            bool bothNaN;
            bool equal;
            // Tag 0 goes to EqualWhole. Tags 1 and 2 repeat the same NaN-tolerant chain inline for
            // their three fields, tag 3 compares booleans, and fieldless tags fall to default and
            // count as equal.
            switch (@this.Tag) {
            default:
                result = true;
                break;
            case 0:
                result = EqualWhole(@this, obj, null);
                break;
            case 1:
                var thisFrom = (CSTFrom)(@this);
                var objFrom = (CSTFrom)(obj);
                left = thisFrom.item1;
                right = objFrom.item1;
                // This uses the same NaN test as EqualWhole: left != left holds only for NaN, and
                // the pair counts as matching when right is NaN too. NaN against any number is
                // still unequal.
                if (left != left) {
                    bothNaN = !(right == right);
                } else {
                    bothNaN = false;
                }
                if (bothNaN) {
                    equal = true;
                } else {
                    equal = left == right;
                }
                // item2 and then item3 are reached only while every earlier field has matched.
                if (equal) {
                    left = thisFrom.item2;
                    right = objFrom.item2;
                    if (left != left) {
                        bothNaN = !(right == right);
                    } else {
                        bothNaN = false;
                    }
                    if (bothNaN) {
                        equal = true;
                    } else {
                        equal = left == right;
                    }
                    if (equal) {
                        left = thisFrom.item3;
                        right = objFrom.item3;
                        if (left != left) {
                            bothNaN = !(right == right);
                        } else {
                            bothNaN = false;
                        }
                        if (bothNaN) {
                            result = true;
                        } else {
                            result = left == right;
                        }
                    } else {
                        result = false;
                    }
                } else {
                    result = false;
                }
                break;
            case 2:
                var thisTo = (CSTTo)(@this);
                var objTo = (CSTTo)(obj);
                left = thisTo.item1;
                right = objTo.item1;
                // The To case applies the identical chain to its own item1 to item3.
                if (left != left) {
                    bothNaN = !(right == right);
                } else {
                    bothNaN = false;
                }
                if (bothNaN) {
                    equal = true;
                } else {
                    equal = left == right;
                }
                if (equal) {
                    left = thisTo.item2;
                    right = objTo.item2;
                    if (left != left) {
                        bothNaN = !(right == right);
                    } else {
                        bothNaN = false;
                    }
                    if (bothNaN) {
                        equal = true;
                    } else {
                        equal = left == right;
                    }
                    if (equal) {
                        left = thisTo.item3;
                        right = objTo.item3;
                        if (left != left) {
                            bothNaN = !(right == right);
                        } else {
                            bothNaN = false;
                        }
                        if (bothNaN) {
                            result = true;
                        } else {
                            result = left == right;
                        }
                    } else {
                        result = false;
                    }
                } else {
                    result = false;
                }
                break;
            case 3:
                var thisPage = (CSTPage)(@this);
                var objPage = (CSTPage)(obj);
                // A boolean cannot be NaN, so plain == is enough here.
                result = thisPage.item == objPage.item;
                break;
            }
            return result;
        }

        /// <summary>
        /// The fold starts with an empty list, minV at double.MaxValue, maxV at double.MinValue and
        /// lastX at double.MaxValue, so the first point always counts as a new column. Points are
        /// consed to the front, so the resulting list runs from last to first. On empty input the
        /// initial state comes back unchanged, with minV above maxV. The pts, minV, maxV and lastX
        /// parameters are not read; the fold uses its own initial state.
        /// </summary>
        internal static Tuple<FSharpList<Tuple<double, double>>, double, double, double> BuildPointsFold(ChartScroll @this, Viewport vp, FSharpList<Tuple<double, double>> pts, double minV, double maxV, double lastX, Tuple<double, double>[] mdPts) {
            // len is taken from the array, so FoldPointStep can recognise the element at index len
            // - 1 as the last one. With a single point, index 0 equals len - 1 and that point is
            // kept.
            int len = mdPts.Length;
            FSharpList<Tuple<double, double>> pointList = ListModule.OfArray<Tuple<double, double>>(mdPts);
            var initialState = new Tuple<FSharpList<Tuple<double, double>>, double, double, double>(
                FSharpList<Tuple<double, double>>.Empty, double.MaxValue, double.MinValue, double.MaxValue);
            // Each point is paired with its index so the step can tell when it has reached the
            // last element, which is compared against len.
            var indexedPoints = ListModule.MapIndexed<Tuple<double, double>, Tuple<int, Tuple<double, double>>>(new IndexedPairMapper(), pointList);
            // Fold calls FoldStepFactory with the current state, then calls the returned
            // FoldPointStep with the next indexed point, threading the state through every element
            // in order. Example: pixel x values 10.3, 10.7 and 11.2 floor to 10, 10 and 11. The
            // first is new, the second repeats column 10 and is skipped, and the third is last and
            // kept, giving [(11, v3), (10, v1)].
            return ListModule.Fold<Tuple<int, Tuple<double, double>>, Tuple<FSharpList<Tuple<double, double>>, double, double, double>>(
                new FoldStepFactory(@this, vp, len), initialState, indexedPoints);
        }

        internal static double ToUIY(ChartScroll @this, double vMin, double vMax, double v) {
            // Values are mapped linearly so that vMin sits at the rectangle's bottom and vMax at
            // its top; screen y grows downward, hence the negation. With Top 0, Height 100, vMin
            // 10 and vMax 20, v = 15 gives -50 + 100 = 50. When vMin equals vMax the division has
            // a zero divisor and the result is not finite.
            double offset = -(v - vMin) / (vMax - vMin) * @this._rect.Height;
            RectangleF rect = @this._rect;
            return offset + (rect.Top + rect.Height);
        }

        /// <summary>
        /// lx and x are both UI x positions, and the test is symmetric, so swapping them gives the
        /// same answer.
        /// </summary>
        internal static bool IsNearX(ChartScroll @this, double lx, double x) {
            // The comparison is strict, so a distance exactly equal to _margin does not count as
            // near.
            return Math.Abs(x - lx) < @this._margin;
        }

        /// <summary>
        /// One instance, created when the class is first initialised, is shared by all users; the
        /// attribute only hides it from debugger variable views.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly internal static FSharpFunc<double, double> ClampMargin = new ScrollUtil.MarginClamp();

        internal class EmptyPointsFunc : FSharpFunc<Unit, Tuple<double, double>[]> {
            internal EmptyPointsFunc() {
            }

            public override Tuple<double, double>[] Invoke(Unit unitVar0) {
                // This returns a new empty array on each call, so callers never share one
                // instance.
                return new Tuple<double, double>[0];
            }
        }

        /// <summary>
        /// Wraps a caller-supplied viewport setter so that each viewport passed in is corrected
        /// before it is stored.
        /// </summary>
        internal class ViewportRightAdjuster : FSharpFunc<Viewport, Unit> {
            public FSharpFunc<Viewport, Unit> setVPort;

            internal ViewportRightAdjuster(FSharpFunc<Viewport, Unit> setVPort) {
                this.setVPort = setVPort;
            }

            public override Unit Invoke(Viewport vp) {
                // Left adjustment is applied first and right adjustment second, so the right bound
                // is corrected against the already corrected left bound. The left and both
                // adjusters below use the same order.
                return this.setVPort.Invoke(ScrollUtil.adjustRight(ScrollUtil.adjustLeft(vp)));
            }
        }

        /// <summary>
        /// Captures uiToVPortR once and turns each UI x position lx into a ChartScrollType through
        /// ChartScroll.toScrollType.
        /// </summary>
        internal class ScrollTypeFromXFunc : FSharpFunc<double, ChartScrollType> {
            public ChartScroll @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double uiToVPortR;
            internal ScrollTypeFromXFunc(ChartScroll @this, double uiToVPortR)
            {
                this.@this = @this;
                this.uiToVPortR = uiToVPortR;
            }

            public override ChartScrollType Invoke(double lx) {
                return this.@this.toScrollType(this.uiToVPortR, lx);
            }
        }

        /// <summary>
        /// Chains an x-to-ChartScrollType converter, such as ScrollTypeFromXFunc, with
        /// scrollTypeToHResult, and always passes true as the first argument.
        /// </summary>
        internal class ScrollHandleResultFunc : FSharpFunc<double, MouseHandleResult> {
            public ChartScroll @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, ChartScrollType> ScrollTypeConverter;
            internal ScrollHandleResultFunc(ChartScroll @this, FSharpFunc<double, ChartScrollType> ScrollTypeConverter)
            {
                this.@this = @this;
                this.ScrollTypeConverter = ScrollTypeConverter;
            }

            public override MouseHandleResult Invoke(double x) {
                // The converter runs first, and its ChartScrollType is what scrollTypeToHResult
                // turns into the mouse result.
                return this.@this.scrollTypeToHResult(true, this.ScrollTypeConverter.Invoke(x));
            }
        }

        internal partial class FoldPointStep : FSharpFunc<Tuple<int, Tuple<double, double>>, Tuple<FSharpList<Tuple<double, double>>, double, double, double>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ChartScroll @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Viewport vp;

            /// <summary>
            /// len is the total number of points and stays fixed for the whole fold; index len - 1
            /// marks the last point.
            /// </summary>
            public int len;

            /// <summary>
            /// pts, minV, maxV and lastX are the fold state as it stood before this point. A new
            /// FoldPointStep is built for each point, and this code never changes these fields
            /// after construction.
            /// </summary>
            public FSharpList<Tuple<double, double>> pts;

            public double minV;

            public double maxV;

            /// <summary>
            /// lastX holds the floored column of the previous point whether it was kept or skipped,
            /// so a run of points in one column is collapsed against that column.
            /// </summary>
            public double lastX;
            internal FoldPointStep(ChartScroll @this, Viewport vp, int len, FSharpList<Tuple<double, double>> pts, double minV, double maxV, double lastX)
            {
                this.@this = @this;
                this.vp = vp;
                this.len = len;
                this.pts = pts;
                this.minV = minV;
                this.maxV = maxV;
                this.lastX = lastX;
            }

            /// <summary>
            /// The tuple returned here becomes the state handed to the next point's step.
            /// </summary>
            public override Tuple<FSharpList<Tuple<double, double>>, double, double, double> Invoke(Tuple<int, Tuple<double, double>> tupledArg) {
                int index = tupledArg.Item1;
                var point = tupledArg.Item2;
                // Item1 of a point is its position on the data axis and Item2 its value; minV and
                // maxV track only values, never positions.
                double value = point.Item2;
                double position = point.Item1;
                // Flooring snaps positions to whole pixel columns, so the duplicate test compares
                // column indices rather than fractional positions.
                double x = Math.Floor(this.@this.toUIX(this.vp, position));

                // The last point is always kept, even when it lands on the same pixel column as
                // the point before it, so the line always reaches the final value.
                if (index == this.len - 1) {
                    return new Tuple<FSharpList<Tuple<double, double>>, double, double, double>(
                        FSharpList<Tuple<double, double>>.Cons(new Tuple<double, double>(x, value), this.pts),
                        Math.Min(this.minV, value), Math.Max(this.maxV, value), x);
                } else if (x != this.lastX) {
                    return new Tuple<FSharpList<Tuple<double, double>>, double, double, double>(
                        FSharpList<Tuple<double, double>>.Cons(new Tuple<double, double>(x, value), this.pts),
                        Math.Min(this.minV, value), Math.Max(this.maxV, value), x);
                } else {
                    // A point in a column already seen is dropped, and its value does not enter
                    // minV or maxV; only lastX is refreshed.
                    return new Tuple<FSharpList<Tuple<double, double>>, double, double, double>(this.pts, this.minV, this.maxV,
                        x);
                }
            }
        }

        internal partial class FoldStepFactory : FSharpFunc<Tuple<FSharpList<Tuple<double, double>>, double, double, double>, FSharpFunc<Tuple<int, Tuple<double, double>>, Tuple<FSharpList<Tuple<double, double>>, double, double, double>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ChartScroll @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Viewport vp;

            /// <summary>
            /// Only the chart, viewport and point count are fixed here; the running state arrives
            /// with each call.
            /// </summary>
            public int len;
            internal FoldStepFactory(ChartScroll @this, Viewport vp, int len)
            {
                this.@this = @this;
                this.vp = vp;
                this.len = len;
            }

            /// <summary>
            /// Unpacks the running state and captures it in a new FoldPointStep, so Fold's curried
            /// call, folder(state)(element), gets a fresh step object for each point.
            /// </summary>
            public override FSharpFunc<Tuple<int, Tuple<double, double>>, Tuple<FSharpList<Tuple<double, double>>, double,
                       double, double>> Invoke(
                Tuple<FSharpList<Tuple<double, double>>, double, double, double> tupledArg) {
                var points = tupledArg.Item1;
                double minV = tupledArg.Item2;
                double maxV = tupledArg.Item3;
                double lastX = tupledArg.Item4;
                return new FoldPointStep(this.@this, this.vp, this.len, points, minV, maxV, lastX);
            }
        }

        /// <summary>
        /// Pairs each zero-based list index with its point. Deriving from the two-argument
        /// optimized closure lets the index and the point arrive in one Invoke call.
        /// </summary>
        internal class IndexedPairMapper : OptimizedClosures.FSharpFunc<int, Tuple<double, double>, Tuple<int, Tuple<double, double>>> {
            internal IndexedPairMapper() {
            }

            public override Tuple<int, Tuple<double, double>> Invoke(int i, Tuple<double, double> v) {
                return new Tuple<int, Tuple<double, double>>(i, v);
            }
        }

        /// <summary>
        /// The x coordinate passes through unchanged because BuildPointsFold has already made it a
        /// floored pixel column. Only the value is mapped to a screen y, using the vMin and vMax of
        /// the folded data, and the fields are set by an object initializer because there is no
        /// constructor.
        /// </summary>
        internal class PointMapper : FSharpFunc<Tuple<double, double>, PointF> {
            public ChartScroll @this;
            public double vMin;
            public double vMax;

            public override PointF Invoke(Tuple<double, double> tupledArg) {
                double x = tupledArg.Item1;
                double value = tupledArg.Item2;
                return new PointF(x, ToUIY(this.@this, this.vMin, this.vMax, value));
            }
        }

        internal partial class RenderClosure : FSharpFunc<IGraphics, Unit> {
            public FSharpFunc<string, Color> toC;
            public IUIContext uiC;
            public double Left;
            public RectangleF rect;

            internal RenderClosure(FSharpFunc<string, Color> toC, IUIContext uiC, double left, RectangleF rect) {
                this.toC = toC;
                this.uiC = uiC;
                this.Left = left;
                this.rect = rect;
            }

            /// <summary>The thumb: the shown part of the range, a translucent label-coloured box from Left.</summary>
            public override Unit Invoke(IGraphics g) {
                // The "Label" colour is fetched once and used for both the translucent fill and
                // the one-pixel outline.
                Color c = this.toC.Invoke("Label");
                // An alpha of 60 out of 255 makes the fill translucent, so the data line drawn
                // before the thumb stays visible under it.
                g.FillRectangle(this.uiC.CreateSolidBrush(Color.FromArgb(60, c)), this.Left, this.rect.Top, this.rect.Width, this.rect.Height);
                g.DrawRectangle(this.uiC.CreatePen(c, 1.0), this.Left, this.rect.Top, this.rect.Width, this.rect.Height);
                return null;
            }
        }

        internal partial class ScrollRenderer : FSharpFunc<IGraphics, Unit> {
            public ChartScroll @this;
            public FSharpFunc<string, Color> toC;

            internal ScrollRenderer(ChartScroll @this, FSharpFunc<string, Color> toC) {
                this.@this = @this;
                this.toC = toC;
            }

            /// <summary>
            /// The scrollbar: its background, the main data as a line over the whole range (one
            /// point per pixel column, scaled to the data's own min and max) and the thumb over
            /// the shown part.
            /// </summary>
            public override Unit Invoke(IGraphics g) {
                // The UI context is read from the shared Environment holder on every draw rather
                // than captured in the closure.
                IUIContext uiC = Trading.Chart.Environment._uiContext.contents;
                RectangleF rect = this.@this._rect;
                // Passing null, the Unit value, reads the current viewport; it is used both for
                // folding the points and for placing the thumb.
                Viewport vp = this.@this.getVPort.Invoke(null);
                g.FillRectangleR(uiC.CreateSolidBrush(this.toC.Invoke("AreaFill")), rect);
                // The main data points are fetched again on every render, so the drawn line
                // follows data changes without other state.
                Tuple<double, double>[] mdPts = this.@this._mainDataPtsF.Invoke(null);
                // The fold reduces the data to at most one point per pixel column plus the final
                // point, and also yields the minimum and maximum of the kept values.
                var folded = BuildPointsFold(this.@this, vp, null, 0.0, 0.0, 0.0, mdPts);
                // A line needs more than one kept point, and vMax must exceed vMin, which also
                // keeps ToUIY away from its zero divisor. A flat, single-point or empty series
                // draws no line.
                if (folded.Item1.Length > 1 && folded.Item3 > folded.Item2) {
                    // The folded list runs from last to first, so it is reversed before mapping to
                    // keep the screen points in ascending data order.
                    PointF[] pts = ListModule.ToArray(ListModule.Map<Tuple<double, double>, PointF>(new PointMapper { @this = this.@this, vMin = folded.Item2, vMax = folded.Item3 }, ListModule.Reverse(folded.Item1)));
                    g.DrawLines(uiC.CreatePen(this.toC.Invoke("Grid"), 1.0), pts);
                }
                // The thumb's edges come from the UI x positions of viewFrom and viewTo, passed
                // through adjustFromUIX; the returned pair gives its left and right x.
                Tuple<double, double> thumb = this.@this.adjustFromUIX(this.@this.toUIX(vp, vp.viewFrom), this.@this.toUIX(vp, vp.viewTo));
                // RenderClosure is built and invoked at once, so the thumb is drawn last, over the
                // background and the data line.
                return new RenderClosure(this.toC, uiC, thumb.Item1, new RectangleF(thumb.Item1, rect.Top, thumb.Item2 - thumb.Item1, rect.Height)).Invoke(g);
            }
        }

        /// <summary>
        /// Applies the same correction as ViewportRightAdjuster: adjustLeft, then adjustRight, then
        /// the supplied setter.
        /// </summary>
        internal class ViewportLeftAdjuster : FSharpFunc<Viewport, Unit> {
            public FSharpFunc<Viewport, Unit> setVPort;

            internal ViewportLeftAdjuster(FSharpFunc<Viewport, Unit> setVPort) {
                this.setVPort = setVPort;
            }

            public override Unit Invoke(Viewport vp) {
                return this.setVPort.Invoke(ScrollUtil.adjustRight(ScrollUtil.adjustLeft(vp)));
            }
        }

        /// <summary>
        /// Also runs adjustLeft, then adjustRight, then the supplied setter, in the same order as
        /// the other two adjusters.
        /// </summary>
        internal class ViewportBothAdjuster : FSharpFunc<Viewport, Unit> {
            public FSharpFunc<Viewport, Unit> setVPort;

            internal ViewportBothAdjuster(FSharpFunc<Viewport, Unit> setVPort) {
                this.setVPort = setVPort;
            }

            public override Unit Invoke(Viewport vp) {
                return this.setVPort.Invoke(ScrollUtil.adjustRight(ScrollUtil.adjustLeft(vp)));
            }
        }

        internal partial class PanMoveHandler : FSharpFunc<MouseHandleContext, Unit> {
            public PanHandlerSrc @this;
            /// <summary>
            /// startVp and width are fixed when the drag begins; startPt and pt are the drag's
            /// starting and current pointer positions.
            /// </summary>
            public Viewport startVp;
            /// <summary>
            /// In the shift formula, width is the pixel span that matches the whole startVp range.
            /// </summary>
            public double width;
            public PointF startPt;
            public PointF pt;
            internal PanMoveHandler(PanHandlerSrc @this, Viewport startVp, double width, PointF startPt, PointF pt)
            {
                this.@this = @this;
                this.startVp = startVp;
                this.width = width;
                this.startPt = startPt;
                this.pt = pt;
            }

            public override Unit Invoke(MouseHandleContext ctx) {
                // The offset is always taken from the drag's starting point, not from the previous
                // move, so repeated move events do not accumulate rounding drift. The new range is
                // built from startVp rather than from the current viewport.
                double dx = this.pt.X - this.startPt.X;
                // The current viewport is read only to carry over the fields that the drag does
                // not change.
                var vportF = this.@this.getVPort.Invoke(null);
                // A zero or negative width would make the shift divide by zero or reverse
                // direction, so only a positive width proceeds. Anything else throws instead of
                // applying a viewport.
                if (this.width > 0d) {
                    // The shift scales the pointer's horizontal travel to the viewport's span:
                    // with a 100-unit span, a 200-pixel width and a 50-pixel drag to the right,
                    // shift is 100 * -50 / 200 = -25, so the view moves 25 units toward earlier
                    // values. The sign is negated so the content follows the pointer.
                    double shift = (this.startVp.viewTo - this.startVp.viewFrom) * -dx / this.width;
                    // Only viewFrom and viewTo come from the drag. Min, max, margins and datum
                    // width are read from the current viewport, so changes made to them during the
                    // drag are kept.
                    return this.@this.ViewportApplier.Invoke(new Viewport(this.startVp.viewFrom + shift,
                    this.startVp.viewTo + shift,
                    vportF.viewMin,
                    vportF.viewMax,
                    vportF.viewMargin,
                    vportF.viewLeftMargin,
                    vportF.viewDatumWidth));
                } else {
                    throw new Exception("widht must not be 0");
                }
            }
        }

        /// <summary>
        /// Built at the start of a pan with that moment's viewport and width, and then called with
        /// a pair of start and current points to get the action for a move.
        /// </summary>
        internal class PanStartHandlerFactory : FSharpFunc<Tuple<PointF, PointF>, FSharpFunc<MouseHandleContext, Unit>> {
            public PanHandlerSrc @this;
            public Viewport startVp;
            public double width;
            internal PanStartHandlerFactory(PanHandlerSrc @this, Viewport startVp, double width)
            {
                this.@this = @this;
                this.startVp = startVp;
                this.width = width;
            }

            /// <summary>
            /// Each move event builds a fresh handler from the fixed start state together with the
            /// current pair of points.
            /// </summary>
            public override FSharpFunc<MouseHandleContext, Unit> Invoke(Tuple<PointF, PointF> tupledArg) {
                var startPoint = tupledArg.Item1;
                var point = tupledArg.Item2;
                return
                    new PanMoveHandler(this.@this,
                        this.startVp,
                        this.width,
                        startPoint, point);
            }
        }

        internal class PanEndHandler : OptimizedClosures.FSharpFunc<Tuple<PointF, PointF>, MouseHandleContext, Unit> {
            public PanHandlerSrc @this;
            internal PanEndHandler(PanHandlerSrc @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Ending the pan clears the viewport-changing flag. SetNeedRender(false) means the end
            /// of the drag does not by itself request a redraw.
            /// </summary>
            public override Unit Invoke(Tuple<PointF, PointF> _arg1, MouseHandleContext ctx) {
                // _arg1, the final pair of points, is not used. Ending does not move the viewport
                // again, so the last range applied by PanMoveHandler stays in place.
                this.@this.setChangingVPortF.Invoke(false);
                ctx.SetNeedRender(false);
                return null;
            }
        }

        internal class CursorSelector : FSharpFunc<MouseEvent, Cursor> {
            internal CursorSelector() {
            }

            public override Cursor Invoke(MouseEvent me) {
                // The pointer event is ignored; the strip always shows the default cursor.
                return Cursor.CurDefault;
            }
        }
    }
}
