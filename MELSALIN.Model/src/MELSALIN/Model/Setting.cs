/*
 * Stores and serves two kinds of settings: an app-wide GlobalSetting kept in gSetting.json and a
 * per-user UserSetting kept in each user's setting.json. Both are immutable and have structural
 * equality, hashing and ordering, which hand off to static helpers in Setting that walk the fields
 * in a fixed order and stop at the first difference. Reading goes from file text to a JToken, then
 * through a parser chain built from BindNext and WithDefault. Writing goes through uSettingToJson
 * or gSettingToJson and JsonRenderUtil. SettingMgr loads the global setting lazily, reloads and
 * fits the user setting on each login, and on every update sets memory, writes the file and raises
 * an event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Trading.Orders;
using static Microsoft.FSharp.Core.LanguagePrimitives;

using Tuple = System.Tuple;
using String = System.String;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    public static partial class Setting
    {
        /// <summary>The global-setting key the display mode is stored and announced under.</summary>
        public const string skDispMode = "DispMode";

        /// <summary>
        /// Both accessors go straight to StorageCallbacks.DefaultPathPairs, so this property holds
        /// no state of its own and any other writer of that field is seen here. Item2 is read as
        /// the default colour pattern key by GlobalSetting.Initial and by the ColorPatternKey
        /// fallback in PassOptStep. Both read it when they run, not once at startup, so a value
        /// assigned here affects every later Initial and every parser built afterwards.
        /// </summary>
        public static Tuple<Tuple<string, string>[], string> colorPatternPrm
        {
            get => StorageCallbacks.DefaultPathPairs;
            set => StorageCallbacks.DefaultPathPairs = value;
        }

        /// <summary>
        /// Tail of GlobalSetting.CompareTo after the autoLogin step. n is that step's result: a
        /// positive value is returned, and a negative one was already returned by the caller. When
        /// n is 0, ordering continues by startViewKey, colorPatternKey, dispMode, then autoTheme.
        /// </summary>
        internal static int CompareGlobalSettingFields(GlobalSetting @this, GlobalSetting obj, int n, Unit unitVar)
        {
            if (n > 0)
            {
                return n;
            }
            // Ordinal comparison keeps the ordering culture-independent. It also agrees with the
            // ordinal string.Equals used in Equals.
            int m = string.CompareOrdinal(@this.startViewKey, obj.startViewKey);
            // A non-zero result from a field is returned at once, and only a tie falls through to
            // the next field. CompareOrdinal ranks null below any string, including "", so a null
            // key sorts first and never throws here.
            if (m < 0)
            {
                return m;
            }
            if (m > 0)
            {
                return m;
            }
            int num2 = string.CompareOrdinal(@this.colorPatternKey, obj.colorPatternKey);
            if (num2 < 0)
            {
                return num2;
            }
            if (num2 > 0)
            {
                return num2;
            }
            // Using < and > instead of subtracting gives exactly -1, 0 or 1 and cannot overflow.
            // With x = int.MinValue and y = 1, x - y would wrap to a large positive value and
            // invert the order.
            int x = @this.dispMode;
            int y = obj.dispMode;
            int p;
            if (x < y)
            {
                p = -1;
            }
            else
            {
                p = ((x > y) ? 1 : 0);
            }
            if (p < 0)
            {
                return p;
            }
            if (p > 0)
            {
                return p;
            }
            bool flag = @this.autoTheme;
            bool flag2 = obj.autoTheme;
            // Booleans are ordered with false before true.
            if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
            {
                return -1;
            }
            // At this point the two flags differ only if this is true and obj is false, which
            // gives 1. Equal flags give 0, so two settings equal in every compared field compare
            // as 0.
            return (flag ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
        }

        /// <summary>
        /// The IComparer-taking CompareTo uses this variant. The field order matches
        /// CompareGlobalSettingFields, so both CompareTo overloads rank settings the same way.
        /// </summary>
        internal static int CompareGlobalSettingDirect(GlobalSetting @this, GlobalSetting objTemp, int n, Unit unitVar)
        {
            // Reached from CompareTo(object, IComparer) with n already 0 or 1. A 1 means autoLogin
            // was true here and false on objTemp, and it is passed straight back.
            if (n > 0)
            {
                return n;
            }
            // The caller's IComparer does not reach this helper. The two key strings are ordered
            // ordinally and dispMode numerically, whatever comparer the structural overload
            // received, and only the option fields compared in the caller use it.
            int m = string.CompareOrdinal(@this.startViewKey, objTemp.startViewKey);
            if (m < 0)
            {
                return m;
            }
            if (m > 0)
            {
                return m;
            }
            int num2 = string.CompareOrdinal(@this.colorPatternKey, objTemp.colorPatternKey);
            if (num2 < 0)
            {
                return num2;
            }
            if (num2 > 0)
            {
                return num2;
            }
            // Same three-way integer step as in CompareGlobalSettingFields, so both overloads
            // agree even when dispMode holds extreme values.
            int x = @this.dispMode;
            int y = objTemp.dispMode;
            int p;
            if (x < y)
            {
                p = -1;
            }
            else
            {
                p = ((x > y) ? 1 : 0);
            }
            if (p < 0)
            {
                return p;
            }
            if (p > 0)
            {
                return p;
            }
            bool flag = @this.autoTheme;
            bool flag2 = objTemp.autoTheme;
            if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
            {
                return -1;
            }
            return (flag ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
        }

        /// <summary>
        /// Every field is folded in with the same shift-and-add step, starting from 0. The order is
        /// autoTheme, dispMode, colorPatternKey, startViewKey, autoLogin, passOpt, accNoOpt.
        /// Reordering changes the hash values but not equality. Arithmetic overflow wraps silently
        /// in unchecked context.
        /// </summary>
        internal static int HashGlobalSettingWith(IEqualityComparer comp, GlobalSetting @this, Unit unitVar)
        {
            int num = 0;
            // Trace of the first step: num starts at 0, so (0 << 6) + (0 >> 2) is 0, and a true
            // autoTheme adds 1 before the constant offset is added. Each later step shifts the
            // running value left by 6 and arithmetically right by 2 before adding the next field,
            // so earlier fields keep influencing the result.
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (@this.autoTheme ? 1 : 0)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + @this.dispMode));
            // The offset is loaded before the string hash is taken, but it is the same constant
            // used in every other step.
            int num2 = -1640531527;
            string text = @this.colorPatternKey;
            int num3;
            // A null key string hashes as 0, so a null key and a string whose hash is 0 collide,
            // which is harmless.
            if (text != null)
            {
                num3 = text.GetHashCode();
            }
            else
            {
                num3 = 0;
            }
            num = num2 + ((((num << 6) + (num >> 2)) + num3));
            int num4 = -1640531527;
            text = @this.startViewKey;
            int num5;
            if (text != null)
            {
                num5 = text.GetHashCode();
            }
            else
            {
                num5 = 0;
            }
            num = num4 + ((((num << 6) + (num >> 2)) + num5));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (@this.autoLogin ? 1 : 0)));
            // The two option fields are hashed through comp, so a caller-supplied
            // IEqualityComparer affects only passOpt and accNoOpt. The strings always use
            // string.GetHashCode, and the flags and dispMode use their plain values.
            num = -1640531527 + ((((num << 6) + (num >> 2)) + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.passOpt)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.accNoOpt)));
            return num;
        }

        /// <summary>
        /// Read-only view of StorageCallbacks.GlobalSettingParser. readGSetting runs it by invoking
        /// its item function on the parsed JToken.
        /// </summary>
        public static JsonParseUtil.JsonParser<GlobalSetting> gSettingParser
        {
            get { return StorageCallbacks.GlobalSettingParser; }
        }

        /// <summary>
        /// Compares the UserSetting fields before seidoIppan (head) or after symbolListSyncOpt
        /// (tail) in declaration order; the first difference decides.
        /// </summary>
        static int CompareUserSettingRange(IComparer c, UserSetting a, UserSetting b, bool head)
        {
            // Each side's values are boxed into an object array so one loop can compare them
            // through the generic comparison with c. head picks the seven fields from
            // pollingInterval to sinyouAccT, and tail picks the eight from closePosTFX to
            // aFFirstSendYakujo. For example, if two settings differ first in quickMenu, false
            // against true, index 1 gives a negative result and the loop stops there.
            object[] x = head
                ? new object[] { a.pollingInterval, a.quickMenu, a.tradePassOpt, a.passSaveMode, a.omitConfirm, a.genAccT, a.sinyouAccT }
                : new object[] { a.closePosTFX, a.closePosTCFD, a.slippageFX, a.slippageCFD, a.defMarginTradeT, a.fstTLoginAfterVSChange, a.aFFirstSendNyukin, a.aFFirstSendYakujo };
            object[] y = head
                ? new object[] { b.pollingInterval, b.quickMenu, b.tradePassOpt, b.passSaveMode, b.omitConfirm, b.genAccT, b.sinyouAccT }
                : new object[] { b.closePosTFX, b.closePosTCFD, b.slippageFX, b.slippageCFD, b.defMarginTradeT, b.fstTLoginAfterVSChange, b.aFFirstSendNyukin, b.aFFirstSendYakujo };
            // x and y are built with the same head flag, so they always have the same length and
            // matching positions hold the same field.
            for (int i = 0; i < x.Length; i++)
            {
                int r = HashCompare.GenericComparisonWithComparerIntrinsic<object>(c, x[i], y[i]);
                if (r != 0)
                {
                    return r;
                }
            }
            return 0;
        }

        /// <summary>
        /// Full ordering with the generic comparer. The head range runs first, then
        /// CompareUserSettingFields handles seidoIppan through symbolListSyncOpt and ends with lal
        /// for the tail. Together these cover all nineteen fields in declaration order.
        /// </summary>
        static int lao(UserSetting @this, UserSetting obj, Unit unitVar)
        {
            int r = CompareUserSettingRange(LanguagePrimitives.GenericComparer, @this, obj, true);
            return r != 0 ? r : CompareUserSettingFields(@this, obj, null);
        }

        /// <summary>
        /// Tail range only, with the generic comparer. This is the last step of
        /// CompareUserSettingFields.
        /// </summary>
        static int lal(UserSetting @this, UserSetting obj, Unit unitVar)
        {
            return CompareUserSettingRange(LanguagePrimitives.GenericComparer, @this, obj, false);
        }

        /// <summary>
        /// Same three-part walk as lao, but the caller's comparer is passed to every part. It backs
        /// CompareTo(object, IComparer).
        /// </summary>
        static int lat(IComparer comp, UserSetting @this, UserSetting obj, Unit unitVar)
        {
            int r = CompareUserSettingRange(comp, @this, obj, true);
            return r != 0 ? r : CompareUserSettingWith(comp, @this, obj, null);
        }

        /// <summary>
        /// Tail range with the caller's comparer. This is the last step of CompareUserSettingWith.
        /// </summary>
        static int laq(IComparer comp, UserSetting @this, UserSetting obj, Unit unitVar)
        {
            return CompareUserSettingRange(comp, @this, obj, false);
        }

        /// <summary>
        /// Compares seidoIppan, delivTOpt, closePosT and symbolListSyncOpt in that order, then
        /// hands the remaining fields to lal. This version uses the generic comparer;
        /// CompareUserSettingWith takes the caller's.
        /// </summary>
        static int CompareUserSettingFields(UserSetting @this, UserSetting obj, Unit unitVar1)
        {
            IComparer c = LanguagePrimitives.GenericComparer;
            SeidoIppan seidoIppan = @this.seidoIppan;
            SeidoIppan seidoIppan2 = obj.seidoIppan;
            // seidoIppan is ranked by its own CompareTo with the generic comparer passed in, so
            // its order is whatever that type defines.
            int i = seidoIppan.CompareTo(seidoIppan2, c);
            if (i < 0)
            {
                return i;
            }
            if (i > 0)
            {
                return i;
            }
            // Under F# generic comparison a None option (null) sorts before any Some, so a setting
            // with no DelivT ranks ahead of one that has a value.
            int j = HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this.delivTOpt, obj.delivTOpt);
            if (j < 0)
            {
                return j;
            }
            if (j > 0)
            {
                return j;
            }
            ClosePosT closePosT = @this.closePosT;
            ClosePosT closePosT2 = obj.closePosT;
            int k;
            // ClosePosT values are ordered by their underlying integer, not by name.
            if ((int)closePosT < (int)closePosT2)
            {
                k = -1;
            }
            else
            {
                k = (((int)closePosT > (int)closePosT2) ? 1 : 0);
            }
            if (k < 0)
            {
                return k;
            }
            if (k > 0)
            {
                return k;
            }
            int m = HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this.symbolListSyncOpt, obj.symbolListSyncOpt);
            if (m < 0)
            {
                return m;
            }
            if (m > 0)
            {
                return m;
            }
            // Reached only when seidoIppan, delivTOpt, closePosT and symbolListSyncOpt all tie.
            // The tail fields then decide.
            return Setting.lal(@this, obj, null);
        }

        /// <summary>
        /// Mirrors CompareUserSettingFields field for field, but passes comp into seidoIppan,
        /// delivTOpt and symbolListSyncOpt and finishes with laq. A custom comparer therefore
        /// reaches every option and structured field. closePosT is still compared by its integer
        /// value.
        /// </summary>
        static int CompareUserSettingWith(IComparer comp, UserSetting @this, UserSetting objTemp, Unit unitVar1)
        {
            SeidoIppan seidoIppan = @this.seidoIppan;
            SeidoIppan seidoIppan2 = objTemp.seidoIppan;
            int i = seidoIppan.CompareTo(seidoIppan2, comp);
            if (i < 0)
            {
                return i;
            }
            if (i > 0)
            {
                return i;
            }
            int j = HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.delivTOpt, objTemp.delivTOpt);
            if (j < 0)
            {
                return j;
            }
            if (j > 0)
            {
                return j;
            }
            ClosePosT closePosT = @this.closePosT;
            ClosePosT closePosT2 = objTemp.closePosT;
            int k;
            if ((int)closePosT < (int)closePosT2)
            {
                k = -1;
            }
            else
            {
                k = (((int)closePosT > (int)closePosT2) ? 1 : 0);
            }
            if (k < 0)
            {
                return k;
            }
            if (k > 0)
            {
                return k;
            }
            // symbolListSyncOpt is the last field before the tail and goes through comp like the
            // other option fields.
            int m = HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.symbolListSyncOpt, objTemp.symbolListSyncOpt);
            if (m < 0)
            {
                return m;
            }
            if (m > 0)
            {
                return m;
            }
            return Setting.laq(comp, @this, objTemp, null);
        }

        /// <summary>
        /// Folds all nineteen UserSetting fields in the reverse of declaration order. Option fields
        /// go through the supplied comparer, so None hashes consistently. Enums contribute their
        /// integer value.
        /// </summary>
        static int HashUserSettingWith(IEqualityComparer comp, UserSetting @this, Unit unitVar1)
        {
            // Because each step shifts the running value, moving a value between two fields of the
            // same type changes the hash. For example, swapping the values of closePosTFX and
            // closePosTCFD generally gives a different hash, just as the two settings are unequal.
            int num = 0;
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (@this.aFFirstSendYakujo ? 1 : 0)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (@this.aFFirstSendNyukin ? 1 : 0)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (@this.fstTLoginAfterVSChange ? 1 : 0)));
            // Enum fields add their underlying integer, so two enum members that share a number
            // hash alike.
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (int)@this.defMarginTradeT));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.slippageCFD)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.slippageFX)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (int)@this.closePosTCFD));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (int)@this.closePosTFX));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.symbolListSyncOpt)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (int)@this.closePosT));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.delivTOpt)));
            // seidoIppan hashes through its own GetHashCode(comp), so the comparer reaches it as
            // well as the option fields.
            num = -1640531527 + ((((num << 6) + (num >> 2)) + @this.seidoIppan.GetHashCode(comp)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (int)@this.sinyouAccT));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (int)@this.genAccT));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (@this.omitConfirm ? 1 : 0)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (int)@this.passSaveMode));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.tradePassOpt)));
            num = -1640531527 + ((((num << 6) + (num >> 2)) + (@this.quickMenu ? 1 : 0)));
            // pollingInterval is folded last, so it has the least mixing applied after it.
            num = -1640531527 + ((((num << 6) + (num >> 2)) + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.pollingInterval)));
            return num;
        }

        /// <summary>
        /// Checks tradePassOpt through closePosT here. pollingInterval and quickMenu are checked
        /// first by the caller, and the remaining fields are left to lav. A change to UserSetting's
        /// fields must keep all three parts together covering every field.
        /// </summary>
        static bool EqualUserSettingWith(UserSetting @this, UserSetting that, IEqualityComparer comp, Unit unitVar1)
        {
            // Each check must pass before the next runs, so the first unequal field ends the chain
            // with false and later fields are never read.
            if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.tradePassOpt, that.tradePassOpt))
            {
                if (@this.passSaveMode == that.passSaveMode)
                {
                    if (@this.omitConfirm == that.omitConfirm)
                    {
                        if (@this.genAccT == that.genAccT)
                        {
                            if (@this.sinyouAccT == that.sinyouAccT)
                            {
                                SeidoIppan a = @this.seidoIppan;
                                SeidoIppan b = that.seidoIppan;
                                // seidoIppan's structural Equals receives comp, matching how
                                // HashUserSettingWith hashes it with the same comparer.
                                if (a.Equals(b, comp))
                                {
                                    if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.delivTOpt, that.delivTOpt))
                                    {
                                        if (@this.closePosT == that.closePosT)
                                        {
                                            // closePosT is checked in this method, so lav starts
                                            // at symbolListSyncOpt. lax, used by the other
                                            // equality chain, checks closePosT itself.
                                            return lav(@this, that, comp, null);
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same chain as EqualUserSettingWith but with ER equality. Under that equality, NaN-style
        /// values inside options would compare equal to themselves.
        /// </summary>
        static bool EqualUserSettingFields(UserSetting @this, UserSetting obj, Unit unitVar1)
        {
            // This chain starts at pollingInterval and quickMenu itself. In EqualUserSettingWith
            // those two are checked by the caller.
            if (HashCompare.GenericEqualityERIntrinsic(@this.pollingInterval, obj.pollingInterval))
            {
                if (@this.quickMenu == obj.quickMenu)
                {
                    if (HashCompare.GenericEqualityERIntrinsic(@this.tradePassOpt, obj.tradePassOpt))
                    {
                        if (@this.passSaveMode == obj.passSaveMode)
                        {
                            if (@this.omitConfirm == obj.omitConfirm)
                            {
                                if (@this.genAccT == obj.genAccT)
                                {
                                    if (@this.sinyouAccT == obj.sinyouAccT)
                                    {
                                        // Called without a comparer, so SeidoIppan's own default
                                        // equality decides this field.
                                        if (@this.seidoIppan.Equals(obj.seidoIppan))
                                        {
                                            if (HashCompare.GenericEqualityERIntrinsic(@this.delivTOpt, obj.delivTOpt))
                                            {
                                                // delivTOpt was the last field checked here. lax
                                                // continues from closePosT.
                                                return lax(@this, obj, null);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// The fields after closePosT, for EqualUserSettingWith.
        /// </summary>
        static bool lav(UserSetting @this, UserSetting that, IEqualityComparer comp, Unit unitVar1)
        {
            // && stops at the first false, so the remaining fields are compared only while every
            // earlier one matched.
            return HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.symbolListSyncOpt, that.symbolListSyncOpt)
                && @this.closePosTFX == that.closePosTFX
                && @this.closePosTCFD == that.closePosTCFD
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.slippageFX, that.slippageFX)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.slippageCFD, that.slippageCFD)
                && @this.defMarginTradeT == that.defMarginTradeT
                && @this.fstTLoginAfterVSChange == that.fstTLoginAfterVSChange
                && @this.aFFirstSendNyukin == that.aFFirstSendNyukin
                && @this.aFFirstSendYakujo == that.aFFirstSendYakujo;
        }

        /// <summary>
        /// closePosT and the fields after it, for EqualUserSettingFields.
        /// </summary>
        static bool lax(UserSetting @this, UserSetting obj, Unit unitVar1)
        {
            // Unlike lav, this starts with closePosT, because EqualUserSettingFields stops before
            // it.
            return @this.closePosT == obj.closePosT
                && HashCompare.GenericEqualityERIntrinsic(@this.symbolListSyncOpt, obj.symbolListSyncOpt)
                && @this.closePosTFX == obj.closePosTFX
                && @this.closePosTCFD == obj.closePosTCFD
                && HashCompare.GenericEqualityERIntrinsic(@this.slippageFX, obj.slippageFX)
                && HashCompare.GenericEqualityERIntrinsic(@this.slippageCFD, obj.slippageCFD)
                && @this.defMarginTradeT == obj.defMarginTradeT
                && @this.fstTLoginAfterVSChange == obj.fstTLoginAfterVSChange
                && @this.aFFirstSendNyukin == obj.aFFirstSendNyukin
                && @this.aFFirstSendYakujo == obj.aFFirstSendYakujo;
        }

        /// <summary>
        /// Read-only view of StorageCallbacks.UserSettingParser. readUSetting runs its item
        /// function on the JToken read from setting.json.
        /// </summary>
        public static JsonParseUtil.JsonParser<UserSetting> uSettingParser
        {
            get { return StorageCallbacks.UserSettingParser; }
        }

        /// <summary>
        /// Only the exact, case-sensitive text "Seido" maps to Seido. Any other text, including "",
        /// maps to Ippan. The writer in uSettingToJson emits exactly these two spellings.
        /// </summary>
        internal static SeidoIppan ParseSeidoIppan(string text)
        {
            // string.Equals with two string arguments is ordinal and accepts null, so "seido" in
            // another case, or a null text, also gives Ippan.
            if (string.Equals(text, "Seido"))
            {
                return SeidoIppan.Seido;
            }
            return SeidoIppan.Ippan;
        }

        /// <summary>
        /// A missing token yields "" rather than null. Formattable tokens are rendered with the
        /// invariant culture, so numbers round-trip regardless of the machine locale.
        /// </summary>
        internal static string JTokenToText(JToken value)
        {
            if (value == null)
            {
                return "";
            }
            // JValue tokens are IFormattable, so a numeric token 1.5 renders as "1.5" even on a
            // machine whose culture uses a comma decimal separator. Objects and arrays fall back
            // to ToString.
            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        /// <summary>
        /// Key names here must match those read in QuickMenuStep, including the lowercase
        /// "fstTLoginAfterVSChange" and "SymbolListSync", which has no Opt suffix. None options are
        /// written as JSON null, and enums as their integer values.
        /// </summary>
        public static JsonRenderUtil.JRVal uSettingToJson(UserSetting u)
        {
            // OptionModule.Map turns Some 30 into Some (JRInt 30) and leaves None as None.
            // NewJROptNull then carries that option, so the same pattern serves every optional
            // field below.
            Tuple<string, JsonRenderUtil.JRVal> item = new Tuple<string, JsonRenderUtil.JRVal>("PollingInterval", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<int, JsonRenderUtil.JRVal>(new PollingIntJRFactory(), u.PollingInterval)));
            Tuple<string, JsonRenderUtil.JRVal> item2 = new Tuple<string, JsonRenderUtil.JRVal>("QuickMenu", JsonRenderUtil.JRVal.NewJRBool(u.QuickMenu));
            Tuple<string, JsonRenderUtil.JRVal> item3 = new Tuple<string, JsonRenderUtil.JRVal>("TradePassOpt", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<string, JsonRenderUtil.JRVal>(new StringJRFactory(), u.TradePassOpt)));
            // Enums are written as their integer values, and QuickMenuStep reads them back with
            // (PassSaveMode)(int) and similar casts. Renumbering an enum member therefore changes
            // how existing files are read.
            Tuple<string, JsonRenderUtil.JRVal> item4 = new Tuple<string, JsonRenderUtil.JRVal>("PassSaveMode", JsonRenderUtil.JRVal.NewJRInt((int)u.PassSaveMode));
            Tuple<string, JsonRenderUtil.JRVal> item5 = new Tuple<string, JsonRenderUtil.JRVal>("OmitConfirm", JsonRenderUtil.JRVal.NewJRBool(u.OmitConfirm));
            Tuple<string, JsonRenderUtil.JRVal> item6 = new Tuple<string, JsonRenderUtil.JRVal>("GenAccT", JsonRenderUtil.JRVal.NewJRInt((int)u.GenAccT));
            Tuple<string, JsonRenderUtil.JRVal> item7 = new Tuple<string, JsonRenderUtil.JRVal>("SinyouAccT", JsonRenderUtil.JRVal.NewJRInt((int)u.SinyouAccT));
            SeidoIppan seidoIppan = u.SeidoIppan;
            SeidoIppan seidoIppan2 = SeidoIppan.Seido;
            string v2;
            // Any value other than Seido is written as "Ippan", which ParseSeidoIppan reads back
            // as Ippan.
            if (seidoIppan.Equals(seidoIppan2, LanguagePrimitives.GenericEqualityComparer))
            {
                v2 = "Seido";
            }
            else
            {
                v2 = "Ippan";
            }

            Tuple<string, JsonRenderUtil.JRVal> item8 = new Tuple<string, JsonRenderUtil.JRVal>("SeidoIppan", JsonRenderUtil.JRVal.NewJRStr(v2));
            // DelivT values inside Some are written as integers by DelivTJRFactory and read back
            // in QuickMenuStep with (DelivT)(int).
            Tuple<string, JsonRenderUtil.JRVal> item9 = new Tuple<string, JsonRenderUtil.JRVal>("DelivTOpt", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<DelivT, JsonRenderUtil.JRVal>(new DelivTJRFactory(), u.DelivTOpt)));
            Tuple<string, JsonRenderUtil.JRVal> item10 = new Tuple<string, JsonRenderUtil.JRVal>("ClosePosT", JsonRenderUtil.JRVal.NewJRInt((int)u.ClosePosT));
            Tuple<string, JsonRenderUtil.JRVal> item11 = new Tuple<string, JsonRenderUtil.JRVal>("SymbolListSync", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<bool, JsonRenderUtil.JRVal>(new BoolJRFactory(), u.SymbolListSyncOpt)));
            Tuple<string, JsonRenderUtil.JRVal> item12 = new Tuple<string, JsonRenderUtil.JRVal>("ClosePosTFX", JsonRenderUtil.JRVal.NewJRInt((int)u.ClosePosTFX));
            Tuple<string, JsonRenderUtil.JRVal> item13 = new Tuple<string, JsonRenderUtil.JRVal>("ClosePosTCFD", JsonRenderUtil.JRVal.NewJRInt((int)u.ClosePosTCFD));
            // SlippageFX and SlippageCFD use separate but identical integer factories, so both
            // render the same way.
            Tuple<string, JsonRenderUtil.JRVal> item14 = new Tuple<string, JsonRenderUtil.JRVal>("SlippageFX", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<int, JsonRenderUtil.JRVal>(new SlippageFXJRFactory(), u.SlippageFX)));
            Tuple<string, JsonRenderUtil.JRVal> item15 = new Tuple<string, JsonRenderUtil.JRVal>("SlippageCFD", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<int, JsonRenderUtil.JRVal>(new SlippageCFDJRFactory(), u.SlippageCFD)));
            Tuple<string, JsonRenderUtil.JRVal> item16 = new Tuple<string, JsonRenderUtil.JRVal>("DefMarginTradeT", JsonRenderUtil.JRVal.NewJRInt((int)u.DefMarginTradeT));
            Tuple<string, JsonRenderUtil.JRVal> item17 = new Tuple<string, JsonRenderUtil.JRVal>("fstTLoginAfterVSChange", JsonRenderUtil.JRVal.NewJRBool(u.FstTLoginAfterVSChange));
            Tuple<string, JsonRenderUtil.JRVal> item18 = new Tuple<string, JsonRenderUtil.JRVal>("AFFirstSendNyukin", JsonRenderUtil.JRVal.NewJRBool(u.AFFirstSendNyukin));
            Tuple<string, JsonRenderUtil.JRVal> item19 = new Tuple<string, JsonRenderUtil.JRVal>("AFFirstSendYakujo", JsonRenderUtil.JRVal.NewJRBool(u.AFFirstSendYakujo));
            // The list is built from the last item backward, so the rendered object keeps item
            // through item19 in order.
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item19, Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub2 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item18, sub);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub3 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item17, sub2);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub4 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item16, sub3);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub5 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item15, sub4);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub6 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item14, sub5);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub7 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item13, sub6);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub8 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item12, sub7);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub9 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item11, sub8);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub10 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item10, sub9);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub11 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item9, sub10);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub12 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item8, sub11);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub13 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item7, sub12);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub14 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item6, sub13);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub15 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item5, sub14);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub16 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item4, sub15);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> sub17 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item3, sub16);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> jsonVals = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item2, sub17);
            Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>> jsonVals2 = Microsoft.FSharp.Collections.FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(item, jsonVals);
            // The finished list, from PollingInterval to AFFirstSendYakujo, becomes a single JSON
            // object.
            return JsonRenderUtil.JRVal.NewJRObj(jsonVals2);
        }

        /// <summary>
        /// Writes the keys gSettingParser reads; None options become JSON null.
        /// </summary>
        public static JsonRenderUtil.JRVal gSettingToJson(GlobalSetting g)
        {
            // PassOpt, AutoLogin and StartViewKey have no default in PassOptStep, and this writer
            // always emits all three, so a file written here parses without falling back.
            // StartViewKey and ColorPatternKey are written as plain strings, not as optional
            // values.
            return JsonRenderUtil.JRVal.NewJRObj(Microsoft.FSharp.Collections.ListModule.OfArray(new Tuple<string, JsonRenderUtil.JRVal>[]
            {
                new Tuple<string, JsonRenderUtil.JRVal>("AccNoOpt", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<string, JsonRenderUtil.JRVal>(new StringJRFactory(), g.AccNoOpt))),
                new Tuple<string, JsonRenderUtil.JRVal>("PassOpt", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<string, JsonRenderUtil.JRVal>(new StringJRFactory(), g.PassOpt))),
                new Tuple<string, JsonRenderUtil.JRVal>("AutoLogin", JsonRenderUtil.JRVal.NewJRBool(g.AutoLogin)),
                new Tuple<string, JsonRenderUtil.JRVal>("StartViewKey", JsonRenderUtil.JRVal.NewJRStr(g.StartViewKey)),
                new Tuple<string, JsonRenderUtil.JRVal>("ColorPatternKey", JsonRenderUtil.JRVal.NewJRStr(g.ColorPatternKey)),
                new Tuple<string, JsonRenderUtil.JRVal>("DispMode", JsonRenderUtil.JRVal.NewJRInt(g.DispMode)),
                new Tuple<string, JsonRenderUtil.JRVal>("AutoTheme", JsonRenderUtil.JRVal.NewJRBool(g.AutoTheme))
            }));
        }

        /// <summary>
        /// Reads the user's setting.json. Every field has a parse default, so a missing file (or
        /// one that fails to parse, which is logged) gives the defaults.
        /// </summary>
        public static UserSetting readUSetting(Storage.IStorageMgr sMgr, User user)
        {
            // The user-scoped read returns None (null) when the user has no setting.json yet.
            FSharpOption<string> text = sMgr.ReadAsStringBy(user, "setting.json");
            // With no file, an empty JObject is parsed instead, which goes through the same parser
            // and yields the per-field defaults.
            JToken jt = text != null ? JsonConvert.DeserializeObject<JToken>(text.Value) : new JObject();
            JsonParseUtil.JsonParseResult<UserSetting> res = uSettingParser.item.Invoke(jt);
            // Only the parser's error case is handled here. The error text is appended to the log
            // message before the retry.
            if (res is JsonParseUtil.JsonParseResult<UserSetting>.JParseError err)
            {
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, "failed to parse setting.\n" + err.item1);
                // The retry parses an empty object, so every field falls back to its default, and
                // nothing from the failed file is kept.
                res = uSettingParser.item.Invoke(new JObject());
            }
            // Both paths above end with a result from uSettingParser, and it is unwrapped as the
            // success case.
            return ((JsonParseUtil.JsonParseResult<UserSetting>.JParseSuccess)res).item1;
        }

        /// <summary>
        /// Keeps v when the account allows it, otherwise the fallback.
        /// </summary>
        internal static T lbb<T>(T v, T[] allowed, T fallback)
        {
            // Membership uses F# generic equality, not reference equality. That is what lets the
            // freshly built Some values in ApplyAccountAdjustments match a stored option with the
            // same content. An empty allowed array always yields fallback.
            return Microsoft.FSharp.Collections.ArrayModule.Contains<T>(v, allowed) ? v : fallback;
        }

        /// <summary>
        /// The global counterpart of readUSetting, but it reads a shared file rather than one
        /// scoped to a user.
        /// </summary>
        public static Setting.GlobalSetting readGSetting(Storage.IStorageMgr sMgr)
        {
            // Returns GlobalSetting.Initial when the file is absent. Malformed JSON is handled
            // differently: a parser error is logged and also falls back to Initial, but an
            // exception from JsonConvert itself is not caught here.
            FSharpOption<string> value = sMgr.ReadAsString("gSetting.json");
            if (value != null)
            {
                FSharpOption<string> some = value;
                string item = some.Value;
                // The whole file text is parsed to a JToken first. Field defaults such as
                // ColorPatternKey, DispMode and AutoTheme come from gSettingParser, not from this
                // method.
                JsonParseUtil.JsonParseResult<Setting.GlobalSetting> jsonParseResult = gSettingParser.item.Invoke(JsonConvert.DeserializeObject<JToken>(item));
                if ((object)jsonParseResult is JsonParseUtil.JsonParseResult<Setting.GlobalSetting>.JParseError)
                {
                    JsonParseUtil.JsonParseResult<Setting.GlobalSetting>.JParseError jParseError = (JsonParseUtil.JsonParseResult<Setting.GlobalSetting>.JParseError)jsonParseResult;
                    string item2 = jParseError.item1;
                    // The F# printf format builds the log text as "failed to parse gSetting."
                    // followed by a newline and the parser's error message.
                    FSharpFunc<string, string> formatter = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("failed to parse gSetting.\n%s"));
                    string message = formatter.Invoke(item2);
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, message);
                    // The JParseError case drops every field that did parse. The result is the
                    // full Initial value, not a partial merge.
                    return GlobalSetting.Initial;
                }
                // Any result that is not the error case is taken as success, and its parsed value
                // is returned unchanged.
                return ((JsonParseUtil.JsonParseResult<Setting.GlobalSetting>.JParseSuccess)jsonParseResult).item1;
            }
            else
            {
                return GlobalSetting.Initial;
            }
        }

        /// <summary>
        /// Both accessors forward to StorageCallbacks.UserSettingOverride. The value is a curried
        /// function from UserSetting and AccAttr to a new UserSetting, and null stands for None.
        /// ApplyAccountAdjustments reads it after fitting a setting to the account.
        /// </summary>
        public static FSharpOption<FSharpFunc<UserSetting, FSharpFunc<AccAttr, UserSetting>>> userSettingAdjustFOpt
        {
            get { return StorageCallbacks.UserSettingOverride; }
            set { StorageCallbacks.UserSettingOverride = value; }
        }

        /// <summary>
        /// Precondition: user must be a User.AccUser. The cast throws InvalidCastException
        /// otherwise, which is why setCurUser only calls this for AccUser.
        /// </summary>
        internal static UserSetting ApplyAccountAdjustments(User user, UserSetting newUSet, Unit unitVar1)
        {
            User.AccUser accUser = (User.AccUser)user;
            AccAttr _accAttr = accUser._accAttr;
            // Each account type is passed through lbb against the account's accountTypeList, with
            // AccountType.None as the fallback. The pair of calls keeps GenAccT and SinyouAccT
            // consistent with what the logged-in account offers.
            AccountType accTif = lbb<AccountType>(newUSet.GenAccT, _accAttr.accountTypeList, AccountType.None);
            AccountType accTif2 = lbb<AccountType>(newUSet.SinyouAccT, _accAttr.accountTypeList, AccountType.None);
            FSharpOption<DelivT> some = newUSet.DelivTOpt;
            FSharpOption<DelivT> delivTif;

            // deliveryTypeList must not be null. A null list throws before any other field is
            // rebuilt, so no partial setting is returned.
            DelivT[] seidoDelivTAllow = _accAttr.deliveryTypeList;
            if (seidoDelivTAllow == null)
            {
                throw new ArgumentNullException("array");
            }

            // Each allowed DelivT is wrapped as Some so it can be compared against the stored
            // FSharpOption. An empty allowed list gives an empty choices array, and the fallback
            // null stands for None.
            var choices = new FSharpOption<DelivT>[seidoDelivTAllow.Length];

            FSharpOption<DelivT> ioParam = some;
            for (int k = 0; k < choices.Length; k++)
            {
                choices[k] = FSharpOption<DelivT>.Some(seidoDelivTAllow[k]);
            }
            // Trace: a stored Some(X) with allowed [X, Y] is kept. With allowed [Y] it becomes
            // null. A stored None can never be in choices, because every entry is Some, but the
            // fallback is also None, so None survives as None.
            delivTif = lbb<FSharpOption<DelivT>>(ioParam, choices, null);

            // These four values are copied unchanged into the rebuilt setting.
            FSharpOption<int> pollingInterval = newUSet.PollingInterval;
            bool quickMenu = newUSet.QuickMenu;
            FSharpOption<string> tradePassOpt = newUSet.TradePassOpt;
            PassSaveMode passSaveMode = newUSet.PassSaveMode;
            // A stored PSUntilAppClose is never carried over. It becomes PSOff, and other modes pass
            // through unchanged.
            PassSaveMode passSaveMode2 = passSaveMode == PassSaveMode.PSUntilAppClose ? PassSaveMode.PSOff : passSaveMode;
            bool omitConfirm;
            // OmitConfirm is kept only when the incoming mode is PSEver. Under any other mode it is
            // forced to false, including PSUntilAppClose, which was just mapped to PSOff.
            if (newUSet.PassSaveMode == PassSaveMode.PSEver)
            {
                omitConfirm = newUSet.OmitConfirm;
            }
            else
            {
                omitConfirm = false;
            }
            // The field order must match the UserSetting constructor exactly. Only GenAccT,
            // SinyouAccT, DelivTOpt, PassSaveMode and OmitConfirm differ from newUSet.
            var result = new UserSetting(pollingInterval, quickMenu, tradePassOpt, passSaveMode2, omitConfirm, accTif, accTif2, newUSet.SeidoIppan, delivTif, newUSet.ClosePosT, newUSet.SymbolListSyncOpt, newUSet.ClosePosTFX, newUSet.ClosePosTCFD, newUSet.SlippageFX, newUSet.SlippageCFD, newUSet.DefMarginTradeT, newUSet.FstTLoginAfterVSChange, newUSet.AFFirstSendNyukin, newUSet.AFFirstSendYakujo);
            // The optional hook runs last, so it sees the account-fitted result and can override
            // any field. When it is None the fitted value is returned as is.
            FSharpOption<FSharpFunc<UserSetting, FSharpFunc<AccAttr, UserSetting>>> adjustFOpt = Setting.userSettingAdjustFOpt;
            if (adjustFOpt != null)
            {
                // InvokeFast applies the curried hook to both arguments in one call. Whatever it
                // returns replaces the fitted value completely.
                return FSharpFunc<UserSetting, AccAttr>.InvokeFast<UserSetting>(adjustFOpt.Value, result, _accAttr);
            }
            return result;
        }

        private static JsonParseUtil.JsonParser<T> WithDefault<T>(JsonParseUtil.JsonParser<T> parser, T fallback)
        {
            // Wraps a parser so a missing or unreadable field yields fallback instead of failing
            // the whole parse. This uses the library's <|> alternative.
            return FSharpFunc<JsonParseUtil.JsonParser<T>, T>.InvokeFast<JsonParseUtil.JsonParser<T>>(JsonParseUtil.op_LessBarGreater<T>(), parser, fallback);
        }

        /// <summary>
        /// Sequences two parsers. next receives the first parser's value and builds the remaining
        /// chain, so an error in any step without a default stops the chain.
        /// </summary>
        private static JsonParseUtil.JsonParser<TResult> BindNext<T, TResult>(JsonParseUtil.JsonParser<T> parser, Converter<T, JsonParseUtil.JsonParser<TResult>> next)
        {
            // FromConverter turns the C# delegate into the F# function type that jparser.Bind
            // expects. Nested calls therefore read like the F# computation expression the chain
            // stands for.
            return JsonParseUtil.jparser.Bind<T, TResult>(parser, FSharpFunc<T, JsonParseUtil.JsonParser<TResult>>.FromConverter(next));
        }

        private static JsonParseUtil.JsonParser<T> JsonField<T>(string key, Converter<JToken, T> read)
        {
            // Gives no fallback of its own. Fields that may be absent from a stored file are
            // wrapped with WithDefault by the parser steps.
            return JsonParseUtil.atAs<T>(key, FSharpFunc<JToken, T>.FromConverter(read));
        }

        /// <summary>
        /// A JSON null, as decided by nullOr, maps to None. Any other token is read with read and
        /// wrapped in Some.
        /// </summary>
        private static JsonParseUtil.JsonParser<FSharpOption<T>> OptionalJsonField<T>(string key, Converter<JToken, T> read)
        {
            FSharpFunc<JToken, T> inner = FSharpFunc<JToken, T>.FromConverter(read);
            // nullOr is applied per token, so the same read function serves for both present and
            // null values.
            return JsonParseUtil.atAs<FSharpOption<T>>(key, FSharpFunc<JToken, FSharpOption<T>>.FromConverter(jt => JsonParseUtil.nullOr<T>(inner, jt)));
        }

        /// <summary>
        /// Immutable app-wide settings with structural equality, hashing and ordering across all
        /// seven fields. CompareTo orders accNoOpt, passOpt and autoLogin first, then uses the
        /// helpers above.
        /// </summary>
        public sealed class GlobalSetting : IEquatable<GlobalSetting>, IStructuralEquatable, IComparable<GlobalSetting>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Fields are internal so the static comparison and hash helpers in Setting can read
            /// them directly. The public properties below only expose them.
            /// </summary>
            internal FSharpOption<string> accNoOpt;
            internal FSharpOption<string> passOpt;
            internal bool autoLogin;
            internal string startViewKey;
            internal string colorPatternKey;
            internal int dispMode;
            internal bool autoTheme;

            public FSharpOption<string> AccNoOpt => accNoOpt;
            public FSharpOption<string> PassOpt => passOpt;
            public bool AutoLogin => autoLogin;
            public string StartViewKey => startViewKey;
            public string ColorPatternKey => colorPatternKey;
            public int DispMode => dispMode;
            public bool AutoTheme => autoTheme;

            /// <summary>
            /// No argument is checked. Null strings are accepted, and the helpers cope with them:
            /// CompareOrdinal ranks null first, string.Equals accepts null, and hashing maps null
            /// to 0.
            /// </summary>
            public GlobalSetting(FSharpOption<string> accNoOpt, FSharpOption<string> passOpt, bool autoLogin, string startViewKey, string colorPatternKey, int dispMode, bool autoTheme)
            {
                this.accNoOpt = accNoOpt;
                this.passOpt = passOpt;
                this.autoLogin = autoLogin;
                this.startViewKey = startViewKey;
                this.colorPatternKey = colorPatternKey;
                this.dispMode = dispMode;
                this.autoTheme = autoTheme;
            }

            public override string ToString()
            {
                // Uses the F# %+A structured formatter rather than a hand-written field list.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GlobalSetting, string>>(new PrintfFormat<FSharpFunc<GlobalSetting, string>, Unit, string, string, GlobalSetting>("%+A")).Invoke(this);
            }

            public int CompareTo(GlobalSetting obj)
            {
                // this is never null in an instance call. The null branches keep F#-style
                // semantics where null sorts before any instance.
                if (this != null)
                {
                    if (obj != null)
                    {
                        IComparer c = LanguagePrimitives.GenericComparer;
                        // The option fields go first. Under generic comparison None sorts before
                        // Some, so a setting with no account number ranks ahead of any that has
                        // one.
                        int i = HashCompare.GenericComparisonWithComparerIntrinsic(c, accNoOpt, obj.accNoOpt);
                        if (i < 0)
                        {
                            return i;
                        }
                        if (i > 0)
                        {
                            return i;
                        }
                        int j = HashCompare.GenericComparisonWithComparerIntrinsic(c, passOpt, obj.passOpt);
                        if (j < 0)
                        {
                            return j;
                        }
                        if (j > 0)
                        {
                            return j;
                        }
                        bool x = autoLogin;
                        bool y = obj.autoLogin;
                        int k;
                        if ((x ? 1 : 0) < (y ? 1 : 0))
                        {
                            k = -1;
                        }
                        else
                        {
                            k = (x ? 1 : 0) > (y ? 1 : 0) ? 1 : 0;
                        }
                        if (k < 0)
                        {
                            return k;
                        }
                        // k is 0 or 1 here, because -1 was returned above. With this.autoLogin
                        // true and obj.autoLogin false, k is 1, and the helper returns it at once.
                        return Setting.CompareGlobalSettingFields(this, obj, k, null);
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            public int CompareTo(object obj)
            {
                // A non-GlobalSetting argument throws InvalidCastException. A null argument
                // compares as greater-than, giving 1.
                return CompareTo((GlobalSetting)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // The cast throws InvalidCastException for a non-GlobalSetting argument. A null
                // argument passes the cast and compares as greater-than, giving 1.
                GlobalSetting a = (GlobalSetting)obj;
                if (this != null)
                {
                    if (a != null)
                    {
                        int i = HashCompare.GenericComparisonWithComparerIntrinsic(comp, accNoOpt, a.accNoOpt);
                        if (i < 0)
                        {
                            return i;
                        }
                        if (i > 0)
                        {
                            return i;
                        }
                        int j = HashCompare.GenericComparisonWithComparerIntrinsic(comp, passOpt, a.passOpt);
                        if (j < 0)
                        {
                            return j;
                        }
                        if (j > 0)
                        {
                            return j;
                        }
                        bool x = autoLogin;
                        bool y = a.autoLogin;
                        int k;
                        if ((x ? 1 : 0) < (y ? 1 : 0))
                        {
                            k = -1;
                        }
                        else
                        {
                            k = (x ? 1 : 0) > (y ? 1 : 0) ? 1 : 0;
                        }
                        if (k < 0)
                        {
                            return k;
                        }
                        // Same field order as CompareTo(GlobalSetting), but finished by the helper
                        // that receives no comparer.
                        return Setting.CompareGlobalSettingDirect(this, a, k, null);
                    }
                    return 1;
                }
                if (a != null)
                {
                    return -1;
                }
                return 0;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    // Delegates to the shared fold so both GetHashCode overloads produce the same
                    // value for the generic comparer.
                    return Setting.HashGlobalSettingWith(comp, this, null);
                }
                // Unreachable in an instance call, because this cannot be null there.
                return 0;
            }

            /// <summary>
            /// Uses the generic comparer so the result agrees with Equals(GlobalSetting).
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    // A non-GlobalSetting or null obj fails the as-cast and gives false.
                    GlobalSetting globalSetting = obj as GlobalSetting;
                    if (globalSetting != null)
                    {
                        if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, accNoOpt, globalSetting.accNoOpt))
                        {
                            if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, passOpt, globalSetting.passOpt))
                            {
                                if (autoLogin == globalSetting.autoLogin)
                                {
                                    // Key strings are compared with ordinal string.Equals,
                                    // matching the ordinal ordering in the comparison helpers.
                                    if (string.Equals(startViewKey, globalSetting.startViewKey))
                                    {
                                        if (string.Equals(colorPatternKey, globalSetting.colorPatternKey))
                                        {
                                            if (dispMode == globalSetting.dispMode)
                                            {
                                                return autoTheme == globalSetting.autoTheme;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                // Unreachable for an instance call. obj is null only when compared against a null
                // receiver.
                return obj == null;
            }

            public static GlobalSetting Initial
            {
                // Built fresh on each access. The colour key default comes from
                // colorPatternPrm.Item2 at call time, so changing that pair changes later defaults
                // too.
                get { return new GlobalSetting(null, null, false, Environment.StartViewKey, Setting.colorPatternPrm.Item2, 0, false); }
            }

            /// <summary>
            /// Uses ER equality for the two option fields, the same as the other equality chains.
            /// The other five fields are compared directly.
            /// </summary>
            public bool Equals(GlobalSetting obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (HashCompare.GenericEqualityERIntrinsic(accNoOpt, obj.accNoOpt))
                        {
                            if (HashCompare.GenericEqualityERIntrinsic(passOpt, obj.passOpt))
                            {
                                if (autoLogin == obj.autoLogin)
                                {
                                    if (string.Equals(startViewKey, obj.startViewKey))
                                    {
                                        if (string.Equals(colorPatternKey, obj.colorPatternKey))
                                        {
                                            if (dispMode == obj.dispMode)
                                            {
                                                return autoTheme == obj.autoTheme;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            public sealed override bool Equals(object obj)
            {
                // A null obj or one of another type gives false, so equality is never true across
                // types.
                GlobalSetting globalSetting = obj as GlobalSetting;
                if (globalSetting != null)
                {
                    return this.Equals(globalSetting);
                }
                return false;
            }
        }

        /// <summary>
        /// Wraps JTokenToText as an F# function so it can be handed to OptionalStringParser and
        /// nullOr, which expect FSharpFunc values.
        /// </summary>
        internal sealed class PlainStringConverter : FSharpFunc<JToken, string>
        {
            internal PlainStringConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                return Setting.JTokenToText(value);
            }
        }

        /// <summary>
        /// Maps a JSON null to None and passes any other token through innerConverter into Some.
        /// This backs the PassOpt field.
        /// </summary>
        internal sealed class OptionalStringParser : FSharpFunc<JToken, FSharpOption<string>>
        {
            public FSharpFunc<JToken, string> innerConverter;

            internal OptionalStringParser(FSharpFunc<JToken, string> innerConverter)
            {
                this.innerConverter = innerConverter;
            }

            public override FSharpOption<string> Invoke(JToken jt)
            {
                return JsonParseUtil.nullOr<string>(innerConverter, jt);
            }
        }

        internal sealed class PassOptStep : FSharpFunc<FSharpOption<string>, JsonParseUtil.JsonParser<GlobalSetting>>
        {
            internal PassOptStep()
            {
            }

            /// <summary>
            /// Second step of the GlobalSetting parser. accNoOpt was parsed before this and is
            /// captured here. PassOpt, AutoLogin and StartViewKey have no default, so a missing key
            /// fails the whole parse. ColorPatternKey, DispMode and AutoTheme fall back to the
            /// colour default, 0 and false.
            /// </summary>
            public override JsonParseUtil.JsonParser<GlobalSetting> Invoke(FSharpOption<string> accNoOpt)
            {
                // PassOpt is read without WithDefault, so a file lacking that key fails the whole
                // GlobalSetting parse. readGSetting then returns Initial.
                JsonParseUtil.JsonParser<FSharpOption<string>> passOptParser = JsonParseUtil.atAs<FSharpOption<string>>("PassOpt", new OptionalStringParser(new PlainStringConverter()));
                // Each BindNext parses one key and passes its value to the next lambda. The
                // closures collect every field, and only the innermost lambda builds the
                // GlobalSetting. Keys are read in the order of nesting, and the first failure
                // without a default stops the chain.
                return BindNext<FSharpOption<string>, GlobalSetting>(passOptParser, passOpt =>
                    BindNext<bool, GlobalSetting>(JsonField<bool>("AutoLogin", jt => (bool)jt), autoLogin =>
                        BindNext<string, GlobalSetting>(JsonField<string>("StartViewKey", JTokenToText), startViewKey =>
                            BindNext<string, GlobalSetting>(WithDefault(JsonField<string>("ColorPatternKey", JTokenToText), Setting.colorPatternPrm.Item2), colorPatternKey =>
                                BindNext<int, GlobalSetting>(WithDefault(JsonField<int>("DispMode", jt => (int)jt), 0), dispMode =>
                                    BindNext<bool, GlobalSetting>(WithDefault(JsonField<bool>("AutoTheme", jt => (bool)jt), false), autoTheme =>
                                        JsonParseUtil.jparser.Return<GlobalSetting>(new GlobalSetting(accNoOpt, passOpt, autoLogin, startViewKey, colorPatternKey, dispMode, autoTheme))))))));
            }
        }

        /// <summary>
        /// Immutable per-user settings with structural equality, hashing and ordering.
        /// ApplyAccountAdjustments rebuilds it field by field, so new fields must be threaded
        /// through the constructor, JSON read and write, equality and hashing together.
        /// </summary>
        public sealed class UserSetting : IEquatable<UserSetting>, IStructuralEquatable, IComparable<UserSetting>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Declaration order here is the order the comparison helpers follow and the reverse of
            /// the order HashUserSettingWith folds in.
            /// </summary>
            internal FSharpOption<int> pollingInterval;
            internal bool quickMenu;
            internal FSharpOption<string> tradePassOpt;
            internal PassSaveMode passSaveMode;
            internal bool omitConfirm;
            internal AccountType genAccT;
            internal AccountType sinyouAccT;
            internal SeidoIppan seidoIppan;
            internal FSharpOption<DelivT> delivTOpt;
            internal ClosePosT closePosT;
            internal FSharpOption<bool> symbolListSyncOpt;
            internal ClosePosT closePosTFX;
            internal ClosePosT closePosTCFD;
            internal FSharpOption<int> slippageFX;
            internal FSharpOption<int> slippageCFD;
            internal MarginTerm defMarginTradeT;
            internal bool fstTLoginAfterVSChange;
            internal bool aFFirstSendNyukin;
            internal bool aFFirstSendYakujo;

            public FSharpOption<int> PollingInterval => pollingInterval;
            public bool QuickMenu => quickMenu;
            public FSharpOption<string> TradePassOpt => tradePassOpt;
            public PassSaveMode PassSaveMode => passSaveMode;
            public bool OmitConfirm => omitConfirm;
            public AccountType GenAccT => genAccT;
            public AccountType SinyouAccT => sinyouAccT;
            public SeidoIppan SeidoIppan => seidoIppan;
            public FSharpOption<DelivT> DelivTOpt => delivTOpt;
            public ClosePosT ClosePosT => closePosT;
            public FSharpOption<bool> SymbolListSyncOpt => symbolListSyncOpt;
            public ClosePosT ClosePosTFX => closePosTFX;
            public ClosePosT ClosePosTCFD => closePosTCFD;
            public FSharpOption<int> SlippageFX => slippageFX;
            public FSharpOption<int> SlippageCFD => slippageCFD;
            public MarginTerm DefMarginTradeT => defMarginTradeT;
            public bool FstTLoginAfterVSChange => fstTLoginAfterVSChange;
            public bool AFFirstSendNyukin => aFFirstSendNyukin;
            public bool AFFirstSendYakujo => aFFirstSendYakujo;

            /// <summary>
            /// All nineteen arguments are positional, and several share a type: three ClosePosT
            /// values, two AccountType values and several bools. Swapping two of the same type
            /// still compiles, so call sites must keep this exact order.
            /// </summary>
            public UserSetting(FSharpOption<int> pollingInterval, bool quickMenu, FSharpOption<string> tradePassOpt, PassSaveMode passSaveMode, bool omitConfirm, AccountType genAccT, AccountType sinyouAccT, SeidoIppan seidoIppan, FSharpOption<DelivT> delivTOpt, ClosePosT closePosT, FSharpOption<bool> symbolListSyncOpt, ClosePosT closePosTFX, ClosePosT closePosTCFD, FSharpOption<int> slippageFX, FSharpOption<int> slippageCFD, MarginTerm defMarginTradeT, bool fstTLoginAfterVSChange, bool aFFirstSendNyukin, bool aFFirstSendYakujo)
            {
                this.pollingInterval = pollingInterval;
                this.quickMenu = quickMenu;
                this.tradePassOpt = tradePassOpt;
                this.passSaveMode = passSaveMode;
                this.omitConfirm = omitConfirm;
                this.genAccT = genAccT;
                this.sinyouAccT = sinyouAccT;
                this.seidoIppan = seidoIppan;
                this.delivTOpt = delivTOpt;
                this.closePosT = closePosT;
                this.symbolListSyncOpt = symbolListSyncOpt;
                this.closePosTFX = closePosTFX;
                this.closePosTCFD = closePosTCFD;
                this.slippageFX = slippageFX;
                this.slippageCFD = slippageCFD;
                this.defMarginTradeT = defMarginTradeT;
                this.fstTLoginAfterVSChange = fstTLoginAfterVSChange;
                this.aFFirstSendNyukin = aFFirstSendNyukin;
                this.aFFirstSendYakujo = aFFirstSendYakujo;
            }

            public override string ToString()
            {
                // Same %+A structured formatting as GlobalSetting.ToString.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UserSetting, string>>(new PrintfFormat<FSharpFunc<UserSetting, string>, Unit, string, string, UserSetting>("%+A")).Invoke(this);
            }

            public int CompareTo(UserSetting obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // lao covers all fields with the generic comparer, so this agrees with
                        // CompareTo(object, IComparer) when that overload is given the generic
                        // comparer.
                        return Setting.lao(this, obj, null);
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            public int CompareTo(object obj)
            {
                // The cast throws for a non-UserSetting argument. A null argument compares as
                // greater-than, giving 1.
                return CompareTo((UserSetting)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                UserSetting a = (UserSetting)obj;
                if (this != null)
                {
                    if (a != null)
                    {
                        // lat threads the caller's comparer through every part of the field walk.
                        return Setting.lat(comp, this, a, null);
                    }
                    return 1;
                }
                if (a != null)
                {
                    return -1;
                }
                return 0;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    // The same fold serves GetHashCode(), which passes the generic equality
                    // comparer.
                    return Setting.HashUserSettingWith(comp, this, null);
                }
                return 0;
            }

            /// <summary>
            /// Uses the generic comparer so the result agrees with Equals(UserSetting).
            /// </summary>
            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    UserSetting userSetting = obj as UserSetting;
                    if (userSetting != null)
                    {
                        // pollingInterval and quickMenu are checked here. EqualUserSettingWith and
                        // lav then take the rest, and the three parts together cover all nineteen
                        // fields.
                        if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, pollingInterval, userSetting.pollingInterval))
                        {
                            if (quickMenu == userSetting.quickMenu)
                            {
                                return Setting.EqualUserSettingWith(this, userSetting, comp, null);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            public bool Equals(UserSetting obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // All fields are compared by EqualUserSettingFields and lax with ER
                        // equality.
                        return Setting.EqualUserSettingFields(this, obj, null);
                    }
                    return false;
                }
                return obj == null;
            }

            public sealed override bool Equals(object obj)
            {
                // A null obj or one of another type gives false.
                UserSetting userSetting = obj as UserSetting;
                if (userSetting != null)
                {
                    return this.Equals(userSetting);
                }
                return false;
            }
        }

        internal sealed class PollingIntConverter : FSharpFunc<JToken, int>
        {
            internal PollingIntConverter()
            {
            }

            public override int Invoke(JToken value)
            {
                // Throws if the token is not numeric. Callers wrap this step so that a JSON null
                // becomes None first.
                return (int)value;
            }
        }

        /// <summary>
        /// Maps a JSON null to None and any other token to Some of innerConverter's result.
        /// </summary>
        internal sealed class OptionalIntParser : FSharpFunc<JToken, FSharpOption<int>>
        {
            public FSharpFunc<JToken, int> innerConverter;

            internal OptionalIntParser(FSharpFunc<JToken, int> innerConverter)
            {
                this.innerConverter = innerConverter;
            }

            public override FSharpOption<int> Invoke(JToken jt)
            {
                return JsonParseUtil.nullOr<int>(innerConverter, jt);
            }
        }

        internal sealed class QuickMenuStep : FSharpFunc<FSharpOption<int>, JsonParseUtil.JsonParser<UserSetting>>
        {
            internal QuickMenuStep()
            {
            }

            /// <summary>
            /// Final steps of the UserSetting parser after PollingInterval. Every field has a
            /// default, so a file missing fields still loads. Notable defaults are QuickMenu true,
            /// SeidoIppan Seido, DelivTOpt Some(None), ClosePosT DateOld, DefMarginTradeT
            /// IppanShinyou11, and both AFFirstSend flags true.
            /// </summary>
            public override JsonParseUtil.JsonParser<UserSetting> Invoke(FSharpOption<int> pollingInterval)
            {
                // Keys are read in declaration order. A key that is absent takes the default given
                // to WithDefault. TradePassOpt, SymbolListSync, SlippageFX and SlippageCFD default
                // to null, meaning None. Enum fields are read as integers and cast back, mirroring
                // how uSettingToJson writes them.
                return BindNext<bool, UserSetting>(WithDefault(JsonField<bool>("QuickMenu", jt => (bool)jt), true), quickMenu =>
                    BindNext<FSharpOption<string>, UserSetting>(WithDefault(OptionalJsonField<string>("TradePassOpt", JTokenToText), null), tradePassOpt =>
                    BindNext<PassSaveMode, UserSetting>(WithDefault(JsonField<PassSaveMode>("PassSaveMode", jt => (PassSaveMode)(int)jt), PassSaveMode.PSOff), passSaveMode =>
                    BindNext<bool, UserSetting>(WithDefault(JsonField<bool>("OmitConfirm", jt => (bool)jt), false), omitConfirm =>
                    BindNext<AccountType, UserSetting>(WithDefault(JsonField<AccountType>("GenAccT", jt => (AccountType)(int)jt), AccountType.None), genAccT =>
                    BindNext<AccountType, UserSetting>(WithDefault(JsonField<AccountType>("SinyouAccT", jt => (AccountType)(int)jt), AccountType.None), sinyouAccT =>
                    BindNext<SeidoIppan, UserSetting>(WithDefault(JsonField<SeidoIppan>("SeidoIppan", jt => ParseSeidoIppan(JTokenToText(jt))), SeidoIppan.Seido), seidoIppan =>
                    BindNext<FSharpOption<DelivT>, UserSetting>(WithDefault(OptionalJsonField<DelivT>("DelivTOpt", jt => (DelivT)(int)jt), FSharpOption<DelivT>.Some(DelivT.None)), delivTOpt =>
                    BindNext<ClosePosT, UserSetting>(WithDefault(JsonField<ClosePosT>("ClosePosT", jt => (ClosePosT)(int)jt), ClosePosT.DateOld), closePosT =>
                    BindNext<FSharpOption<bool>, UserSetting>(WithDefault(OptionalJsonField<bool>("SymbolListSync", jt => (bool)jt), null), symbolListSyncOpt =>
                    BindNext<ClosePosT, UserSetting>(WithDefault(JsonField<ClosePosT>("ClosePosTFX", jt => (ClosePosT)(int)jt), ClosePosT.DateOld), closePosTFX =>
                    BindNext<ClosePosT, UserSetting>(WithDefault(JsonField<ClosePosT>("ClosePosTCFD", jt => (ClosePosT)(int)jt), ClosePosT.DateOld), closePosTCFD =>
                    BindNext<FSharpOption<int>, UserSetting>(WithDefault(OptionalJsonField<int>("SlippageFX", jt => (int)jt), null), slippageFX =>
                    BindNext<FSharpOption<int>, UserSetting>(WithDefault(OptionalJsonField<int>("SlippageCFD", jt => (int)jt), null), slippageCFD =>
                    BindNext<MarginTerm, UserSetting>(WithDefault(JsonField<MarginTerm>("DefMarginTradeT", jt => (MarginTerm)(int)jt), MarginTerm.IppanShinyou11), defMarginTradeT =>
                    BindNext<bool, UserSetting>(WithDefault(JsonField<bool>("fstTLoginAfterVSChange", jt => (bool)jt), false), fstTLoginAfterVSChange =>
                    BindNext<bool, UserSetting>(WithDefault(JsonField<bool>("AFFirstSendNyukin", jt => (bool)jt), true), aFFirstSendNyukin =>
                    BindNext<bool, UserSetting>(WithDefault(JsonField<bool>("AFFirstSendYakujo", jt => (bool)jt), true), aFFirstSendYakujo =>
                        JsonParseUtil.jparser.Return<UserSetting>(new UserSetting(pollingInterval, quickMenu, tradePassOpt, passSaveMode, omitConfirm, genAccT, sinyouAccT, seidoIppan, delivTOpt, closePosT, symbolListSyncOpt, closePosTFX, closePosTCFD, slippageFX, slippageCFD, defMarginTradeT, fstTLoginAfterVSChange, aFFirstSendNyukin, aFFirstSendYakujo))))))))))))))))))));
            }
        }

        /// <summary>
        /// Wraps a polling interval as a JSON integer, for OptionModule.Map in uSettingToJson.
        /// </summary>
        internal sealed class PollingIntJRFactory : FSharpFunc<int, JsonRenderUtil.JRVal>
        {
            internal PollingIntJRFactory()
            {
            }

            public override JsonRenderUtil.JRVal Invoke(int v)
            {
                return JsonRenderUtil.JRVal.NewJRInt(v);
            }
        }

        /// <summary>
        /// Wraps a string as a JSON string. Both TradePassOpt and the GlobalSetting option fields
        /// use it.
        /// </summary>
        internal sealed class StringJRFactory : FSharpFunc<string, JsonRenderUtil.JRVal>
        {
            internal StringJRFactory()
            {
            }

            public override JsonRenderUtil.JRVal Invoke(string arg0)
            {
                return JsonRenderUtil.JRVal.NewJRStr(arg0);
            }
        }

        /// <summary>
        /// Writes a DelivT as its integer value, which QuickMenuStep reads back with a cast.
        /// </summary>
        internal sealed class DelivTJRFactory : FSharpFunc<DelivT, JsonRenderUtil.JRVal>
        {
            internal DelivTJRFactory()
            {
            }

            public override JsonRenderUtil.JRVal Invoke(DelivT v)
            {
                return JsonRenderUtil.JRVal.NewJRInt((int)v);
            }
        }

        /// <summary>
        /// Wraps a bool as a JSON bool. It is used for SymbolListSyncOpt.
        /// </summary>
        internal sealed class BoolJRFactory : FSharpFunc<bool, JsonRenderUtil.JRVal>
        {
            internal BoolJRFactory()
            {
            }

            public override JsonRenderUtil.JRVal Invoke(bool arg0)
            {
                return JsonRenderUtil.JRVal.NewJRBool(arg0);
            }
        }

        /// <summary>
        /// Writes the FX slippage as a JSON integer. It behaves the same as SlippageCFDJRFactory.
        /// </summary>
        internal sealed class SlippageFXJRFactory : FSharpFunc<int, JsonRenderUtil.JRVal>
        {
            internal SlippageFXJRFactory()
            {
            }

            public override JsonRenderUtil.JRVal Invoke(int v)
            {
                return JsonRenderUtil.JRVal.NewJRInt(v);
            }
        }

        /// <summary>
        /// Writes the CFD slippage as a JSON integer.
        /// </summary>
        internal sealed class SlippageCFDJRFactory : FSharpFunc<int, JsonRenderUtil.JRVal>
        {
            internal SlippageCFDJRFactory()
            {
            }

            public override JsonRenderUtil.JRVal Invoke(int v)
            {
                return JsonRenderUtil.JRVal.NewJRInt(v);
            }
        }

        /// <summary>
        /// Implements ISettingMgr over one storage manager. The global setting lives in a lazily
        /// created subject and the user setting in an option subject that starts as None. The login
        /// manager drives setCurUser. Update calls set the in-memory value before writing to
        /// storage and raising the matching event.
        /// </summary>
        public class SettingMgr : ISettingMgr
        {
            internal Storage.IStorageMgr sMgr;
            internal FSharpEvent<Tuple<IEnumerable<string>, Setting.GlobalSetting>> globalChangedEvent;
            internal FSharpEvent<Tuple<IEnumerable<string>, Setting.UserSetting>> userChangedEvent;
            /// <summary>
            /// The Lazy defers reading gSetting.json until GlobalSetting or GlobalSettingOb is
            /// first used, so constructing the manager does no global file read.
            /// </summary>
            internal Lazy<MELSALIN.Common.CommonUtil.Subject<Setting.GlobalSetting>> _gSettingSub;
            /// <summary>
            /// Starts as None and becomes Some after the first login or the first updUSetting.
            /// </summary>
            internal MELSALIN.Common.CommonUtil.Subject<FSharpOption<Setting.UserSetting>> _uSettingOptSub;
            /// <summary>
            /// null means no user has been reported yet. updUSetting checks it before writing
            /// setting.json.
            /// </summary>
            internal FSharpOption<User> _curUserOpt;
            internal FSharpEvent<Unit> _curUserChanged;

            /// <summary>
            /// The global setting is read on first use; the user setting follows the logged-in
            /// user.
            /// </summary>
            public SettingMgr(Storage.IStorageMgr sMgr, CommonServices.ILoginMgr loginMgr)
            {
                this.sMgr = sMgr;
                globalChangedEvent = new FSharpEvent<Tuple<IEnumerable<string>, Setting.GlobalSetting>>();
                userChangedEvent = new FSharpEvent<Tuple<IEnumerable<string>, Setting.UserSetting>>();
                // The lambda captures this and sets the factory's owner before invoking it, so the
                // factory can reach sMgr when the Lazy runs.
                _gSettingSub = new Lazy<MELSALIN.Common.CommonUtil.Subject<Setting.GlobalSetting>>(() => new GlobalSettingSubjectFactory { owner = this }.Invoke(null));
                _uSettingOptSub = new MELSALIN.Common.CommonUtil.Subject<FSharpOption<Setting.UserSetting>>(null);
                _curUserOpt = null;
                _curUserChanged = new FSharpEvent<Unit>();
                // Each user pushed on loginMgr.CurrentUserOb calls setCurUser, which rereads that
                // user's setting from storage.
                ObservableModule.Add<User>(new CurrentUserSetter { owner = this }, loginMgr.CurrentUserOb);
            }

            void ISettingMgr.UpdUserSetting(IEnumerable<string> keys, Setting.UserSetting u)
            {
                this.updUSetting(keys, u);
            }

            Setting.UserSetting ISettingMgr.UserSetting
            {
                get
                {
                    // A None value (null) means no user setting has been loaded or set yet.
                    FSharpOption<Setting.UserSetting> userSettingOpt = _uSettingOptSub.Value;
                    if (userSettingOpt != null)
                    {
                        return userSettingOpt.Value;
                    }
                    // Returned when no user setting is loaded yet. It differs from the parse
                    // defaults: QuickMenu is false, DelivTOpt is None and DefMarginTradeT is
                    // MarginTerm.None.
                    return new Setting.UserSetting(null, false, null, PassSaveMode.PSOff, false, AccountType.None, AccountType.None, SeidoIppan.Seido, null, ClosePosT.DateOld, null, ClosePosT.DateOld, ClosePosT.DateOld, null, null, MarginTerm.None, false, true, true);
                }
            }

            IObservable<FSharpOption<Setting.UserSetting>> ISettingMgr.UserSettingOptOb
            {
                // Subscribers see the option, so they can tell a loaded setting apart from the
                // None state.
                get { return _uSettingOptSub.AsObservable(); }
            }

            Setting.GlobalSetting ISettingMgr.GlobalSetting
            {
                // The first access forces the Lazy, which reads gSetting.json. Later reads return
                // the in-memory value.
                get { return _gSettingSub.Value.Value; }
            }

            IObservable<Setting.GlobalSetting> ISettingMgr.GlobalSettingOb
            {
                // Like the GlobalSetting getter, this forces the Lazy, so subscribing also reads
                // the file on first use.
                get { return _gSettingSub.Value.AsObservable(); }
            }

            void ISettingMgr.UpdGlobalSetting(IEnumerable<string> keys, Setting.GlobalSetting g)
            {
                this.updGSetting(keys, g);
            }

            event FSharpHandler<Tuple<IEnumerable<string>, Setting.UserSetting>> ISettingMgr.UserSettingChanged
            {
                // Handlers receive the keys passed to updUSetting together with the new value.
                add
                {
                    ((IDelegateEvent<FSharpHandler<Tuple<IEnumerable<string>, Setting.UserSetting>>>)userChangedEvent.Publish).AddHandler(value);
                }
                remove
                {
                    ((IDelegateEvent<FSharpHandler<Tuple<IEnumerable<string>, Setting.UserSetting>>>)userChangedEvent.Publish).RemoveHandler(value);
                }
            }

            event FSharpHandler<Tuple<IEnumerable<string>, Setting.GlobalSetting>> ISettingMgr.GlobalSettingChanged
            {
                // Handlers receive the keys passed to updGSetting together with the new value.
                add
                {
                    ((IDelegateEvent<FSharpHandler<Tuple<IEnumerable<string>, Setting.GlobalSetting>>>)globalChangedEvent.Publish).AddHandler(value);
                }
                remove
                {
                    ((IDelegateEvent<FSharpHandler<Tuple<IEnumerable<string>, Setting.GlobalSetting>>>)globalChangedEvent.Publish).RemoveHandler(value);
                }
            }

            FSharpOption<User> ISettingMgr.CurUserOpt
            {
                // Stays null until the login manager reports a user.
                get { return _curUserOpt; }
            }

            IEvent<FSharpHandler<Unit>, Unit> ISettingMgr.CurUserChanged
            {
                // Raised by setCurUser after the user and the adjusted setting are both in place.
                get { return _curUserChanged.Publish; }
            }

            /// <summary>
            /// Order: memory first, then disk, then listeners. Listeners therefore see the new
            /// value when they read GlobalSetting.
            /// </summary>
            internal void updGSetting(IEnumerable<string> keys, Setting.GlobalSetting g)
            {
                _gSettingSub.Value.Value = g;
                // The whole setting is rendered and written, not just the fields named in keys.
                sMgr.WriteAsString("gSetting.json", JsonRenderUtil.renderJson(Setting.gSettingToJson(g)));
                // keys is passed through unchanged. Nothing here checks that the named fields
                // actually differ from the previous value.
                globalChangedEvent.Trigger(new Tuple<IEnumerable<string>, Setting.GlobalSetting>(keys, g));
            }

            internal void updUSetting(IEnumerable<string> keys, Setting.UserSetting u)
            {
                // The in-memory value and observable always update. Writing setting.json and
                // raising UserSettingChanged happen only when a current user is set. Without one,
                // the change is visible but not persisted.
                _uSettingOptSub.Value = FSharpOption<Setting.UserSetting>.Some(u);
                FSharpOption<User> curUserOpt = _curUserOpt;
                if (curUserOpt != null)
                {
                    User user = curUserOpt.Value;
                    // The setting is written to the current user's own storage. The event fires
                    // after the write.
                    sMgr.WriteAsStringBy(user, "setting.json", JsonRenderUtil.renderJson(Setting.uSettingToJson(u)));
                    userChangedEvent.Trigger(new Tuple<IEnumerable<string>, Setting.UserSetting>(keys, u));
                }
            }

            /// <summary>
            /// The current user is set before loading, so a CurUserChanged handler sees both the
            /// user and the adjusted setting. Only AccUser settings are fitted to the account.
            /// </summary>
            internal void setCurUser(User user)
            {
                _curUserOpt = FSharpOption<User>.Some(user);
                // Each login rereads the file, so edits made on disk between logins are picked up.
                Setting.UserSetting loaded = Setting.readUSetting(sMgr, user);
                Setting.UserSetting adjusted;
                // Other user kinds skip fitting, because ApplyAccountAdjustments casts to AccUser.
                if (user is User.AccUser)
                {
                    adjusted = Setting.ApplyAccountAdjustments(user, loaded, null);
                }
                else
                {
                    adjusted = loaded;
                }
                // The adjusted value is not written back to disk here. It is persisted only on the
                // next updUSetting.
                _uSettingOptSub.Value = FSharpOption<Setting.UserSetting>.Some(adjusted);
                // Listeners run after both the user and the setting are updated.
                // UserSettingChanged is not raised on login, only CurUserChanged.
                _curUserChanged.Trigger(null);
            }
        }

        /// <summary>
        /// Builds the global setting subject from whatever readGSetting returns, which is Initial
        /// when the file is absent or does not parse.
        /// </summary>
        internal sealed class GlobalSettingSubjectFactory : FSharpFunc<Unit, MELSALIN.Common.CommonUtil.Subject<GlobalSetting>>
        {
            public SettingMgr owner;

            public override MELSALIN.Common.CommonUtil.Subject<GlobalSetting> Invoke(Unit unitVar)
            {
                // Runs once through the owner's Lazy. owner must be assigned before the first
                // GlobalSetting access.
                return new MELSALIN.Common.CommonUtil.Subject<GlobalSetting>(Setting.readGSetting(owner.sMgr));
            }
        }

        /// <summary>
        /// Adapts setCurUser to the F# function type ObservableModule.Add expects. The null return
        /// stands for unit.
        /// </summary>
        internal sealed class CurrentUserSetter : FSharpFunc<User, Unit>
        {
            public SettingMgr owner;

            public override Unit Invoke(User user)
            {
                owner.setCurUser(user);
                return null;
            }
        }

        /// <summary>
        /// The contract SettingMgr implements. Each setting has a current value, an observable, an
        /// update method and a change event, and the interface also exposes the current user and a
        /// user-changed event.
        /// </summary>
        public interface ISettingMgr
        {
            Setting.GlobalSetting GlobalSetting { get; }

            IObservable<Setting.GlobalSetting> GlobalSettingOb { get; }

            /// <summary>
            /// keys is handed to GlobalSettingChanged handlers as given. The skDispMode constant is
            /// one such key name.
            /// </summary>
            void UpdGlobalSetting(IEnumerable<string> keys, Setting.GlobalSetting g);

            Setting.UserSetting UserSetting { get; }

            IObservable<FSharpOption<Setting.UserSetting>> UserSettingOptOb { get; }

            void UpdUserSetting(IEnumerable<string> keys, Setting.UserSetting u);

            event FSharpHandler<Tuple<IEnumerable<string>, Setting.UserSetting>> UserSettingChanged;

            event FSharpHandler<Tuple<IEnumerable<string>, Setting.GlobalSetting>> GlobalSettingChanged;

            FSharpOption<User> CurUserOpt { get; }

            IEvent<FSharpHandler<Unit>, Unit> CurUserChanged { get; }
        }
    }
}
