using Android.Views;
using Android.Widget;
using Xamarin.Forms;

namespace AppCommon.Droid.Helper
{
    /// <summary>
    /// Spaces the lines of a native TextView at a multiple of their normal height for
    /// LineHeightEffect. The spacing the view had first is kept and put back on detach.
    /// </summary>
    public class LineHeightForTextView
    {
        private ViewGroup _container;
        private Android.Views.View _control;
        private Element _element;
        private readonly float _multiple;
        private float? _orgMultiplier;
        private float _orgExtra;

        public LineHeightForTextView(ViewGroup container, Android.Views.View control, Element element, float multiple)
        {
            _container = container;
            _control = control;
            _element = element;
            _multiple = multiple;
        }

        public void Update()
        {
            if (_control is TextView textView)
            {
                if (!_orgMultiplier.HasValue)
                {
                    _orgExtra = textView.LineSpacingExtra;
                    _orgMultiplier = textView.LineSpacingMultiplier;
                }
                textView.SetLineSpacing(_orgExtra, _multiple);
            }
        }

        /// <summary>
        /// Puts the original spacing back while the view is still in use.
        /// </summary>
        public void OnDetachedIfNotDisposed()
        {
            if (_control is TextView textView && _orgMultiplier.HasValue)
            {
                textView.SetLineSpacing(_orgExtra, _orgMultiplier.Value);
            }
        }

        public void OnDetached()
        {
            _container = null;
            _control = null;
            _element = null;
        }
    }
}
