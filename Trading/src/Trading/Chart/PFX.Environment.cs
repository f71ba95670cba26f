/*
 * Presents the chart's environment values as static module members, each one reading, and in some
 * cases writing, a matching ChartSettings member. Most getters return FSharpRef cells, which
 * callers read or change through their Value; the few properties with setters store the new value
 * back into ChartSettings directly. The two boolean flags and the double margin are plain values
 * rather than cells.
 */
namespace Trading.Chart
{
    using System;
    using Microsoft.FSharp.Core;
    using App.Charting;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Environment
    {
        /// <summary>
        /// A function value that ignores its unit argument and yields 0, shaped like the function
        /// held in _systemDayF's cell.
        /// </summary>
        internal class ZeroDayFunc : FSharpFunc<Unit, int>
        {
            public override int Invoke(Unit unitVar0)
            {
                return 0;
            }
        }

        /// <summary>
        /// Callers take the cell's Value and invoke it with unit to get an int.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<FSharpFunc<Unit, int>> _systemDayF
        {
            get
            {
                return ChartSettings.NextIdProvider;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<double> _mainLabelSpace
        {
            get
            {
                return ChartSettings.DefaultScale;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<double> _subLabelSpace
        {
            get
            {
                return ChartSettings.MinScale;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<double> _devPixelRatio
        {
            get
            {
                return ChartSettings.UnitScale;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<double> _vPortMarginMinimum
        {
            get
            {
                return ChartSettings.SmallStep;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<double> _vPortDataAndLeftMarginMinimum
        {
            get
            {
                return ChartSettings.LargeStep;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<double> _handlerMargin
        {
            get
            {
                return ChartSettings.Padding;
            }
        }

        /// <summary>
        /// The setter assigns a whole cell to ChartSettings.Tolerance; to change only the number,
        /// set Value on the cell the getter returns.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<double> _yMinMaxPtMargin
        {
            get
            {
                return ChartSettings.Tolerance;
            }
            set
            {
                ChartSettings.Tolerance = value;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static double _mainYMinMaxHeightMargin
        {
            get
            {
                return ChartSettings.BarSpacing;
            }
            set
            {
                ChartSettings.BarSpacing = value;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<MisaNo.UI.IUIContext> _uiContext
        {
            get
            {
                return ChartSettings.UiContext;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static MisaNo.Util.Util.IdGen _idGen
        {
            get
            {
                return ChartSettings.IdGenerator;
            }
        }

        /// <summary>
        /// A plain boolean passed straight through to ChartSettings.IsEnabled on both read and
        /// write.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static bool dumpControllerEvt
        {
            get
            {
                return ChartSettings.IsEnabled;
            }
            set
            {
                ChartSettings.IsEnabled = value;
            }
        }

        /// <summary>
        /// A plain boolean passed straight through to ChartSettings.IsLocked on both read and
        /// write.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static bool dumpViewCoreRenderer
        {
            get
            {
                return ChartSettings.IsLocked;
            }
            set
            {
                ChartSettings.IsLocked = value;
            }
        }
    }
}
