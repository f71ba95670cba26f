/*
 * Holds named default parameter sets for chart indicators. Each set is an immutable F# list of
 * name/value pairs, and each value is boxed as object next to a TypeOfValue tag marking it INT or
 * DOUBLE. The static constructor builds every list once, before the first access to any static
 * member, and the readonly fields keep those references fixed afterwards. Several sets reuse keys
 * such as Kikan or Sigma1 with different numbers, so a reader has to pick the list first and then
 * look up the name inside it. Each list is built head-first with Cons, so its entries come back in
 * the order they are written.
 */
using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Trading;
using Trading.Chart;


namespace App.Charting
{
  /// <summary>
  /// The class has no instance members, and its only method is the static constructor, so callers
  /// read the fields directly. Being internal, it is visible only inside this assembly.
  /// </summary>
  internal static class IndicatorDefaults
  {
    /// <summary>
    /// DebuggerBrowsableState.Never hides the field from debugger variable windows and does not
    /// change how code reads it. This set holds Short 10, Middle 20 and Long 40, all INT.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> ShortMiddleLongPeriods;

    /// <summary>
    /// Holds the same names and INT values as ShortMiddleLongPeriods (10, 20, 40) but in separate
    /// objects. ReferenceEquals between the two is false, while F# structural Equals compares
    /// element by element and finds them equal. Editing one list's line in the constructor leaves
    /// the other untouched.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> ShortMiddleLongAlternate;

    /// <summary>
    /// Holds Short 15, Middle 30 and Long 60, each 1.5 times the matching entry of
    /// ShortMiddleLongPeriods (10 × 1.5 = 15, 20 × 1.5 = 30, 40 × 1.5 = 60). Its contents equal
    /// those of ShortMiddleLongWide.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> ScaledShortMiddleLongPeriods;

    /// <summary>
    /// One-entry list holding Kikan 14 as INT. SecondaryKikan and TertiaryKikan hold the same pair,
    /// each in its own instance.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> PrimaryKikan;

    /// <summary>
    /// Three INT entries in this order: MacdShort 5, MacdLong 20, SignalKikan 3.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> MacdParameters;

    /// <summary>
    /// Uses the same keys in the same order as MacdParameters, with 7, 25 and 5 in place of 5, 20
    /// and 3. Code that switches between the two sets can read the same names from either.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> AltMacdParameters;

    /// <summary>
    /// Mixes tags in one list: Kikan 10 is INT, while Sigma1 0.3, Sigma2 0.6 and Sigma3 0.9 are
    /// DOUBLE. A consumer must check each entry's tag, or know its name, before unboxing. Unboxing
    /// the Kikan entry straight to double throws InvalidCastException.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> KikanSigmaFractions;

    /// <summary>
    /// Holds TenkanKikan 9, KijunKikan 26 and SpanKikan 26, all INT. The last two carry equal
    /// values under different names, so a lookup must use the exact key.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> IchimokuPeriods;

    /// <summary>
    /// Holds Kikan 25 as INT, then Sigma1 1, Sigma2 3 and Sigma3 1 as DOUBLE. Sigma1 and Sigma3 are
    /// equal, and unlike KikanSigmaFractions the sigma values do not rise in key order.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> KikanSigmaWeights;

    /// <summary>
    /// Holds KKikan 9, DKikan 3 and SDKikan 3, all INT.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> StochasticPeriods;

    /// <summary>
    /// Two DOUBLE entries: Step 0.02 and MaxVal 0.2. ParabolicStepSettings repeats both values
    /// after an extra leading AfInit entry.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> StepLimits;

    /// <summary>
    /// Holds Kikan 9 and Kikan2 12, both INT. A name search for "Kikan" matches only the first
    /// entry, because the comparison is on the whole string.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> PairedKikanPeriods;

    /// <summary>
    /// Holds Short/Middle/Long at 15/30/60, the same as ScaledShortMiddleLongPeriods entry for
    /// entry, though the lists are separate objects.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> ShortMiddleLongWide;

    /// <summary>
    /// Holds Kikan 14 as INT, the same contents as PrimaryKikan and TertiaryKikan.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> SecondaryKikan;

    /// <summary>
    /// Holds Kikan 14 as INT, the same contents as PrimaryKikan and SecondaryKikan.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> TertiaryKikan;

    /// <summary>
    /// Holds Kikan 15 and Term 1, both INT.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> KikanTermPair;

    /// <summary>
    /// Holds DMIKikan 15, ADXKikan 25 and ADXRKikan 3, all INT. DualAdxPeriods uses numbered keys
    /// instead (ADX1Kikan and so on), so a lookup for "ADXKikan" finds nothing there.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> DirectionalMovementPeriods;

    /// <summary>
    /// Five INT entries, Ma1 to Ma5, at 5, 25, 50, 75 and 100. From Ma2 onward each step adds 25.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> MovingAverageLengths;

    /// <summary>
    /// Uses the same Ma1 to Ma5 keys with values 15, 30, 60, 70 and 80. These are not a fixed
    /// multiple of MovingAverageLengths: Ma1 is 3 × 5, but Ma4 is 70 against 75. Neither set can be
    /// computed from the other by one factor.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> ScaledMovingAverageLengths;

    /// <summary>
    /// Holds Kikan1 9, Kikan2 26 and Kikan3 52, all INT. Kikan3 is twice Kikan2 (26 × 2 = 52).
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> IchimokuTriplet;

    /// <summary>
    /// Holds Kikan 14 and SKikan 10, both INT.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> SmoothedKikanPair;

    /// <summary>
    /// Five INT entries: DMIKikan 14, ADX1Kikan 9, ADXR1Kikan 14, ADX2Kikan 14 and ADXR2Kikan 14.
    /// The numbered keys let two ADX/ADXR pairs sit in one list without repeating a name.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> DualAdxPeriods;

    /// <summary>
    /// Holds Kikan 25 and ATRKikan 25 as INT, then Sigma1 1, Sigma2 2 and Sigma3 3 as DOUBLE.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> AtrSigmaPeriods;

    /// <summary>
    /// Five entries: Kikan 75 and FutureSpan 0 as INT, then Sigma1 1, Sigma2 2 and Sigma3 3 as
    /// DOUBLE. FutureSpan's value is a boxed Int32 zero, not null, so a null check on it never
    /// fires.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> CloudSpanSettings;

    /// <summary>
    /// One-entry list holding Kikan 26 as INT.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> KikanTwentySix;

    /// <summary>
    /// Holds AfInit 0.02, Step 0.02 and MaxVal 0.2, all DOUBLE. Because AfInit is at the head, Step
    /// and MaxVal sit one position later than in StepLimits, which matters to any code that reads
    /// by index.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>> ParabolicStepSettings;

    /// <summary>
    /// The static constructor does not set this field, so it holds the int default 0 until other
    /// code assigns it. Unlike the list fields it is not readonly and can change at any time.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int ReservedCount;
    /// <summary>
    /// The runtime runs this constructor once, before the first access to any static field, even
    /// when several threads touch the class at the same time. If any assignment throws, the type
    /// cannot be initialized, and every later access raises TypeInitializationException. No list
    /// refers to another field, so the assignments can be reordered without changing any result.
    /// </summary>
    static IndicatorDefaults()
    {
      // Cons(head, tail) puts head in front of tail, so the nesting must be read from the inside
      // out. Empty ends the list, Long is added in front of it, then Middle, then Short, which
      // yields Short, Middle, Long. The (object) casts box each int as Int32, matching its INT
      // tag.
      IndicatorDefaults.ShortMiddleLongPeriods = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Short", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)10, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Middle", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)20, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Long", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)40, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // Builds new tuples and cons cells instead of reusing the ShortMiddleLongPeriods instance,
      // so the two fields share no objects even though their contents match.
      IndicatorDefaults.ShortMiddleLongAlternate = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Short", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)10, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Middle", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)20, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Long", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)40, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // Three levels of Cons ending in Empty give three entries. Adding a fourth needs one more
      // nested Cons and one more closing parenthesis pair before the final semicolon.
      IndicatorDefaults.ScaledShortMiddleLongPeriods = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Short", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)15, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Middle", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)30, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Long", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)60, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // A single entry is Cons(entry, Empty), a list of length one. Passing Empty alone would give
      // a list with no entries, where a name lookup finds nothing.
      IndicatorDefaults.PrimaryKikan = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)14, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty));
      // Entries are prepended innermost first, so SignalKikan is added last in evaluation but ends
      // up at the tail of the list.
      IndicatorDefaults.MacdParameters = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"MacdShort", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)5, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"MacdLong", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)20, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"SignalKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)3, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // The three boxed ints 7, 25 and 5 follow the same key order as MacdParameters. Swapping two
      // Cons levels swaps their list positions without changing the keys.
      IndicatorDefaults.AltMacdParameters = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"MacdShort", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)7, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"MacdLong", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)25, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"SignalKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)5, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // C# treats literals like 0.3 as double without a suffix, so the boxed type agrees with the
      // DOUBLE tag. None of 0.3, 0.6 or 0.9 has an exact binary form, so each stores the nearest
      // double.
      IndicatorDefaults.KikanSigmaFractions = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)10, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma1", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0.3, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma2", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0.6, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma3", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0.9, (TypeOfValue.DOUBLE)))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))))));
      IndicatorDefaults.IchimokuPeriods = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"TenkanKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)9, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"KijunKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)26, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"SpanKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)26, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // The d suffix on 1d and 3d makes them double before boxing. Written as 1 or 3 they would
      // box as Int32 under a DOUBLE tag, and unboxing them to double would throw
      // InvalidCastException.
      IndicatorDefaults.KikanSigmaWeights = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)25, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma1", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)1d, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma2", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)3d, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma3", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)1d, (TypeOfValue.DOUBLE)))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))))));
      // Three INT entries built the same way as the other triples. DKikan and SDKikan both box 3,
      // but as separate objects.
      IndicatorDefaults.StochasticPeriods = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"KKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)9, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"DKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)3, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"SDKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)3, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // Two Cons levels before Empty give a two-entry list. 0.02 and 0.2 are double literals that
      // box as Double, matching DOUBLE.
      IndicatorDefaults.StepLimits = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Step", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0.02, (TypeOfValue.DOUBLE))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"MaxVal", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0.2, (TypeOfValue.DOUBLE)))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)));
      // The two-entry list is Kikan then Kikan2. Because they are different strings, adding the
      // second does not shadow the first in a name search.
      IndicatorDefaults.PairedKikanPeriods = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)9, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan2", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)12, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)));
      IndicatorDefaults.ShortMiddleLongWide = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Short", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)15, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Middle", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)30, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Long", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)60, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      IndicatorDefaults.SecondaryKikan = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)14, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty));
      IndicatorDefaults.TertiaryKikan = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)14, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty));
      // Term is boxed from the int literal 1, so it is Int32 under the INT tag. Reading it as
      // double needs an unbox to int first, then a conversion.
      IndicatorDefaults.KikanTermPair = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)15, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Term", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)1, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)));
      // Three INT entries, with DMIKikan at the head and ADXRKikan at the tail.
      IndicatorDefaults.DirectionalMovementPeriods = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"DMIKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)15, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"ADXKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)25, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"ADXRKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)3, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // Five nested Cons calls followed by Empty, so the closing run has five pairs of parentheses
      // before the semicolon. Miscounting them stops the file from compiling.
      IndicatorDefaults.MovingAverageLengths = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma1", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)5, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma2", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)25, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma3", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)50, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma4", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)75, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma5", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)100, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))))))));
      IndicatorDefaults.ScaledMovingAverageLengths = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma1", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)15, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma2", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)30, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma3", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)60, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma4", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)70, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Ma5", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)80, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))))))));
      // Three INT entries, Kikan1 through Kikan3, added innermost first so Kikan1 ends at the
      // head.
      IndicatorDefaults.IchimokuTriplet = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan1", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)9, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan2", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)26, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan3", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)52, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
      // Two INT entries, Kikan 14 then SKikan 10.
      IndicatorDefaults.SmoothedKikanPair = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)14, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"SKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)10, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)));
      // Five INT entries, of which four box the value 14. Each boxing makes a distinct object, so
      // reference comparison of the values is false while Equals compares the numbers.
      IndicatorDefaults.DualAdxPeriods = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"DMIKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)14, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"ADX1Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)9, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"ADXR1Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)14, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"ADX2Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)14, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"ADXR2Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)14, TypeOfValue.INT))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))))))));
      // The INT entries come first and the DOUBLE sigmas last. Code that reads by position sees
      // Kikan at index 0 and ATRKikan at index 1.
      IndicatorDefaults.AtrSigmaPeriods = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)25, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"ATRKikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)25, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma1", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)1d, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma2", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)2d, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma3", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)3d, (TypeOfValue.DOUBLE)))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))))))));
      // Boxes FutureSpan from the int literal 0, giving an Int32 that Equals(0) matches. It does
      // not equal 0.0 boxed as double, because Int32.Equals rejects a Double.
      IndicatorDefaults.CloudSpanSettings = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)75, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"FutureSpan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0, TypeOfValue.INT))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma1", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)1d, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma2", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)2d, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Sigma3", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)3d, (TypeOfValue.DOUBLE)))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))))))));
      IndicatorDefaults.KikanTwentySix = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Kikan", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)26, TypeOfValue.INT)), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty));
      // Three DOUBLE entries with AfInit at the head. Step repeats AfInit's value 0.02 as a
      // separate boxed Double, and MaxVal 0.2 is at the tail.
      IndicatorDefaults.ParabolicStepSettings = FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons(new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"AfInit", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0.02, (TypeOfValue.DOUBLE))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"Step", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0.02, (TypeOfValue.DOUBLE)))), (FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Cons((new Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>((string)"MaxVal", new System.Tuple<object, Trading.Chart.TypeOfValue>((object)0.2, (TypeOfValue.DOUBLE)))), FSharpList<Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>.Empty)))));
    }
  }
}
