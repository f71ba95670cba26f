/*
 * Parses the fields of one order from JSON as a chain of F# function objects. The chain runs
 * SideParser, QtyParser, QtyUnitParser, ConditionParser, ExpireDayParser, AccountTypeParser and
 * then PriceUnitParser, reading Side, Qty, QtyUnit, OrdCondition, ExpireDay, AccountType and
 * OrdPriceUnit in that order. Each Invoke passes a field parser and a new instance of the next
 * class to jparser.Bind, so the value that parser yields becomes the next Invoke's argument. Every
 * step copies the values read so far into its successor, so the captured state grows by one value
 * per step until OrderBuilder receives all of them.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Entry = Microsoft.FSharp.Core.FSharpOption<System.Tuple<string, Microsoft.FSharp.Core.FSharpOption<string>>>;
using EntriesResult = System.Tuple<string, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpOption<System.Tuple<string, Microsoft.FSharp.Core.FSharpOption<string>>>>>;
using EntriesParser = MELSALIN.Model.JsonParseUtil.JsonParser<System.Tuple<string, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpOption<System.Tuple<string, Microsoft.FSharp.Core.FSharpOption<string>>>>>>;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Last link of the chain: it receives the AccountType entry and reads OrdPriceUnit as a
        /// bare string through atAs, not as an optional key-value pair, which is why Bind here is
        /// typed on string.
        /// </summary>
        internal sealed class PriceUnitParser : FSharpFunc<Entry, EntriesParser>
        {
            /// <summary>
            /// Entries captured by earlier steps; each Entry is an optional key paired with an
            /// optional value, and an F# None shows up as null.
            /// </summary>
            public Entry entry1;
            public Entry entry2;
            public Entry entry3;
            public Entry entry4;
            public Entry sideEntry;
            /// <summary>
            /// Quantity already joined with its unit, or an empty string when either part was
            /// absent.
            /// </summary>
            public string qty;
            public Entry ordConditionEntry;
            public Entry expireDayEntry;

            internal PriceUnitParser(Entry entry1, Entry entry2, Entry entry3, Entry entry4, Entry sideEntry, string qty, Entry ordConditionEntry, Entry expireDayEntry)
            {
                this.entry1 = entry1;
                this.entry2 = entry2;
                this.entry3 = entry3;
                this.entry4 = entry4;
                this.sideEntry = sideEntry;
                this.qty = qty;
                this.ordConditionEntry = ordConditionEntry;
                this.expireDayEntry = expireDayEntry;
            }

            /// <summary>
            /// All nine values, including the account type just received, go to OrderBuilder, which
            /// is bound to the price unit string and produces the string-and-entry-list result of
            /// the whole chain.
            /// </summary>
            public override EntriesParser Invoke(Entry accountTypeEntry)
            {
                return JsonParseUtil.jparser.Bind<string, EntriesResult>(
                    JsonParseUtil.atAs<string>("OrdPriceUnit", new JTokenValueToString()),
                    new OrderBuilder(entry1, entry2, entry3, entry4, sideEntry, qty, ordConditionEntry, expireDayEntry, accountTypeEntry));
            }
        }

        /// <summary>
        /// Receives the ExpireDay entry and reads AccountType through JTokenDisplayText.
        /// </summary>
        internal sealed class AccountTypeParser : FSharpFunc<Entry, EntriesParser>
        {
            public Entry entry1;
            public Entry entry2;
            public Entry entry3;
            public Entry entry4;
            public Entry sideEntry;
            public string qty;
            public Entry ordConditionEntry;

            internal AccountTypeParser(Entry entry1, Entry entry2, Entry entry3, Entry entry4, Entry sideEntry, string qty, Entry ordConditionEntry)
            {
                this.entry1 = entry1;
                this.entry2 = entry2;
                this.entry3 = entry3;
                this.entry4 = entry4;
                this.sideEntry = sideEntry;
                this.qty = qty;
                this.ordConditionEntry = ordConditionEntry;
            }

            /// <summary>
            /// The expire-day entry is only carried forward here; nothing in this chain reads it
            /// before OrderBuilder.
            /// </summary>
            public override EntriesParser Invoke(Entry expireDayEntry)
            {
                return JsonParseUtil.jparser.Bind<Entry, EntriesResult>(
                    OrderUtil.asKVPOpt<string>(new JTokenDisplayText(), "AccountType"),
                    new PriceUnitParser(entry1, entry2, entry3, entry4, sideEntry, qty, ordConditionEntry, expireDayEntry));
            }
        }

        /// <summary>
        /// Receives the OrdCondition entry and reads ExpireDay with ExpireDayReader.
        /// </summary>
        internal sealed class ExpireDayParser : FSharpFunc<Entry, EntriesParser>
        {
            public Entry entry1;
            public Entry entry2;
            public Entry entry3;
            public Entry entry4;
            public Entry sideEntry;
            public string qty;

            internal ExpireDayParser(Entry entry1, Entry entry2, Entry entry3, Entry entry4, Entry sideEntry, string qty)
            {
                this.entry1 = entry1;
                this.entry2 = entry2;
                this.entry3 = entry3;
                this.entry4 = entry4;
                this.sideEntry = sideEntry;
                this.qty = qty;
            }

            public override EntriesParser Invoke(Entry ordConditionEntry)
            {
                return JsonParseUtil.jparser.Bind<Entry, EntriesResult>(
                    OrderUtil.asKVPOpt<string>(new ExpireDayReader(), "ExpireDay"),
                    new AccountTypeParser(entry1, entry2, entry3, entry4, sideEntry, qty, ordConditionEntry));
            }
        }

        /// <summary>
        /// Receives the QtyUnit entry, merges it with the quantity, then reads OrdCondition; from
        /// this step on the quantity travels as one string instead of two entries.
        /// </summary>
        internal sealed class ConditionParser : FSharpFunc<Entry, EntriesParser>
        {
            public Entry entry1;
            public Entry entry2;
            public Entry entry3;
            public Entry entry4;
            public Entry sideEntry;
            public Entry qtyEntry;

            internal ConditionParser(Entry entry1, Entry entry2, Entry entry3, Entry entry4, Entry sideEntry, Entry qtyEntry)
            {
                this.entry1 = entry1;
                this.entry2 = entry2;
                this.entry3 = entry3;
                this.entry4 = entry4;
                this.sideEntry = sideEntry;
                this.qtyEntry = qtyEntry;
            }

            public override EntriesParser Invoke(Entry qtyUnitEntry)
            {
                // Starts empty so that a missing quantity or unit yields an empty string rather
                // than a partial value.
                var qty = "";
                // A null option is None, so both pairs must be present and both values Some.
                // Example: quantity value "100" and unit value "lots" give "100lots", with no
                // separator; if the unit pair's value is None, qty stays empty.
                if (qtyEntry != null && qtyEntry.Value.Item2 != null
                    && qtyUnitEntry != null && qtyUnitEntry.Value.Item2 != null)
                {
                    qty = string.Concat(qtyEntry.Value.Item2.Value, qtyUnitEntry.Value.Item2.Value);
                }
                return JsonParseUtil.jparser.Bind<Entry, EntriesResult>(
                    OrderUtil.asKVPOpt<string>(new ConditionReader(), "OrdCondition"),
                    new ExpireDayParser(entry1, entry2, entry3, entry4, sideEntry, qty));
            }
        }

        /// <summary>
        /// Receives the Qty entry and reads QtyUnit with JTokenCultureText.
        /// </summary>
        internal sealed class QtyUnitParser : FSharpFunc<Entry, EntriesParser>
        {
            public Entry entry1;
            public Entry entry2;
            public Entry entry3;
            public Entry entry4;
            public Entry sideEntry;

            internal QtyUnitParser(Entry entry1, Entry entry2, Entry entry3, Entry entry4, Entry sideEntry)
            {
                this.entry1 = entry1;
                this.entry2 = entry2;
                this.entry3 = entry3;
                this.entry4 = entry4;
                this.sideEntry = sideEntry;
            }

            public override EntriesParser Invoke(Entry qtyEntry)
            {
                return JsonParseUtil.jparser.Bind<Entry, EntriesResult>(
                    OrderUtil.asKVPOpt<string>(new JTokenCultureText(), "QtyUnit"),
                    new ConditionParser(entry1, entry2, entry3, entry4, sideEntry, qtyEntry));
            }
        }

        /// <summary>
        /// Receives the Side entry and reads Qty with JTokenPlainText.
        /// </summary>
        internal sealed class QtyParser : FSharpFunc<Entry, EntriesParser>
        {
            public Entry entry1;
            public Entry entry2;
            public Entry entry3;
            public Entry entry4;

            internal QtyParser(Entry entry1, Entry entry2, Entry entry3, Entry entry4)
            {
                this.entry1 = entry1;
                this.entry2 = entry2;
                this.entry3 = entry3;
                this.entry4 = entry4;
            }

            public override EntriesParser Invoke(Entry sideEntry)
            {
                return JsonParseUtil.jparser.Bind<Entry, EntriesResult>(
                    OrderUtil.asKVPOpt<string>(new JTokenPlainText(), "Qty"),
                    new QtyUnitParser(entry1, entry2, entry3, entry4, sideEntry));
            }
        }

        /// <summary>
        /// First class in the chain: it is built with three earlier entries, and its Invoke
        /// receives a fourth, then reads Side with JTokenFormattedValue.
        /// </summary>
        internal sealed class SideParser : FSharpFunc<Entry, EntriesParser>
        {
            public Entry entry1;
            public Entry entry2;
            public Entry entry3;

            internal SideParser(Entry entry1, Entry entry2, Entry entry3)
            {
                this.entry1 = entry1;
                this.entry2 = entry2;
                this.entry3 = entry3;
            }

            /// <summary>
            /// Each Invoke constructs a new successor instance instead of reusing one, so the
            /// values captured for one parse stay with that parse's chain.
            /// </summary>
            public override EntriesParser Invoke(Entry entry4)
            {
                return JsonParseUtil.jparser.Bind<Entry, EntriesResult>(
                    OrderUtil.asKVPOpt<string>(new JTokenFormattedValue(), "Side"),
                    new QtyParser(entry1, entry2, entry3, entry4));
            }
        }
    }
}
