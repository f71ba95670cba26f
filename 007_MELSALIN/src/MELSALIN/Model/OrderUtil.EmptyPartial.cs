using MELSALIN.Common;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
     }
}
