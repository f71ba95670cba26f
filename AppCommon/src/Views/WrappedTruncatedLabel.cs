/*
 * Extends Label with a bindable integer Lines property, defaulting to 2 and stored through
 * LinesProperty, so it can be set from bindings or styles.
 */
using MELSALIN.Model;
using MELSALIN.Model.Core;
using Xamarin.Forms;



namespace AppCommon.Views
{
    public class WrappedTruncatedLabel :Label
    {
       public int Lines { get => (int)GetValue(LinesProperty); set => SetValue(LinesProperty, value); }
                      
        public WrappedTruncatedLabel()
        {
        }
        
        public static readonly BindableProperty LinesProperty =
        BindableProperty.Create(nameof (Lines),typeof (int), typeof(WrappedTruncatedLabel), 2);
    }
}
