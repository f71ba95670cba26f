/*
 * Rounds the corners of a cached image by turning CornerRadius into a single rounded-corner
 * transformation. Both the bindable property's change callback and the OnPropertyChanged override
 * call OnCornerRadiusChanged, which replaces the whole Transformations list. A size change also
 * re-runs it, because the AspectFit branch passes the current width and height.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Forms;
using AppCommon;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using FFImageLoading.Work;
using FFImageLoading.Transformations;

namespace AppCommon.Controls
{
    public class RoundImage : CachedImage
    {
        /// <summary>
        /// Default 0 means no rounding is applied.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(double), typeof(RoundImage), (double)0, BindingMode.TwoWay, null, (d, o, n) => ((RoundImage)d).OnCornerRadiusChanged(), null, null);

        /// <summary>
        /// 圆角大小
        /// </summary>
        public double CornerRadius
        {
            get { return (double)base.GetValue(CornerRadiusProperty); }
            set { base.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// 属性变化
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Size changes are included because the AspectFit branch builds its transformation
            // from the current Width and Height.
            if (propertyName == HeightProperty.PropertyName || propertyName == WidthProperty.PropertyName || propertyName == CornerRadiusProperty.PropertyName)
            {
                OnCornerRadiusChanged();
            }
        }

        /// <summary>
        /// 处理圆角
        /// </summary>
        private void OnCornerRadiusChanged()
        {
            if (this.Aspect == Aspect.AspectFit && CornerRadius > 0 && this.Height > 0 && this.Width > 0)
            {
                // The radius is doubled before it is passed, so CornerRadius 8 gives 16, together
                // with the laid-out size.
                this.Transformations = new List<ITransformation> { new RoundedTransformation(CornerRadius * 2, this.Width, this.Height) };
            }
            else if (CornerRadius > 0)
            {
                this.Transformations = new List<ITransformation> { new RoundedTransformation(CornerRadius * 2) };
            }
        }

    }
}
