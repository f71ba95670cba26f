/*
 * Gives view models property-change notification through an F# event, plus backing cells that
 * raise it. ToProp and ToPropF take an initial value and then a property name. They return a ref
 * cell together with a setter. The setter stores the value, raises PropertyChanged with that name
 * and, for ToPropF, then runs a callback. Reading the cell raises nothing. Four virtual hooks
 * default to doing nothing or returning false.
 */
using System;
using System.ComponentModel;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace MELSALIN.Model.Core {
  [Serializable]
  public class ViewModelBase : INotifyPropertyChanged {
    /// <summary>
    /// This is the single backing event. Handlers added through the interface event or through the
    /// PropertyChanged property both land here and receive the same notifications.
    /// </summary>
    internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propChanged =
      new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();

    public IEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> PropertyChanged {
      get {
        INotifyPropertyChanged source = this;
        // Add and remove go through the explicit interface event, so the returned IEvent is
        // another view of propChanged. The third function wraps a curried F# handler as a
        // PropertyChangedEventHandler delegate.
        return RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
          FSharpFunc<PropertyChangedEventHandler, Unit>.FromConverter(handler => {
            source.PropertyChanged += handler;
            return null;
          }),
          FSharpFunc<PropertyChangedEventHandler, Unit>.FromConverter(handler => {
            source.PropertyChanged -= handler;
            return null;
          }),
          FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>.FromConverter(
            f => (sender, args) => f.Invoke(sender).Invoke(args)));
      }
    }

    public void RaisePropertyChanged(string propName) {
      raisePropChanged(propName);
    }

    /// <summary>
    /// The name is supplied later, when the returned function is called. Each such call creates a
    /// new cell.
    /// </summary>
    public FSharpFunc<string, Tuple<FSharpRef<T>, FSharpFunc<T, Unit>>> ToProp<T>(T v) {
      return FSharpFunc<string, Tuple<FSharpRef<T>, FSharpFunc<T, Unit>>>.FromConverter(name => toProp(v, name));
    }

    public FSharpFunc<string, Tuple<FSharpRef<T>, FSharpFunc<T, Unit>>> ToPropF<T>(T v, FSharpFunc<T, Unit> f) {
      return FSharpFunc<string, Tuple<FSharpRef<T>, FSharpFunc<T, Unit>>>.FromConverter(name => toPropF(v, f, name));
    }

    public virtual void OnActivate() {
    }

    public virtual void OnDeactivate() {
    }

    public virtual void WillDeactivate() {
    }

    public virtual bool HaveToLogin() {
      return false;
    }

    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
      add {
        propChanged.Publish.AddHandler(value);
      }
      remove {
        propChanged.Publish.RemoveHandler(value);
      }
    }

    internal void raisePropChanged(string propName) {
      // The sender is always this instance.
      propChanged.Trigger(this, new PropertyChangedEventArgs(propName));
    }

    internal void setProp<T>(FSharpRef<T> store, string propName, T value) {
      // The value is stored before notifying, so handlers that read the cell see the new value.
      // There is no equality check, so setting an unchanged value still raises the event.
      store.contents = value;
      RaisePropertyChanged(propName);
    }

    internal void setPropF<T>(FSharpRef<T> store, string propName, FSharpFunc<T, Unit> f, T value) {
      store.contents = value;
      RaisePropertyChanged(propName);
      // The callback runs only after all PropertyChanged handlers have run.
      f.Invoke(value);
    }

    internal Tuple<FSharpRef<T>, FSharpFunc<T, Unit>> toProp<T>(T initVal, string name) {
      // The setter closure and the returned tuple share this cell. Writing its contents directly
      // skips notification.
      var store = new FSharpRef<T>(initVal);
      return new Tuple<FSharpRef<T>, FSharpFunc<T, Unit>>(store,
        FSharpFunc<T, Unit>.FromConverter(value => {
          setProp(store, name, value);
          return null;
        }));
    }

    internal Tuple<FSharpRef<T>, FSharpFunc<T, Unit>> toPropF<T>(T initVal, FSharpFunc<T, Unit> f, string name) {
      var store = new FSharpRef<T>(initVal);
      return new Tuple<FSharpRef<T>, FSharpFunc<T, Unit>>(store,
        FSharpFunc<T, Unit>.FromConverter(value => {
          setPropF(store, name, f, value);
          return null;
        }));
    }
  }
}
