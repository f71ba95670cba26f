/*
 * Declares the two kinds of datum the series data uses: Real and Virtual.
 */
namespace Trading.SeriesData
{
    using System;

    using Microsoft.FSharp.Core;

    // Type of Datum
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum DatumType
    {
        Real,
        Virtual
    }
}
