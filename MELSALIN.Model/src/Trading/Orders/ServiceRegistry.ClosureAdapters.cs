/*
 * Adapts F# function values to an exchange subject and to margin-term checks. ExSubjectAttach and
 * ExSubjectDetach add and remove a handler on a Subject's Changed event. ExSubjectHandlerFactory
 * turns a curried sender-then-value function into the handler delegate those two take, so together
 * they supply the add, remove and factory parts of an F# event over that subject. The other
 * classes are predicates and a callback over exchange entries, which are pairs of a display string
 * and an ExchangeCode.
 */
using System;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;

// The symbol panel's small closures (SymbolInfoVM, SymbolInfoExVM).
namespace Trading.Orders
{
    internal static partial class ServiceRegistry
    {
        internal static partial class ClosureAdapters
        {
            /// <summary>ExChanged's add: the handler goes on the exchange subject's Changed.</summary>
            [Serializable]
            internal sealed class ExSubjectAttach : FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, ExchangeCode>>, Unit>
            {
                /// <summary>
                /// The subject whose Changed event receives the handler. The matching detach object
                /// must hold this same subject for a handler to be removed again.
                /// </summary>
                public CommonUtil.Subject<Tuple<string, ExchangeCode>> sub;
                internal ExSubjectAttach(CommonUtil.Subject<Tuple<string, ExchangeCode>> sub) { this.sub = sub; }
                public override Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<Tuple<string, ExchangeCode>> h) { this.sub.Changed += h; return null; }
            }

            /// <summary>
            /// Counterpart of ExSubjectAttach: it removes the handler. It only undoes an add made
            /// on the same subject with the same delegate instance.
            /// </summary>
            [Serializable]
            internal sealed class ExSubjectDetach : FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, ExchangeCode>>, Unit>
            {
                public CommonUtil.Subject<Tuple<string, ExchangeCode>> sub;
                internal ExSubjectDetach(CommonUtil.Subject<Tuple<string, ExchangeCode>> sub) { this.sub = sub; }
                public override Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<Tuple<string, ExchangeCode>> h) { this.sub.Changed -= h; return null; }
            }

            /// <summary>ExChanged's handler from a curried F# function of sender and value.</summary>
            [Serializable]
            internal sealed class ExSubjectHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, ExchangeCode>, Unit>>, Microsoft.FSharp.Control.FSharpHandler<Tuple<string, ExchangeCode>>>
            {
                /// <summary>
                /// Each call wraps f in a new lambda, so two calls with the same f give two unequal
                /// delegates. The remove side must therefore receive the very delegate the add side
                /// was given.
                /// </summary>
                public override Microsoft.FSharp.Control.FSharpHandler<Tuple<string, ExchangeCode>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, ExchangeCode>, Unit>> f)
                    => (sender, v) => f.Invoke(sender).Invoke(v);
            }

            [Serializable]
            internal sealed class IsMrgnIppan11 : FSharpFunc<MarginTerm, bool>
            {
                /// <summary>
                /// Exact enum comparison: every other MarginTerm, including IppanShinyou12, gives
                /// false.
                /// </summary>
                public override bool Invoke(MarginTerm t) => t == MarginTerm.IppanShinyou11;
            }

            [Serializable]
            internal sealed class IsMrgnIppan12 : FSharpFunc<MarginTerm, bool>
            {
                public override bool Invoke(MarginTerm t) => t == MarginTerm.IppanShinyou12;
            }

            /// <summary>A callback that ignores which exchange was picked.</summary>
            [Serializable]
            internal sealed class ExChangedHandler : FSharpFunc<Tuple<string, ExchangeCode>, Unit>
            {
                public FSharpFunc<Unit, Unit> onExChangedF;
                internal ExChangedHandler(FSharpFunc<Unit, Unit> onExChangedF) { this.onExChangedF = onExChangedF; }
                /// <summary>
                /// The null passed on is the F# unit value, and onExChangedF's result is returned
                /// unchanged.
                /// </summary>
                public override Unit Invoke(Tuple<string, ExchangeCode> ex) => this.onExChangedF.Invoke(null);
            }

            /// <summary>An exchange entry of the given code.</summary>
            [Serializable]
            internal sealed class ExMatchPredicate : FSharpFunc<Tuple<string, ExchangeCode>, bool>
            {
                public ExchangeCode ex;
                internal ExMatchPredicate(ExchangeCode ex) { this.ex = ex; }
                /// <summary>
                /// Only Item2 is compared, so entries with the same code but different text in
                /// Item1 all match.
                /// </summary>
                public override bool Invoke(Tuple<string, ExchangeCode> e) => e.Item2 == this.ex;
            }
        }
    }
}
