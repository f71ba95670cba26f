/*
 * Computes hashes and equality for the six cases of the batch-draw union. Each method switches on
 * Tag, casts to the matching case type, and combines that case's list field with its pen or brush.
 * GetHashWithComparer and EqualsWithComparer pass every field through the caller's
 * IEqualityComparer, while EqualsDefault uses F# generic equality without one. Hashing and
 * comparer-based equality read the same two fields per case. The Equals methods expect both
 * arguments to carry the same Tag.
 */
using Microsoft.FSharp.Core;
using System.Collections;
using System.Collections.Generic;

using MisaNo.UI;

using Primitive = MisaNo.UI.Primitive;
using BD = MisaNo.UI.BatchDraw;

namespace App.MouseEvents
{
    static class BatchDrawComparison
    {
        /// <summary>
        /// Seeds hash with the case's Tag number so that cases holding identical fields still start
        /// apart. It then folds in the list field, then the pen or brush. Each step adds a fixed
        /// constant to the field hash plus the running hash shifted left 6 and right 2.
        /// </summary>
        internal static int GetHashWithComparer(IEqualityComparer comp, BD @this, Unit unitVar = null)
        {
            var hash__ = 0;
            switch (@this.Tag)
            {
                // Trace for Tag 0: hash starts at 0, and both shifts of 0 are 0, so the first step
                // reduces to C + h(pts). The second step gives C + h(pen) + (hash << 6) + (hash >>
                // 2), where C is the constant.
                case 0:
                    {
                        var x_0___ = (BD.BDDrawLines)@this;
                        hash__ = 0;
                        // The list hash goes first; swapping the two steps changes every hash,
                        // since the mix depends on order.
                        hash__ = (-1640531527) + ((x_0___._pts.GetHashCode(comp) + ((hash__ << 6) + (hash__ >> 2))));
                        // The pen goes through LanguagePrimitives so that the same comparer
                        // governs its hash whatever the pen's type.
                        hash__ = (-1640531527) + (((LanguagePrimitives.GenericHashWithComparer(comp, x_0___._pen)) + ((hash__ << 6) + (hash__ >> 2))));
                    var hashResult_0___ = hash__;
                    return hashResult_0___;
                }
                case 1:
                    {
                        var x_1___ = (BD.BDFillRectangles)@this;
                        // Seed 1 here versus 3 below: a FillRectangles and a FillEllipses with the
                        // same rects and brush still start from different values.
                        hash__ = 1;
                        hash__ = (-1640531527) + ((x_1___._rects.GetHashCode(comp) + ((hash__ << 6) + (hash__ >> 2))));
                        hash__ = (-1640531527) + (((LanguagePrimitives.GenericHashWithComparer(comp, x_1___._brush)) + ((hash__ << 6) + (hash__ >> 2))));
                    var hashResult_1___ = hash__;
                    return hashResult_1___;
                }
                case 2:
                    {
                        var x_2___ = (BD.BDDrawRectangles)@this;
                        // Same scheme for DrawRectangles: seed 2, then rects, then pen.
                        hash__ = 2;
                        hash__ = (-1640531527) + ((x_2___._rects.GetHashCode(comp) + ((hash__ << 6) + (hash__ >> 2))));
                        hash__ = (-1640531527) + (((LanguagePrimitives.GenericHashWithComparer(comp, x_2___._pen)) + ((hash__ << 6) + (hash__ >> 2))));
                    var hashResult_2___ = hash__;
                    return hashResult_2___;
                }
                case 3:
                    {
                        var x_3___ = (BD.BDFillEllipses)@this;
                        // Seed 3; the fields follow the rects-then-brush order of case 1.
                        hash__ = 3;
                        hash__ = (-1640531527) + ((x_3___._rects.GetHashCode(comp) + ((hash__ << 6) + (hash__ >> 2))));
                        hash__ = (-1640531527) + (((LanguagePrimitives.GenericHashWithComparer(comp, x_3___._brush)) + ((hash__ << 6) + (hash__ >> 2))));
                    var hashResult_3___ = hash__;
                    return hashResult_3___;
                }
                case 4:
                    {
                        var x_4___ = (BD.BDDrawEllipses)@this;
                        hash__ = 4;
                        hash__ = (-1640531527) + ((x_4___._rects.GetHashCode(comp) + ((hash__ << 6) + (hash__ >> 2))));
                        hash__ = (-1640531527) + (((LanguagePrimitives.GenericHashWithComparer(comp, x_4___._pen)) + ((hash__ << 6) + (hash__ >> 2))));
                    var hashResult_4___ = hash__;
                    return hashResult_4___;
                }
                // Any Tag other than 0 to 4 lands here and is cast to BDFillPolygon, which carries
                // a single item field and no pen or brush, so only one mixing step runs.
                default:
                    {
                        var x_5___ = (BD.BDFillPolygon)@this;
                        hash__ = 5;
                        // With seed 5: hash = C + h(item) + (5 << 6) + (5 >> 2) = C + h(item) +
                        // 320 + 1.
                        hash__ = (-1640531527) + ((x_5___.item.GetHashCode(comp) + ((hash__ << 6) + (hash__ >> 2))));
                        var hashResult_5___ = hash__;
                        return hashResult_5___;
                    }
            }
        }
        internal static bool EqualsWithComparer(BD @this, BD that, IEqualityComparer comp, Unit unitVar = null)
        {
            switch (@this.Tag)
            {
                case 0:
                    {
                        var x_0___ = (BD.BDDrawLines)@this;
                        var y_0___ = (BD.BDDrawLines)that;
                        // comp is also used for the pen, so one comparer decides both fields.
                        if ((LanguagePrimitives.GenericEqualityWithComparer(comp, x_0___._pen, y_0___._pen)))
                        {
                            var xs = x_0___._pts;
                            var ys = y_0___._pts;
                            // The list is compared structurally through comp, matching the
                            // GetHashCode(comp) call used in hashing.
                            return xs.Equals(ys, comp);
                        }
                        else
                            return false;
                    }
                // Fill cases compare the brush where draw cases compare the pen; the list field is
                // rects for every rectangle and ellipse case.
                case 1:
                    {
                        var x_1___ = (BD.BDFillRectangles)@this;
                        var y_1___ = (BD.BDFillRectangles)that;
                        if ((LanguagePrimitives.GenericEqualityWithComparer(comp, x_1___._brush, y_1___._brush)))
                        {
                            var xs = x_1___._rects;
                            var ys = y_1___._rects;
                            return xs.Equals(ys, comp);
                        }
                        else
                            return false;
                    }
                case 2:
                    {
                        var x_2___ = (BD.BDDrawRectangles)@this;
                        var y_2___ = (BD.BDDrawRectangles)that;
                        if ((LanguagePrimitives.GenericEqualityWithComparer(comp, x_2___._pen, y_2___._pen)))
                        {
                            var xs = x_2___._rects;
                            var ys = y_2___._rects;
                            return xs.Equals(ys, comp);
                        }
                        else
                            return false;
                    }
                case 3:
                    {
                        var x_3___ = (BD.BDFillEllipses)@this;
                        var y_3___ = (BD.BDFillEllipses)that;
                        if ((LanguagePrimitives.GenericEqualityWithComparer(comp, x_3___._brush, y_3___._brush)))
                        {
                            var xs = x_3___._rects;
                            var ys = y_3___._rects;
                            return xs.Equals(ys, comp);
                        }
                        else
                            return false;
                    }
                case 4:
                    {
                        var x_4___ = (BD.BDDrawEllipses)@this;
                        var y_4___ = (BD.BDDrawEllipses)that;
                        if ((LanguagePrimitives.GenericEqualityWithComparer(comp, x_4___._pen, y_4___._pen)))
                        {
                            var xs = x_4___._rects;
                            var ys = y_4___._rects;
                            return xs.Equals(ys, comp);
                        }
                        else
                            return false;
                    }
                // The polygon case has no pen or brush, so equality rests on item alone.
                default:
                    {
                        var x_5___ = (BD.BDFillPolygon)@this;
                        var y_5___ = (BD.BDFillPolygon)that;
                        var xs = x_5___.item;
                        var ys = y_5___.item;
                        return xs.Equals(ys, comp);
                    }
            }
        }
        internal static bool EqualsDefault(BD @this, BD obj, Unit unitVar = null)
        {
            switch (@this.Tag)
            {
                case 0:
                    {
                        var x_0___ = (BD.BDDrawLines)@this;
                        var y_0___ = (BD.BDDrawLines)obj;
                        if ((LanguagePrimitives.GenericEqualityER(x_0___._pen, y_0___._pen)))
                        {
                            var xs = x_0___._pts;
                            var ys = y_0___._pts;
                            return (LanguagePrimitives.GenericEqualityER(xs, ys));
                        }
                        else
                            return false;
                    }
                case 1:
                    {
                        var x_1___ = (BD.BDFillRectangles)@this;
                        var y_1___ = (BD.BDFillRectangles)obj;
                        if ((LanguagePrimitives.GenericEqualityER(x_1___._brush, y_1___._brush)))
                        {
                            var xs = x_1___._rects;
                            var ys = y_1___._rects;
                            return (LanguagePrimitives.GenericEqualityER(xs, ys));
                        }
                        else
                            return false;
                    }
                case 2:
                    {
                        var x_2___ = (BD.BDDrawRectangles)@this;
                        var y_2___ = (BD.BDDrawRectangles)obj;
                        if ((LanguagePrimitives.GenericEqualityER(x_2___._pen, y_2___._pen)))
                        {
                            var xs = x_2___._rects;
                            var ys = y_2___._rects;
                            return (LanguagePrimitives.GenericEqualityER(xs, ys));
                        }
                        else
                            return false;
                    }
                case 3:
                    {
                        var x_3___ = (BD.BDFillEllipses)@this;
                        var y_3___ = (BD.BDFillEllipses)obj;
                        if ((LanguagePrimitives.GenericEqualityER(x_3___._brush, y_3___._brush)))
                        {
                            var xs = x_3___._rects;
                            var ys = y_3___._rects;
                            return (LanguagePrimitives.GenericEqualityER(xs, ys));
                        }
                        else
                            return false;
                    }
                case 4:
                    {
                        var x_4___ = (BD.BDDrawEllipses)@this;
                        var y_4___ = (BD.BDDrawEllipses)obj;
                        if ((LanguagePrimitives.GenericEqualityER(x_4___._pen, y_4___._pen)))
                        {
                            var xs = x_4___._rects;
                            var ys = y_4___._rects;
                            return (LanguagePrimitives.GenericEqualityER(xs, ys));
                        }
                        else
                            return false;
                    }
                // As in hashing, every Tag outside 0 to 4 is treated as the polygon case.
                default:
                    {
                        var x_5___ = (BD.BDFillPolygon)@this;
                        var y_5___ = (BD.BDFillPolygon)obj;
                        var xs = x_5___.item;
                        var ys = y_5___.item;
                        return (LanguagePrimitives.GenericEqualityER(xs, ys));
                    }
            }
        }
    }
}
