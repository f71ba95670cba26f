/*
 * Shows a text balloon with an up or down arrow next to a target rectangle, placing the whole view
 * through TranslationX/Y. A placement call stores its arguments in a closure, sets the label text
 * and runs the closure. Every later label size change runs the closure again, so the position
 * follows the resized text. Positions come from summing ancestor offsets up the visual tree, with
 * the label kept inside the topmost ancestor's width.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BalloonView : ContentView
    {
        /// <summary>
        /// Last placement request, replayed on every label size change; null until a SetToView
        /// call.
        /// </summary>
        Action _setViewF = null;
        double _arrowHeight = 8.66;
        double _arrowWidth = 10.0;

        public BalloonView()
        {
            InitializeComponent();
            _textLabel.Effects.Add(new Effects.AutoResizeLabelEffect());
            _textLabel.SizeChanged += TextSizeChanged;
            // Hidden until the first placement makes it visible.
            _mainGrid.IsVisible = false;
        }

        public void SetToView(string directionType, string text, VisualElement target, double adjustY = 0, Action onAppeared = null)
        {
            var targetRect = GetScreenRelateRectangle(target);
            // adjustY shifts the anchor vertically before placement; a positive value moves it
            // down.
            targetRect.Y += adjustY;
            SetToView(directionType, text, targetRect, onAppeared);
        }

        public void SetToLocation(string directionType, string text, double x, double y)
        {
            // Zero-size target, so the balloon centers one unit right of x because of the
            // zero-width rule in placement.
            SetToView(directionType, text, new Rectangle(x, y, 0, 0));
        }

        public void SetToView(string directionType, string text, Rectangle target, Action onAppeared = null)
        {
            _setViewF = () => SetToView(directionType, target, onAppeared);
            SetText(text);
        }

        void SetText(string text)
        {
            _mainGrid.IsVisible = true;
            _textLabel.Text = text;
            _setViewF?.Invoke();
        }

        void TextSizeChanged(object sender, EventArgs e)
        {
            // Skips size changes while the label has no text, so an empty label triggers no
            // placement.
            if (string.IsNullOrEmpty(_textLabel.Text))
                return;

            _setViewF?.Invoke();
        }

        void SetToView(string directionType, Rectangle target, Action onAppeared = null)
        {
            // A zero or negative target width uses 1 as the half-width.
            var harfWidth = target.Width <= 0 ? 1 : target.Width / 2;
            var label = GetScreenRelateRectangle(_textLabel);
            label.X -= _textLabel.Margin.Left;
            label.Y -= _textLabel.Margin.Top;
            label.Width += _textLabel.Margin.Left + _textLabel.Margin.Right;
            label.Height += _textLabel.Margin.Top + _textLabel.Margin.Bottom;

            // Shift that centers the label over the target: target X=100 and width 40 with label
            // X=0 and width 60 gives tX=100+20-30=90.
            var tX = target.X + harfWidth - (label.X + label.Width / 2);
            var tY = target.Y - label.Y;

            var labelX = label.X + tX;

            // front panel
            var frontPanelWidth = -labelX;
            // The label would start left of 0; for example, labelX=-10 adds 15, so its left edge
            // lands at 5.
            if (frontPanelWidth >= 0)
                tX = tX + frontPanelWidth + 5;

            // end panel
            var endPanelWidth = labelX + label.Width - GetScreenWidth();
            // Same clamp on the right, keeping the label 5 units inside the topmost ancestor's
            // width.
            if (endPanelWidth >= 0)
                tX = tX - endPanelWidth - 5;

            // Top puts the label bottom plus the arrow height at the target top. Bottom puts the
            // label top one arrow height below the target bottom. Any other string aligns the
            // label top with the target top.
            if (directionType == "Top")
            {
                tY = target.Y - (label.Y + label.Height + _arrowHeight);
            }
            else if (directionType == "Bottom")
            {
                tY = (target.Y + target.Height) - (label.Y - _arrowHeight);
            }

            // Target center measured from the shifted label's left edge, so the arrow still points
            // at the target after clamping.
            var arrowTX = target.X + target.Width / 2 - tX - label.X;

            Translation(directionType, tX, tY, arrowTX);
            onAppeared?.Invoke();
        }

        void Translation(string directionType, double translationX, double translationY, double arrowTranslationX)
        {
            if(directionType == "Top")
            {
                _downArrow.TranslationX = AdjustArrowX(arrowTranslationX);
                _downArrow.IsVisible = true;
                _upArrow.IsVisible = false;
            }else if(directionType == "Bottom")
            {
                _upArrow.TranslationX = AdjustArrowX(arrowTranslationX);
                _downArrow.IsVisible = false;
                _upArrow.IsVisible = true;
            }

            TranslationY = translationY;
            TranslationX = translationX;
            _mainGrid.IsVisible = true;
        }

        double AdjustArrowX(double arrowX)
        {
            var harfWidth = _arrowWidth / 2;
            // Centers the arrow on arrowX instead of starting it there.
            return arrowX - harfWidth;
        }

        Rectangle GetScreenRelateRectangle(VisualElement view)
        {
            var rect = view.Bounds;
            // Stops at the first parent that is not a VisualElement.
            for (VisualElement vp = view.Parent as VisualElement; vp != null; vp = vp.Parent as VisualElement)
            {
                rect.X += vp.X;
                rect.Y += vp.Y;
            }
            return rect;
        }

        double GetScreenWidth()
        {
            // Ends with the width of the topmost VisualElement ancestor and expects Parent to be a
            // VisualElement.
            var vp = Parent as VisualElement;
            double width = vp.Width;
            for (; vp!=null; vp = vp.Parent as VisualElement)
                width = vp.Width;

            return width;
        }
    }
}
