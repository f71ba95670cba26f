/*
 * Builds a radio-style choice list. toChoiceItemVM makes one selection subject holding the chosen
 * value and wraps each named option in a CheckItem whose command writes that option's value into
 * the subject. Whenever the subject changes, every item's checked flag is recomputed. Options are
 * compared with F# structural equality, so options with equal values are checked together.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

/*  Path: Model/Model/Models.cs  */
namespace MELSALIN.Model
{
    public static class DSViewHelper
    {
        internal static void SyncCheckStates<a>(CommonUtil.Subject<a> seleSub, FSharpList<Tuple<CheckItem, a>> vmVs)
        {
            foreach (var vmV in vmVs)
            {
                vmV.Item1.CheckedSub.Value = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(seleSub.Value, vmV.Item2);
            }
        }

        public static Tuple<CommonUtil.Subject<a>, FSharpList<CheckItem>> toChoiceItemVM<a>(
            FSharpList<Tuple<ChoiceSType, a>> nameVs, a initV)
        {
            // The initial true flags are placeholders that the sync below overwrites.
            var withChecks = nameVs
                .Select(nameV => Tuple.Create(nameV.Item1, nameV.Item2, new CommonUtil.Subject<bool>(true)))
                .ToList();
            var seleSub = new CommonUtil.Subject<a>(initV);
            var vmVs = ListModule.OfSeq(withChecks.Select(item =>
                Tuple.Create(ToCheckItem(seleSub, item.Item1, item.Item2, item.Item3), item.Item2)));
            // Subscribing keeps the flags current on later changes, and the direct call then
            // checks whichever options equal initV.
            seleSub.Changed += (sender, value) => SyncCheckStates(seleSub, vmVs);
            SyncCheckStates(seleSub, vmVs);
            return Tuple.Create(seleSub, ListModule.OfSeq(vmVs.Select(vmV => vmV.Item1)));
        }

        private static CheckItem ToCheckItem<a>(CommonUtil.Subject<a> seleSub, ChoiceSType name, a value, CommonUtil.Subject<bool> checkedSub)
        {
            CommonUtil.Subject<string> label;
            // A Sub label reuses its live subject, while any other case is read as StringCase and
            // fixed.
            if (name is ChoiceSType.Sub sub)
            {
                label = sub.Item;
            }
            else
            {
                label = new CommonUtil.Subject<string>(((ChoiceSType.StringCase)name).Item);
            }
            var selectCmd = Core.VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ =>
            {
                seleSub.Value = value;
                return null;
            }));
            return new CheckItem(label, selectCmd, checkedSub);
        }
    }
}
