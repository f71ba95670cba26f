namespace MisaNo.SeriesData
{
    /// <summary>
    /// A series of data that can be shifted.
    /// </summary>
    public interface ISeries
    {
        /// <summary>
        /// Count of stored values; shifting does not change it.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// ShiftCount and IndexerShiftCount are held apart, so the indexer can be offset on its
        /// own.
        /// </summary>
        int ShiftCount { get; set; }
        int IndexerShiftCount { get; set; }
    }

    /// <summary>
    /// A series of data with indexed access to its values.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISeries<T> : ISeries
    {
        /// <summary>
        /// Raw backing values; the indexer may apply IndexerShiftCount on top of these.
        /// </summary>
        T[] Values { get; }
        T this[int index] { get; }
    }
}
