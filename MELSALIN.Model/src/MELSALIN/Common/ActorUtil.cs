namespace MELSALIN.Common {
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

/// <summary>
/// Actors: each
/// runs the work posted to it one piece at a time, in posting order. An exception from a piece of
/// work is raised on ErrorEvt and the actor goes on with the next one.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class ActorUtil {
  public class ActorWrap {
    readonly object _gate = new object();
    Task _tail = Task.CompletedTask;
    readonly FSharpEvent<Exception> _errorEvt = new FSharpEvent<Exception>();
    readonly string _name;
    readonly CancellationToken _token;

    /// <summary>name shows in the log lines (DoLog); cancelling the token stops further work.</summary>
    public ActorWrap(FSharpOption<string> name, FSharpOption<CancellationToken> token) {
      _name = name != null ? name.Value : "";
      _token = token != null ? token.Value : CancellationToken.None;
    }

    /// <summary>Log each piece of work as it starts.</summary>
    public bool DoLog { get; set; }

    public IObservable<Exception> ErrorEvt => _errorEvt.Publish;

    void enqueue(Func<Task> work) {
      lock (_gate) {
        _tail = _tail.ContinueWith(_ => {
          if (_token.IsCancellationRequested) return Task.CompletedTask;
          if (DoLog) Log.debug("actor[" + _name + "] run");
          return work();
        }, TaskScheduler.Default).Unwrap();
      }
    }

    /// <summary>Posts f and returns at once.</summary>
    public void PostReq<T>(FSharpFunc<Unit, T> f) {
      enqueue(() => {
        try {
          f.Invoke(null);
        } catch (Exception ex) {
          _errorEvt.Trigger(ex);
        }
        return Task.CompletedTask;
      });
    }

    /// <summary>
    /// Runs work on the actor and replies with its result; with a timeout (ms) the reply fails with
    /// TimeoutException when it takes longer.
    /// </summary>
    public FSharpAsync<T> ReqAsyncReply<T>(FSharpAsync<T> work, FSharpOption<int> timeout) {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ => {
        var tSrc = new TaskCompletionSource<T>();
        enqueue(async () => {
          try {
            tSrc.TrySetResult(await FSharpAsync.StartAsTask(work, null, null));
          } catch (Exception ex) {
            _errorEvt.Trigger(ex);
            tSrc.TrySetException(ex);
          }
        });
        var task = tSrc.Task;
        if (timeout != null) {
          var ms = timeout.Value;
          task = Task.WhenAny(task, Task.Delay(ms)).ContinueWith(t => {
            if (t.Result != tSrc.Task) throw new TimeoutException("actor[" + _name + "] no reply in " + ms + "ms");
            return tSrc.Task.Result;
          }, TaskScheduler.Default);
        }
        return FSharpAsync.AwaitTask(task);
      }));
    }
  }

  public class ActorWrap2 : ActorWrap {
    public ActorWrap2(FSharpOption<string> name, FSharpOption<CancellationToken> token) : base(name, token) {
    }
  }
}
}
