using System;

namespace Trading.Chart
{
    /// <summary>
    /// Maps between absolute x positions and internal x values.
    /// </summary>
    public interface IAbXInterMapper
    {
        /// <summary>
        /// Converts an absolute x position to the internal x scale; InterToAb maps back the other
        /// way.
        /// </summary>
        double AbToInter(BaseTypes.AbsoluteX absoluteX);
        BaseTypes.AbsoluteX InterToAb(double inter);
    }

    /// <summary>
    /// An element of the chart that owns a view port.
    /// </summary>
    public interface IHasViewport
    {
        /// <summary>
        /// The viewport and its attribute can both be replaced at run time.
        /// </summary>
        ViewportAttr Attribute { get; set; }
        BaseTypes.Viewport Viewport { get; set; }
        ViewportMode ViewportMode { set; }
        BaseTypes.Viewport CurrentViewport { get; }
        /// <summary>
        /// The width given to one datum along the x axis.
        /// </summary>
        double DatumWidth { get; set; }
    }

    /// <summary>
    /// Maps the time of a time series to internal x values and back.
    /// </summary>
    public interface ITSTimeMapper
    {
        /// <summary>
        /// Must be called before SetTime or ToInter, so that the mapper is sized for count entries
        /// of the given data type and session.
        /// </summary>
        void Init(int count, BaseTypes.DataType dataType, BaseTypes.SessionInfo sessionInfo);
        void SetTime(int index, DateTime time);
        void SetTimeAll(int index, DateTime[] times);
        double ToInter(DateTime time);
        /// <summary>
        /// Returns the time for an internal x value together with a double that goes with it.
        /// </summary>
        Tuple<DateTime, double> ToTimeN(double inter);
        void Remove(int index);
        void Reset();
        BaseTypes.DataType DataType { get; }
    }
}
