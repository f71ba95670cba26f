/*
 * Receives series data as an initial array or as single appended or updated items.
 */
namespace Trading.SeriesData
{
    using Microsoft.FSharp.Core;

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IDataHandler<datumT>
    {
        void OnInitial(datumT[] Datum);
        void OnAppend(datumT Datum);
        void OnUpdate(datumT Datum);
    }
}
