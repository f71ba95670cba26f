/*
 * Contract telling whether a view may rotate and whether it keeps its navigation bar when rotated.
 */
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Lazy = System.Lazy<Xamarin.Forms.View[]>;

namespace AppCommon
{
    public interface IRotatable
    {
        bool IsRotatable { get; }
        bool ShowNavBarWhenRotate { get; }
    }

}
