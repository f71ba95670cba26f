/*
 * Keeps named color palettes in a static registry and applies one by copying each of its entries
 * into the application resource dictionary. It then raises ColorPatternChanged so that listeners
 * can refresh. Palettes are registered through AddColorPattern or read from XML embedded
 * resources, where each Pattern element whose Key matches adds its Color children. The chart
 * loader splits a pattern into plain style colors and per-style indicator colors, and
 * LoadChartColorPattern turns both into F# lists of the chart library's color type. A pattern must
 * be registered before Change can apply it, since Change indexes the registry directly.
 */
using MisaNo.UI.Primitive;
using System;
using System.Collections.Generic;
using System.Linq;
using Trading.Chart;
using MELSALIN.Common;
using Xamarin.Forms;
using Microsoft.FSharp.Collections;
using System.Reflection;
using System.IO;
using System.Xml.Linq;
using Color = Xamarin.Forms.Color;

namespace AppCommon.Utils
{
    public static class ColorPatternUtil
    {
        /// <summary>
        /// Maps a pattern name to its resource key and color pairs; looking up a name that is not
        /// here throws KeyNotFoundException in Change.
        /// </summary>
        static Dictionary<string, Dictionary<string, Color>> _patterns = new Dictionary<string, Dictionary<string, Color>>();
        
        /// <summary>
        /// Holds only a name; assigning it through Current applies no colors, unlike Change.
        /// </summary>
        static string _current = "Light";

        public delegate void del_ColorPatternChanged(string name, Dictionary<string, Color> pattern);
        public static event del_ColorPatternChanged ColorPatternChanged;

        public static void Change(string patternName)
        {
            // Resources are written before the initializer and the event run, so both see the new
            // values; resource keys missing from the new pattern keep their old values.
            var newPattern = _patterns[patternName];
            foreach (var p in newPattern)
            {
                Application.Current.Resources[p.Key] = p.Value;
            }
            _current = patternName;
            DependencyService.Get<IColorSettingInitilizer>().InitColorSettings();

            // Refreshed only after the resource loop, because it reads keys the new pattern may
            // just have replaced.
            UIUtil.DarkTitleColor = UIUtil.ToColor("NavBarTitleColor");
            UIUtil.LightTitleColor = UIUtil.ToColor("NavBarTitleColorLight");
            ColorPatternChanged?.Invoke(_current, newPattern);
        }

        public static string Current
        {
            get { return _current;  }
            set { _current = value; }
        }

        public static void AddColorPattern(string patternName, Dictionary<string, Color> pattern)
        {
            _patterns[patternName] = pattern;
        }

        /// <summary>
        /// Returns an empty dictionary when no Pattern matches, and null when the resource is
        /// missing, the XML fails to parse or a Pattern has no Key; a later matching Pattern
        /// overwrites earlier colors that share a key.
        /// </summary>
        public static Dictionary<string, Color> LoadColorPatternFromXml(Assembly assembly, string resourceName, string PatternName)
        {
            try
            {
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (var sr = new StreamReader(stream))
                {
                    XElement configElement = XElement.Load(sr);
                    var newPattern = new Dictionary<string, Color>();
                    foreach (XElement patternElement in configElement.Elements("Pattern"))
                    {
                        XAttribute keyAttribute = patternElement.Attribute("Key");
                        if (keyAttribute.Value != PatternName) continue;
                        
                        foreach (var p in LoadColorElements(patternElement))
                        {
                            newPattern[p.Key] = p.Value;
                        }
                    }
                    return newPattern;
                }
            }
            catch(Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// チャート色パターン読み込み
        /// </summary>
        public static Tuple<Dictionary<string, Color>, Dictionary<string, Dictionary<string, Color>>> LoadChartColorPatternFromXml(Assembly assembly, string resourceName, string PatternName)
        {
            try
            {
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (var sr = new StreamReader(stream))
                {
                    var styleColor = new Dictionary<string, Color>();
                    var styleKey2Colors = new Dictionary<string, Dictionary<string, Color>>();

                    XElement configElement = XElement.Load(sr);
                    foreach (XElement patternElement in configElement.Elements("Pattern"))
                    {
                        XAttribute keyAttribute = patternElement.Attribute("Key");
                        if (keyAttribute.Value != PatternName) continue;

                        // Colors under Key2Colors become plain style colors keyed by their own Key
                        // attribute.
                        foreach (var color2keyElement in patternElement.Elements("Key2Colors"))
                            foreach (var p in LoadColorElements(color2keyElement))
                                styleColor[p.Key] = p.Value;

                        foreach (var color2indkeyElement in patternElement.Elements("IndKey2Colors"))
                            foreach (var c in LoadColorElements(color2indkeyElement))
                            {
                                // Indicator keys are split on underscores into style and
                                // indicator, so "Candle_Up" is stored as
                                // styleKey2Colors["Candle"]["Up"]; keys without an underscore are
                                // skipped and tokens after the second are ignored.
                                var tokens = c.Key.Split('_');
                                if (tokens.Count() < 2) continue;

                                if (!styleKey2Colors.ContainsKey(tokens[0]))
                                {
                                    styleKey2Colors[tokens[0]] = new Dictionary<string, Color>();
                                }
                                styleKey2Colors[tokens[0]][tokens[1]] = c.Value;
                            }
                    }
                    return Tuple.Create(styleColor, styleKey2Colors);
                }
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// The catch sits inside the loop, so a malformed color or one without a Key is dropped
        /// alone and the rest still load.
        /// </summary>
        private static List<KeyValuePair<string, Color>> LoadColorElements(XElement styleElement)
        {
            var consumed = new List<KeyValuePair<string, Color>>();
            foreach (XElement colorElement in styleElement.Elements("Color"))
            {
                XAttribute colorKeyAttribute = colorElement.Attribute("Key");
                try
                {
                    var tokens = 
                        (from t in colorElement.Value.Split(',')
                        select t).ToArray();
                    // Three comma tokens are read as R,G,B and four as A,R,G,B with alpha first,
                    // so "128,255,0,0" is roughly half-transparent red; anything else goes to
                    // Color.FromHex.
                    if (tokens.Length == 3)
                    {
                        consumed.Add(new KeyValuePair<string, Color>(colorKeyAttribute.Value, Color.FromRgb(int.Parse(tokens[0]), int.Parse(tokens[1]), int.Parse(tokens[2]))));
                    }
                    else if (tokens.Length == 4)
                    {
                        consumed.Add(new KeyValuePair<string, Color>(colorKeyAttribute.Value, Color.FromRgba(int.Parse(tokens[1]), int.Parse(tokens[2]), int.Parse(tokens[3]), int.Parse(tokens[0]))));
                    }
                    else
                    {
                        string hex = colorElement.Value;
                        var colorValue = Color.FromHex(hex);
                        consumed.Add(new KeyValuePair<string, Color>(colorKeyAttribute.Value, colorValue));
                    }
                }
                catch (Exception)
                {
                }
            }

            return consumed;
        }

        public static ColorDef.ColorPattern LoadChartColorPattern(Assembly assembly, string resourceName, string PatternName)
        {
            var loaded = LoadChartColorPatternFromXml(assembly, resourceName, PatternName);

            var styleColors = new List<Tuple<string, MisaNo.UI.Primitive.Color>>();
            var newStyleKey2Indy2Colors = new Dictionary<string, List<Tuple<string, MisaNo.UI.Primitive.Color>>>();

            foreach (var kv in loaded.Item1)
            {
                var styleKey = kv.Key;
                styleColors.Add(new Tuple<string, MisaNo.UI.Primitive.Color>(styleKey, toMerlynColor(kv.Value)));
            }
            foreach (var p in loaded.Item2)
            {
                var styleKey = p.Key;
                if (!newStyleKey2Indy2Colors.ContainsKey(styleKey))
                    newStyleKey2Indy2Colors[styleKey] = new List<Tuple<string, MisaNo.UI.Primitive.Color>>();
                foreach (var q in p.Value)
                    newStyleKey2Indy2Colors[styleKey].Add(new Tuple<string, MisaNo.UI.Primitive.Color>(q.Key, toMerlynColor(q.Value)));
            }

            // The nested map is flattened into (style, F# list of (indicator, color)) pairs, the
            // shape ColorDef.ColorPattern takes.
            var newStyleKey2Indy2ColorsFS = new List<Tuple<string, FSharpList<Tuple<string, MisaNo.UI.Primitive.Color>>>>();
            foreach (var p in newStyleKey2Indy2Colors)
            {
                var styleKey = p.Key;
                var newTupleList = Helper.toFSharpList(p.Value);
                newStyleKey2Indy2ColorsFS.Add(new Tuple<string, FSharpList<Tuple<string, MisaNo.UI.Primitive.Color>>>(p.Key, newTupleList));
            }

            var newColorsFS = Helper.toFSharpList(styleColors);
            var newStyleKey2Indy2ColorsFSX = Helper.toFSharpList(newStyleKey2Indy2ColorsFS);

            return new ColorDef.ColorPattern(PatternName, newColorsFS, newStyleKey2Indy2ColorsFSX);
        }

        public static string ColorToHex(Color color)
        {
            // Components are 0..1 doubles scaled to 0..255 and truncated, so 0.5 becomes 127 (7F);
            // alpha is written last, unlike the alpha-first four-token form LoadColorElements
            // reads.
            int red = (int)(color.R * 255);
            int green = (int)(color.G * 255);
            int blue = (int)(color.B * 255);
            int alpha = (int)(color.A * 255);

            // #RRGGBBAA の形式で16進数カラーコードを返す
            return $"#{red:X2}{green:X2}{blue:X2}{alpha:X2}";
        }

        /// <summary>
        /// Builds the chart color from A, R, G and B in that order, each truncated to a byte.
        /// </summary>
        public static MisaNo.UI.Primitive.Color toMerlynColor(Xamarin.Forms.Color c) =>
            new MisaNo.UI.Primitive.Color((byte)(c.A * 255), (byte)(c.R * 255), (byte)(c.G * 255), (byte)(c.B * 255));

        public static Action InitColorSettings = null;
    }
}
