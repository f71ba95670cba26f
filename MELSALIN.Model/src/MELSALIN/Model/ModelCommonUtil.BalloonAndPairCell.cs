/*
 * Supplies view-model pieces for a balloon popup and for a pair of cells. BalloonParam compares by
 * its four text parts, and BalloonTextVM exposes that param and a close command only once its init
 * level reaches 1. BalloonVMPoster wraps a BalloonTextVM as an F# function that forwards each view
 * message through GlobalDef.postVMsg. CloseOverwrapRelay takes such a function and turns any
 * argument into a VMCloseOverwrapFromContent message. PairCellVM holds a left and right value plus
 * a boolean subject for the right cell's visibility.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        public sealed partial class BalloonParam : IEquatable<BalloonParam>
        {
            /// <summary>
            /// Routes object comparison through the typed overload; a non-BalloonParam argument
            /// becomes null there and so compares unequal.
            /// </summary>
            public override sealed bool Equals(object obj) => this.Equals(obj as BalloonParam);

            /// <summary>
            /// Matches Header, Body, Footer and Caption with static string.Equals, which is ordinal
            /// and counts two nulls as equal; the comparer argument takes no part.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
                => (this != null) ? ((obj is BalloonParam a) && (string.Equals(this.Header, a.Header))
                                                             && (string.Equals(this.Body, a.Body))
                                                             && (string.Equals(this.Footer, a.Footer))
                                                             && (string.Equals(this.Caption, a.Caption)))
                                    : (null == obj);

            /// <summary>
            /// True only when all four text parts match; for example, a differing Caption alone
            /// gives false, and a null argument gives false.
            /// </summary>
            public bool Equals(BalloonParam obj)
                => (this != null) ? ((obj != null) && (string.Equals(this.Header, obj.Header))
                                                   && (string.Equals(this.Body, obj.Body))
                                                   && (string.Equals(this.Footer, obj.Footer))
                                                   && (string.Equals(this.Caption, obj.Caption)))
                                    : (null == obj);
        }



        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class BalloonTextVM : ViewModelBase
        {
            internal BalloonParam param;

            internal ICommand _closeCmd;

            /// <summary>
            /// Both getters below throw through FailInit while this is below 1.
            /// </summary>
            internal int InitLevel;

            public BalloonParam Param
            {
                get
                {
                    if (this.InitLevel < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return this.param;
                }
            }

            public ICommand CloseCmd
            {
                get
                {
                    if (this.InitLevel < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return this._closeCmd;
                }
            }
        }

        [Serializable]
        internal sealed class BalloonVMPoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BalloonTextVM sender;

            [DebuggerNonUserCode]
            internal BalloonVMPoster(BalloonTextVM sender)
            {
                this.sender = sender;
            }

            /// <summary>
            /// Takes the message and posts it with the wrapped view model as sender.
            /// </summary>
            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg(this.sender, vMsg);
                // Null is the value F# uses for the unit result.
                return null;
            }
        }

        [Serializable]
        internal sealed class CloseOverwrapRelay : FSharpFunc<object, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [DebuggerNonUserCode]
            internal CloseOverwrapRelay(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            /// <summary>
            /// The argument is ignored, so every call posts the same close message.
            /// </summary>
            public override Unit Invoke(object _arg1)
            {
                return this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }


        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class PairCellVM<T> : ViewModelBase
        {
            internal T RightCell;

            internal T LeftCell;

            internal MELSALIN.Common.CommonUtil.Subject<bool> _cellRVisibleSub;

            internal int InitLevel;

            public PairCellVM(T cellL, T cellR)
            {
                this.LeftCell = cellL;
                this.RightCell = cellR;
                // Seeded with true so the right cell starts out visible.
                this._cellRVisibleSub = new MELSALIN.Common.CommonUtil.Subject<bool>(true);
                // Marks construction complete, matching the init guard used by the balloon view
                // model.
                this.InitLevel = 1;
            }

            public T CellL => this.LeftCell;

            public T CellR => this.RightCell;

            public MELSALIN.Common.CommonUtil.Subject<bool> CellRVisibleSub => this._cellRVisibleSub;
        }
    }
}
