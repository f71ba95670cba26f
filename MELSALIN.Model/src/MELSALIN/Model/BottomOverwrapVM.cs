/*
 * Holds a bottom margin for a view model; it stays NaN unless the constructor that takes a value
 * is used, and it can only be read afterwards.
 */
using System;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public class BottomOverwrapVM : ViewModelBase
    {
        internal float bottomMargin = float.NaN;

        public BottomOverwrapVM()
        {
        }

        public BottomOverwrapVM(float bottomMargin)
        {
            this.bottomMargin = bottomMargin;
        }

        public float BottomMargin
        {
            get { return this.bottomMargin; }
        }
    }
}
