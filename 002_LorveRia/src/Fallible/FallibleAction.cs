/*
 * Runs an async operation and turns its result or thrown exception into one of three outcome
 * types: Success, GenericFailure or HttpFailure. DoSomethingAsync records any exception as a
 * GenericFailure. DoSoapJobAsync also passes the exception to ErrorController.ManagedMailError and
 * raises an HttpConnectionWatcher event for the server URL on both success and failure. Callers
 * then hand MatchAction one callback per outcome instead of catching exceptions themselves.
 */
using System;
using System.Threading.Tasks;
using LorveRia.Controller;
using LorveRia.Web;

namespace LorveRia.Fallible
{
  public abstract class FallibleAction<T>
  {
    public static async Task<FallibleAction<T>> DoSomethingAsync(Func<Task<T>> f)
    {
      DateTime start = DateTime.UtcNow;
      FallibleAction<T> action = new Success<T>
      {
        Value = default(T)
      };

      try {
        // ConfigureAwait(false) lets the continuation resume on any thread; the await in
        // DoSoapJobAsync omits it, so its watcher event runs back on the caller's context.
        T result = await f().ConfigureAwait(false);
        action = new Success<T>
        {
          Value = result
        };
      }
      catch (Exception e) {
        // SourceException is left unset here, so onFailure receives a null exception for failures
        // from this method.
        action = new GenericFailure<T>
        {
          Message = e.Message,
          StackTrace = e.StackTrace
        };
      }

      return action;
    }

    public static async Task<FallibleAction<T>> DoSoapJobAsync(Func<Task<T>> f, string serverUsed)
    {
      DateTime start = DateTime.UtcNow;
      FallibleAction<T> action = new Success<T>
      {
        Value = default(T)
      };

      try {
        T result = await f();

        action = new Success<T>
        {
          Value = result
        };

        HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
        {
          IsSuccessful = true,
          Url = serverUsed,
          CompletionTime = DateTime.UtcNow
        });
      }
      catch (Exception e) {
        ErrorController.ManagedMailError(e, "FallibleAction ERROR");

        HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
        {
          IsSuccessful = false,
          Url = serverUsed,
          CompletionTime = DateTime.UtcNow
        });

        // An exception with a non-empty message becomes an HttpFailure whatever its type; only an
        // empty message yields a GenericFailure.
        if (!string.IsNullOrEmpty(e.Message))
        {
          action = new HttpFailure<T>
          {
            Message = e.Message,
            StackTrace = e.StackTrace,
            SourceException = e
          };

        }
        else
        {
          action = new GenericFailure<T>
          {
            Message = e.Message,
            StackTrace = e.StackTrace,
            SourceException = e
          };

        }

      }

      return action;
    }


    /// <summary>
    /// When onHttpFailure is null, an HttpFailure is routed to onFailure. Any other subclass
    /// matches no case and no callback runs.
    /// </summary>
    public void MatchAction(
      Action<T> onSuccess,
      Action<string, string, Exception> onFailure,
      Action<string, string, Exception> onHttpFailure = null)
    {
      switch (this) {
        case Success<T> success:
          onSuccess(success.Value);
          break;

        case HttpFailure<T> httpFailure:
          if (onHttpFailure != null) {
            onHttpFailure(httpFailure.Message, httpFailure.StackTrace, httpFailure.SourceException);
          }
          else {
            onFailure(httpFailure.Message, httpFailure.StackTrace, httpFailure.SourceException);
          }
          break;

        case GenericFailure<T> genericFailure:
          onFailure(genericFailure.Message, genericFailure.StackTrace, genericFailure.SourceException);
          break;

      }

    }

  }

  public class Success<T> : FallibleAction<T>
  {
    /// <summary>
    /// The getter is internal, so code outside this assembly can read the value only through
    /// MatchAction.
    /// </summary>
    public T Value { internal get; set; }

  }

  public class GenericFailure<T> : FallibleAction<T>
  {
    public string Message { internal get; set; }
    public string StackTrace { internal get; set; }

    public Exception SourceException { internal get; set; }

  }

  public class HttpFailure<T> : FallibleAction<T>
  {
    public string Message { internal get; set; }
    public string StackTrace { internal get; set; }

    public Exception SourceException { internal get; set; }

  }

  public class HttpFailureException : Exception
  {
    public HttpFailureException(string message) : base(message)
    {

    }

  }

}
