/*
 * Declares the label members that font-size adjustment code works through. These include saved
 * originals of the formatted text and font size, and a replaceable measure function.
 */
using AppCommon.Controls;
using System;
using Xamarin.Forms;

namespace AppCommon.Effects
{
    /// <summary>
    /// Difine 需要的方法，共用
    /// </summary>
    public interface IAdjustLabel
    {
        double Width { get; }
        double Height { get;  }

        string Text { get; set; }

        FormattedString FormattedText { get; set; }

        FormattedString OrgFormattedText { get; set; }

        double FontSize { get; set; }

        double? OrgFontSize { get; set; }

        Color BackgroundColor { get; set; }

        FontAttributes FontAttributes { get; set; }

        string FontFamily { get; set; }

        float MinimumFontSize { get; set; }

        int Lines { get; set; }

        bool AdjustFontSize { get; set; }

        /// <summary>
        /// A replaceable transform from one SizeRequest to another.
        /// </summary>
        Func<SizeRequest, SizeRequest> OnMeasurePlatForm { get; set; }
    }
}
