/*
 * Turns string keys into colors through a lookup function held by one shared ColorMgr, which
 * _colorMgr exposes from ColorMgrHolder. ToColor asks that function for the key and returns the
 * color it finds. Otherwise it logs an error and returns a fixed fallback color rather than
 * throwing.
 */
using MisaNo;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;

namespace Trading
{
    namespace Chart
    {
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
        public static class ColorUtil
        {
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static global::Trading.Chart.ColorUtil.ColorMgr _colorMgr
            {
                get
                {
                    return global::App.Charting.ColorMgrHolder.ColorMgrInstance;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
            public class ColorMgr
            {
                /// <summary>
                /// Lookup from key to color. It must be assigned before ToColor runs.
                /// </summary>
                internal global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpOption<global::MisaNo.UI.Primitive.Color>> _colorSrc;

                public Color ToColor(string key)
                {
                    var found = this._colorSrc.Invoke(key);
                    // An F# None option is null, so null means the key is unknown.
                    if (found != null)
                    {
                        return found.Value;
                    }
                    var desc = "unknown color key=" + key;
                    global::MisaNo.Log.logF.Invoke("[Error]" + desc);
                    // Every unknown key gets this same fallback color.
                    return new global::MisaNo.UI.Primitive.Color(255, 0, 0, 0);
                }

            }
        }
    }
}
