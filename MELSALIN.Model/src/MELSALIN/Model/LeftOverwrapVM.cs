/*
 * Holds a left margin that starts as NaN and is read through the BottomMargin property.
 */
using System;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public class LeftOverwrapVM : ViewModelBase
    {
        internal float leftMargin = float.NaN;

        public float BottomMargin
        {
            get { return this.leftMargin; }
        }
    }
}
