/*
 * Wraps an array in a holder that raises a change event whenever the whole array is replaced. It
 * also exposes the array through the non-generic IItems interface, so code that does not know the
 * element type can still enumerate it and subscribe. The typed event and the interface event both
 * attach to one shared F# event.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    public static class Items
    {
        public interface IItems
        {
            IEnumerable NoTypedItems { get; }

            event FSharpHandler<Unit> NoTypedItemsChanged;
        }

        [Serializable]
        public class ObservableItems<T> : IItems
        {
            internal FSharpEvent<Unit> _itemsChgdEvt = new FSharpEvent<Unit>();
            internal T[] _items;

            public ObservableItems(T[] items)
            {
                _items = items;
            }

            public ObservableItems() : this(new T[0])
            {
            }

            public event FSharpHandler<Unit> ItemsChanged
            {
                add { _itemsChgdEvt.Publish.AddHandler(value); }
                remove { _itemsChgdEvt.Publish.RemoveHandler(value); }
            }

            public T[] Items
            {
                get { return _items; }
                set
                {
                    _items = value;
                    // Fires only after the new array is stored, so handlers read the new value;
                    // writing into the array's elements does not raise it.
                    _itemsChgdEvt.Trigger(null);
                }
            }

            IEnumerable IItems.NoTypedItems => _items;

            event FSharpHandler<Unit> IItems.NoTypedItemsChanged
            {
                add { _itemsChgdEvt.Publish.AddHandler(value); }
                remove { _itemsChgdEvt.Publish.RemoveHandler(value); }
            }
        }
    }
}
