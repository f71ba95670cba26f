/*
 * Builds two control templates in code, one drawing a plus icon and one a minus icon, over a
 * rounded background. Each LoadDataTemplate call creates a new grid that holds a rounded rectangle
 * and a tinted image in the same single cell. The rectangle's background color is template-bound
 * to the templated parent's BackColor and the image tint to its TextColor, so each control using a
 * template sets its own colors.
 */
using System.IO;
using System.IO.Compression;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using AppCommon.Controls;

namespace ElnoRex
{
    #region Application
    public partial class App : AppBase
    {
        /// <summary>
        /// Produces the plus variant; every call builds a new visual tree, so no view instance is
        /// shared between controls.
        /// </summary>
        private sealed class PlusIconTemplate
        {
            internal object LoadDataTemplate()
            {
                var vTab = new TemplateBindingExtension();
                var roundRectView = new RoundRectView();
                var vImg = new TemplateBindingExtension();
                var tintedImage = new TintedImage();
                var grid = new Grid();
                grid.HorizontalOptions = LayoutOptions.Fill;
                grid.VerticalOptions = LayoutOptions.Fill;

                // Both children sit in row 0, column 0, so they overlap; the image, added after
                // the rectangle, is drawn over it.
                roundRectView.SetValue(Grid.RowProperty, 0);
                roundRectView.SetValue(Grid.ColumnProperty, 0);
                vTab.Path = "BackColor";
                // Converting the extension to a binding directly, with a null service provider,
                // yields a template binding to the templated parent's BackColor rather than a
                // binding to the binding context.
                var vBind = ((IMarkupExtension<BindingBase>)vTab).ProvideValue(null);
                roundRectView.SetBinding(VisualElement.BackgroundColorProperty, vBind);
                // A corner radius of 18 with zero stroke width gives a filled rounded shape with
                // no outline.
                roundRectView.SetValue(RoundRectView.CornerRadiusProperty, 18f);
                roundRectView.SetValue(RoundRectView.StrokeWidthProperty, 0f);
                grid.Children.Add(roundRectView);

                tintedImage.SetValue(Grid.RowProperty, 0);
                tintedImage.SetValue(Grid.ColumnProperty, 0);
                // AspectFit scales the icon to fit the cell while keeping its proportions, leaving
                // empty margins where the cell and image ratios differ.
                tintedImage.SetValue(FFImageLoading.Forms.CachedImage.AspectProperty, Aspect.AspectFit);
                tintedImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                tintedImage.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("plus.png"));
                vImg.Path = "TextColor";
                var vBind1 = ((IMarkupExtension<BindingBase>)vImg).ProvideValue(null);
                // The tint follows the parent's TextColor, so the icon takes the control's text
                // color.
                tintedImage.SetBinding(TintedImage.TintColorProperty, vBind1);
                tintedImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                grid.Children.Add(tintedImage);
                return grid;
            }
        }
        /// <summary>
        /// Same tree as the plus template, with only the image source changed, so any layout change
        /// has to be made in both classes.
        /// </summary>
        private sealed class MinusIconTemplate
        {
            internal object LoadDataTemplate()
            {
                var vTab = new TemplateBindingExtension();
                var roundRectView = new RoundRectView();
                var vImg = new TemplateBindingExtension();
                var tintedImage = new TintedImage();
                var grid = new Grid();
                grid.HorizontalOptions = LayoutOptions.Fill;
                grid.VerticalOptions = LayoutOptions.Fill;

                roundRectView.SetValue(Grid.RowProperty, 0);
                roundRectView.SetValue(Grid.ColumnProperty, 0);
                vTab.Path = "BackColor";
                var vBind = ((IMarkupExtension<BindingBase>)vTab).ProvideValue(null);
                roundRectView.SetBinding(VisualElement.BackgroundColorProperty, vBind);
                roundRectView.SetValue(RoundRectView.CornerRadiusProperty, 18f);
                roundRectView.SetValue(RoundRectView.StrokeWidthProperty, 0f);
                grid.Children.Add(roundRectView);

                tintedImage.SetValue(Grid.RowProperty, 0);
                tintedImage.SetValue(Grid.ColumnProperty, 0);
                tintedImage.SetValue(FFImageLoading.Forms.CachedImage.AspectProperty, Aspect.AspectFit);
                tintedImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                tintedImage.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("minus.png"));
                vImg.Path = "TextColor";
                var vBind1 = ((IMarkupExtension<BindingBase>)vImg).ProvideValue(null);
                tintedImage.SetBinding(TintedImage.TintColorProperty, vBind1);
                tintedImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                grid.Children.Add(tintedImage);
                return grid;
            }
        }
    }
    #endregion Application
}
