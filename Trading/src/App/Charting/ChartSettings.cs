/*
 * Holds process-wide chart settings as static fields, filled once by the static constructor before
 * any member of the class is first used. Most values sit inside F# ref cells, so a caller changes
 * a setting by writing the cell's contents rather than the field, and every reader of that cell
 * sees the change. Tolerance, BarSpacing and the three state fields are plain writable fields
 * instead.
 */
namespace App.Charting {
  using System;
  internal static class ChartSettings {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, int>> NextIdProvider;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpRef<double> DefaultScale;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpRef<double> MinScale;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpRef<double> UnitScale;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpRef<double> SmallStep;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpRef<double> LargeStep;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpRef<double> Padding;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Core.FSharpRef<double> Tolerance;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static double BarSpacing;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpRef<MisaNo.UI.IUIContext> UiContext;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly MisaNo.Util.Util.IdGen IdGenerator;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static bool IsEnabled;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static bool IsLocked;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int Level;
    static ChartSettings() {
      NextIdProvider = new Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, int>>(new Trading.Chart.Environment.ZeroDayFunc());
      DefaultScale = new Microsoft.FSharp.Core.FSharpRef<double>(50.0);
      MinScale = new Microsoft.FSharp.Core.FSharpRef<double>(10.0);
      UnitScale = new Microsoft.FSharp.Core.FSharpRef<double>(1.0);
      SmallStep = new Microsoft.FSharp.Core.FSharpRef<double>(5.0);
      LargeStep = new Microsoft.FSharp.Core.FSharpRef<double>(150.0);
      Padding = new Microsoft.FSharp.Core.FSharpRef<double>(4.0);
      Tolerance = new Microsoft.FSharp.Core.FSharpRef<double>(0.05);
      BarSpacing = 32.0;
      // Starts with an empty context object, so the cell holds a non-null value before another
      // context is stored.
      UiContext = new Microsoft.FSharp.Core.FSharpRef<MisaNo.UI.IUIContext>(new MisaNo.UI.EmptyUIContext());
      IdGenerator = new MisaNo.Util.Util.IdGen();
      // Both flags would already default to false; setting them here only makes the starting state
      // explicit.
      IsEnabled = false;
      IsLocked = false;
    }
  }
}
