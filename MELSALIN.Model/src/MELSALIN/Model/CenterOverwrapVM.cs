using System;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// Placement of an overlay shown in the middle of the screen (the number pad). Unlike the
    /// bottom and left placements it carries no margin.
    /// </summary>
    [Serializable]
    public class CenterOverwrapVM : ViewModelBase
    {
    }
}
