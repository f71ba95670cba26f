/*
 * Keeps tick-chart bars (OHLC records with F#-style structural equality, ordering and hashing) and
 * draws them as dots through the charting node-renderer interface. TickDataRenderer holds two
 * thunks, one for the plot settings and one for the data. The data is a map from an integer group
 * key to a map from horizontal position to a bar and its set of price levels. CalcMinMax flattens
 * every group, keeps positions inside the requested range and folds the level sets into a vertical
 * min/max using MapValueSelector, KeyRangeFilter, BarMinMaxFolder, MinMaxCurry and MinMaxMerge.
 * ToRender returns a RenderClosure that walks the same data at draw time and fills one ellipse per
 * level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static Trading.Chart.BaseTypes;
using MisaNo.UI;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
    public static partial class TickViewLib
    {
        /// <summary>
        /// Reads the shared index-to-colour map from App.Charting.TickViewFunctions on every
        /// access; nothing is cached here.
        /// </summary>
        public static FSharpMap<int, MisaNo.UI.Primitive.Color> defaultColor
        {
            get
            {
                return App.Charting.TickViewFunctions.ColorByIndexMap;
            }
        }

        /// <summary>
        /// Same source as defaultColor, exposed as a list of (index, colour) pairs.
        /// </summary>
        internal static FSharpList<Tuple<int, MisaNo.UI.Primitive.Color>> ColorList
        {
            get
            {
                return App.Charting.TickViewFunctions.ColorPairList;
            }
        }

        /// <summary>
        /// An immutable-looking bar record: two timestamps and four prices, compared, equated and
        /// hashed over all six fields.
        /// </summary>
        public sealed class OHLC : IEquatable<OHLC>, System.Collections.IStructuralEquatable, IComparable<OHLC>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Internal rather than private so CompareOHLC, EqualsOHLCValues and
            /// CompareOHLCWithComparer in the enclosing class can read them directly; outside code
            /// sees only the getters.
            /// </summary>
            internal DateTime BarTime;
            internal DateTime BarRealTime;
            internal double BarOpen;
            internal double BarHigh;
            internal double BarLow;
            internal double BarClose;
            public DateTime Time
            {
                get
                {
                    return this.BarTime;
                }
            }

            public DateTime RealTime
            {
                get
                {
                    return this.BarRealTime;
                }
            }

            public double Open
            {
                get
                {
                    return this.BarOpen;
                }
            }

            public double High
            {
                get
                {
                    return this.BarHigh;
                }
            }

            public double Low
            {
                get
                {
                    return this.BarLow;
                }
            }

            public double Close
            {
                get
                {
                    return this.BarClose;
                }
            }

            /// <summary>
            /// Stores the values as given, with no check that high is at least low or that the
            /// prices are finite.
            /// </summary>
            public OHLC(DateTime time, DateTime realTime, double o, double h, double l, double c)
            {

                {
                    this.BarTime = time;
                    this.BarRealTime = realTime;
                    this.BarOpen = o;
                    this.BarHigh = h;
                    this.BarLow = l;
                    this.BarClose = c;
                }
            }

            /// <summary>
            /// Inside an instance call this is never null, so the call always goes to CompareOHLC,
            /// which ranks any bar above a null argument.
            /// </summary>
            public int CompareTo(OHLC obj)
            {
                {
                    return this != null ? TickViewLib.CompareOHLC(this, obj, null) : (obj != null ? -1 : 0);
                }
            }

            /// <summary>
            /// A non-OHLC argument makes the cast throw InvalidCastException; a null argument casts
            /// fine and compares as 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((OHLC)obj);
            }

            /// <summary>
            /// Same field order as CompareOHLC, but each field pair goes through the supplied
            /// comparer as boxed values, so a custom comparer decides how DateTime and double
            /// values rank.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                OHLC other = (OHLC)obj;
                {
                    return this != null ? TickViewLib.CompareOHLCWithComparer(comp, this, obj, other, null) : ((OHLC)obj != null ? -1 : 0);
                }
            }

            /// <summary>
            /// Fields are folded from Close back to Time; each step adds the constant, the field's
            /// hash and (hash &lt;&lt; 6) + (hash &gt;&gt; 2) of the running value. Starting from
            /// 0, the first step gives the constant plus the hash of Close. Int overflow wraps in
            /// the default unchecked context.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                {
                    int hash = 0;
                    hash = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.BarClose) + ((hash << 6) + (hash >> 2));
                    hash = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.BarLow) + ((hash << 6) + (hash >> 2));
                    hash = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.BarHigh) + ((hash << 6) + (hash >> 2));
                    hash = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.BarOpen) + ((hash << 6) + (hash >> 2));
                    hash = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.BarRealTime) + ((hash << 6) + (hash >> 2));
                    hash = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.BarTime) + ((hash << 6) + (hash >> 2));
                    return hash;
                }
            }

            /// <summary>
            /// Hashes with the F# generic equality comparer, so both hashing paths share the field
            /// order above.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Both times are compared through the comparer, but prices use ==, so a NaN price
            /// makes two otherwise identical bars unequal here, unlike Equals(OHLC).
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                {
                    if (this == null)
                    {
                        return obj == null;
                    }
                    else
                    {
                        // A null or non-OHLC argument ends up in the final else and returns false.
                        TickViewLib.OHLC other = obj as TickViewLib.OHLC;
                        if (other != null)
                        {
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.BarTime, other.BarTime))
                            {
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.BarRealTime, other.BarRealTime))
                                {
                                    if (this.BarOpen == other.BarOpen)
                                    {
                                        if (this.BarHigh == other.BarHigh)
                                        {
                                            if (this.BarLow == other.BarLow)
                                            {
                                                return this.BarClose == other.BarClose;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            /// <summary>
            /// Null argument gives false; the two timestamps are checked first and only then the
            /// prices, via EqualsOHLCValues, where NaN equals NaN.
            /// </summary>
            public bool Equals(OHLC obj)
            {
                return this == null ? obj == null : (obj != null && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.BarTime, obj.BarTime) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.BarRealTime, obj.BarRealTime) ? TickViewLib.EqualsOHLCValues(this, obj, null) : false);
            }

            /// <summary>
            /// Any argument that is not an OHLC, including null, is unequal without further checks.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                OHLC other = obj as OHLC;
                return other != null ? this.Equals(other) : false;
            }
        }

        /// <summary>OHLC order: time, real time, open, high, low, close; a null one first.</summary>
        internal static int CompareOHLC(OHLC a, OHLC b, Unit unitVar)
        {
            // A null right side ranks below any bar.
            if (b == null) return 1;
            // Lexicographic: the first non-zero field decides. Example: equal Time but a.RealTime
            // earlier gives a negative result whatever the prices. double.CompareTo ranks NaN
            // below every number and equal to NaN.
            int c = a.BarTime.CompareTo(b.BarTime);
            if (c == 0) c = a.BarRealTime.CompareTo(b.BarRealTime);
            if (c == 0) c = a.BarOpen.CompareTo(b.BarOpen);
            if (c == 0) c = a.BarHigh.CompareTo(b.BarHigh);
            if (c == 0) c = a.BarLow.CompareTo(b.BarLow);
            if (c == 0) c = a.BarClose.CompareTo(b.BarClose);
            return c;
        }

        /// <summary>The four prices equal (ER semantics: NaN equals NaN).</summary>
        internal static bool EqualsOHLCValues(OHLC a, OHLC b, Unit unitVar)
        {
            // double.Equals rather than ==, which is what makes NaN equal to NaN here.
            return a.BarOpen.Equals(b.BarOpen) && a.BarHigh.Equals(b.BarHigh) && a.BarLow.Equals(b.BarLow) && a.BarClose.Equals(b.BarClose);
        }

        /// <summary>
        /// Comparer-driven counterpart of CompareOHLC; the fields are boxed into the comparer in
        /// the same order.
        /// </summary>
        internal static int CompareOHLCWithComparer(System.Collections.IComparer comp, OHLC a, object obj, OHLC b, Unit unitVar)
        {
            if (b == null) return 1;
            int c = comp.Compare(a.BarTime, b.BarTime);
            if (c == 0) c = comp.Compare(a.BarRealTime, b.BarRealTime);
            if (c == 0) c = comp.Compare(a.BarOpen, b.BarOpen);
            if (c == 0) c = comp.Compare(a.BarHigh, b.BarHigh);
            if (c == 0) c = comp.Compare(a.BarLow, b.BarLow);
            if (c == 0) c = comp.Compare(a.BarClose, b.BarClose);
            return c;
        }

        /// <summary>
        /// Invokes both thunks anew on each CalcMinMax and each draw, so the latest plot settings
        /// and data are always used.
        /// </summary>
        public class TickDataRenderer : INodeRenderer
        {
            internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, TickDataPlot> plotF;
            internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpMap<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>>> dataF;

            /// <summary>Draws the view's value map with its plot; the position mapping is not
            /// kept (the map is keyed by position already).</summary>
            internal TickDataRenderer(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpMap<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>>> dataF, Microsoft.FSharp.Core.FSharpFunc<int, double> indToInter, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, TickDataPlot> plotF)
            {
                this.dataF = dataF;
                this.plotF = plotF;
            }

            /// <summary>
            /// Bars from all groups whose position lies in [from, to] contribute only their
            /// price-level sets, not their OHLC prices. With nothing in range the fold returns
            /// Utils.defaultMinMax unchanged.
            /// </summary>
            Tuple<double, double> INodeRenderer.CalcMinMax(Tuple<double, double> fromTo)
            {
                double toX = fromTo.Item2;
                double fromX = fromTo.Item1;
                TickViewLib.BarMinMaxFolder folder = new TickViewLib.BarMinMaxFolder();
                Tuple<double, double> defaultMinMax = Utils.defaultMinMax;
                // The constructor takes the upper bound first, so to is passed before from.
                TickViewLib.KeyRangeFilter filter = new TickViewLib.KeyRangeFilter(toX, fromX);
                FSharpMap<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>> data = this.dataF.Invoke((Microsoft.FSharp.Core.Unit)null);
                // Collect turns each group's inner map into its (position, bar) pairs, Choose
                // keeps the in-range values and Fold merges each into the running min/max.
                return Microsoft.FSharp.Collections.SeqModule.Fold(folder, defaultMinMax, Microsoft.FSharp.Collections.SeqModule.Choose(filter, Microsoft.FSharp.Collections.SeqModule.Collect<KeyValuePair<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>>, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>, KeyValuePair<double, Tuple<OHLC, FSharpSet<double>>>>(new TickViewLib.MapValueSelector(), data)));
            }

            [CompilationArgumentCounts(new int[]
              {
                1,
                1
              })
            ]
            FSharpFunc<IGraphics, Unit> INodeRenderer.ToRender(XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF)
            {
                // Captures the transform and range thunk; the work happens when the returned
                // closure is given a graphics object.
                return new TickViewLib.RenderClosure(this, trans, fromToF);
            }
        }

        /// <summary>
        /// Holds the running min and max while Fold waits for the next level value.
        /// </summary>
        internal class MinMaxMerge : FSharpFunc<double, Tuple<double, double>>
        {

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double InnerMin;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double InnerMax;

            internal MinMaxMerge(double innerMin, double innerMax)

            {
                this.InnerMin = innerMin;
                this.InnerMax = innerMax;
            }

            /// <summary>
            /// A single level counts as both its own minimum and maximum when merged.
            /// </summary>
            public override Tuple<double, double> Invoke(double v)
            {
                return Utils.mergeMinMax(this.InnerMin, this.InnerMax, v, v);
            }

        }

        /// <summary>
        /// Curried step for SeqModule.Fold over a level set: each call splits the state tuple and
        /// returns a MinMaxMerge waiting for the next value.
        /// </summary>
        internal class MinMaxCurry : FSharpFunc<Tuple<double, double>, FSharpFunc<double, Tuple<double, double>>>
        {

            internal MinMaxCurry()
            {
            }

            public override FSharpFunc<double, Tuple<double, double>> Invoke(Tuple<double, double> tupledArg)
            {
                double minMax = tupledArg.Item1;
                double minMax_1 = tupledArg.Item2;
                return new TickViewLib.MinMaxMerge(minMax, minMax_1);
            }

        }

        /// <summary>
        /// Outer fold step of CalcMinMax: it reduces one bar's level set to its own min/max,
        /// starting from Utils.defaultMinMax, then merges that into the running range.
        /// </summary>
        internal class BarMinMaxFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Tuple<double, double>, Tuple<OHLC, FSharpSet<double>>, Tuple<double, double>>
        {

            internal BarMinMaxFolder()
            {
            }

            public override Tuple<double, double> Invoke(Tuple<double, double> minMax, Tuple<OHLC, FSharpSet<double>> tupledArg)
            {
                // The OHLC half of the pair is never read; only the levels shape the range.
                FSharpSet<double> levels = tupledArg.Item2;
                double currentMin = minMax.Item1;
                double currentMax = minMax.Item2;
                Tuple<double, double> levelMinMax;
                {
                    FSharpFunc<Tuple<double, double>, FSharpFunc<double, Tuple<double, double>>> levelFolder = new TickViewLib.MinMaxCurry();
                    double defaultMin = Utils.defaultMinMax.Item1;
                    double defaultMax = Utils.defaultMinMax.Item2;
                    levelMinMax = Microsoft.FSharp.Collections.SeqModule.Fold(levelFolder, new Tuple<double, double>(defaultMin, defaultMax), levels);
                }

                return Utils.mergeMinMax(currentMin, currentMax, levelMinMax.Item1, levelMinMax.Item2);
            }

        }

        /// <summary>
        /// Choose callback that keeps a bar only when its position key lies inside the closed
        /// range.
        /// </summary>
        internal class KeyRangeFilter : FSharpFunc<KeyValuePair<double, Tuple<OHLC, FSharpSet<double>>>, FSharpOption<Tuple<OHLC, FSharpSet<double>>>>
        {
            public double RangeMax;
            public double RangeMin;

            internal KeyRangeFilter(double rangeMax, double rangeMin) {
                this.RangeMax = rangeMax;
                this.RangeMin = rangeMin;
            }

            public override FSharpOption<Tuple<OHLC, FSharpSet<double>>> Invoke(KeyValuePair<double, Tuple<OHLC, FSharpSet<double>>> kv)
            {
                bool inRange;
                // Both ends are inclusive, matching the check in RenderClosure.Invoke.
                if (RangeMin <= kv.Key)
                {
                    inRange = kv.Key <= RangeMax;
                }
                else
                {
                    inRange = false;
                }

                // A null FSharpOption is F#'s None, which Choose drops.
                return inRange ? FSharpOption<Tuple<OHLC, FSharpSet<double>>>.Some(kv.Value) : null;
            }

        }

        /// <summary>
        /// Collect callback that drops the group key and hands on the inner position-to-bar map as
        /// the sequence to flatten.
        /// </summary>
        internal class MapValueSelector : FSharpFunc<KeyValuePair<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>>, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>>
        {

            internal MapValueSelector()
            {
            }

            public override FSharpMap<double, Tuple<OHLC, FSharpSet<double>>> Invoke(KeyValuePair<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>> kv)
            {
                return kv.Value;
            }
        }

        internal partial class RenderClosure : FSharpFunc<IGraphics, Unit>
        {
            public TickDataRenderer @this;
            public XYTransform trans;
            public FSharpFunc<Unit, Tuple<double, double>> fromToF;

            /// <summary>
            /// Keeps the renderer, transform and range thunk so each draw can read them.
            /// </summary>
            internal RenderClosure(TickDataRenderer @this, XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF)
            {
                this.@this = @this;
                this.trans = trans;
                this.fromToF = fromToF;
            }

            /// <summary>
            /// Each price level of each bar in [from, to] is drawn as a dot of the plot's size, in
            /// the plot's colour for the bar group's key (or its first colour).
            /// </summary>
            public override Unit Invoke(IGraphics g)
            {
                // Range and plot are read once per draw, so every group in one pass uses the same
                // range and settings.
                Tuple<double, double> fromTo = fromToF.Invoke(null);
                TickDataPlot plot = @this.plotF.Invoke(null);
                // The UI context is taken from a shared mutable cell at draw time and is used to
                // create the brushes.
                IUIContext ui = Environment._uiContext.contents;
                // The plot's second item is used as the dot diameter, in UI units.
                double d = plot.item2;
                foreach (KeyValuePair<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>> grp in @this.dataF.Invoke(null))
                {
                    FSharpOption<MisaNo.UI.Primitive.Color> cOpt = plot.item1.TryFind(grp.Key);
                    // A group with no colour for its key is skipped only when the colour map is
                    // empty; otherwise it falls back below.
                    if (cOpt == null && plot.item1.IsEmpty) continue;
                    // The fallback is the map's first entry, which for an F# map is the one with
                    // the lowest key. One brush is made per group and shared by all its dots.
                    SolidBrush brush = ui.CreateSolidBrush(cOpt != null ? cOpt.Value : SeqModule.Head(plot.item1).Value);
                    foreach (KeyValuePair<double, Tuple<OHLC, FSharpSet<double>>> bar in grp.Value)
                    {
                        // Keys are already in the inter coordinate space, so they are compared
                        // directly against the range and then converted to UI x.
                        if (bar.Key < fromTo.Item1 || bar.Key > fromTo.Item2) continue;
                        double x = trans.XInterToUI.Invoke(bar.Key);
                        foreach (double level in bar.Value.Item2)
                        {
                            // Levels are prices, so they go through ValToInter before YInterToUI.
                            double y = trans.YInterToUI.Invoke(trans.ValToInter.Invoke(level));
                            // The ellipse is centred on (x, y): with d = 4, x = 100 and y = 50 the
                            // rectangle is 98, 48, 4, 4.
                            g.FillEllipse(brush, x - d / 2.0, y - d / 2.0, d, d);
                        }
                    }
                }
                // F# represents Unit as null.
                return null;
            }
        }
    }
}
