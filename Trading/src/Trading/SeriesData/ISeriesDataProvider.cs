/*
 * Registers a handler for ChDatum or TickDatum items under an identifier of type regT, and
 * unregisters it by that identifier alone.
 */
namespace Trading.SeriesData
{
    using Microsoft.FSharp.Core;

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface ISeriesDataProvider<regT>
    {
        void RegistCh(regT identify, IDataHandler<ChDatum> ChDataHandler);
        void RegistTick(regT identify, IDataHandler<TickDatum> TickDataHandler);

        void UnRegistCh(regT identify);
        void UnRegistTick(regT identify);
    }
}
