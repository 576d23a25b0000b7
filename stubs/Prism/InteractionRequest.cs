// Stand-in for Prism.Interactivity.InteractionRequest (Prism is not served here), written from the calls
// in 003 and 005: Raise hands the notification and the callback to whoever listens on Raised (the view);
// RaiseAsync completes when that callback runs.
using System;
using System.Threading.Tasks;

namespace Prism.Interactivity.InteractionRequest
{
    public interface INotification
    {
        string Title { get; set; }
        object Content { get; set; }
    }

    public class Notification : INotification
    {
        public string Title { get; set; }
        public object Content { get; set; }
    }

    public interface IConfirmation : INotification
    {
        bool Confirmed { get; set; }
    }

    public class Confirmation : Notification, IConfirmation
    {
        public bool Confirmed { get; set; }
    }

    public interface IInteractionRequestAware
    {
        INotification Notification { get; set; }
        Action FinishInteraction { get; set; }
    }

    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(INotification context, Action callback)
        {
            Context = context;
            Callback = callback;
        }

        public INotification Context { get; }
        public Action Callback { get; }
    }

    public class InteractionRequest<T> where T : INotification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context) => Raise(context, c => { });

        public void Raise(T context, Action<T> callback)
        {
            Raised?.Invoke(this, new InteractionRequestedEventArgs(context, () => callback?.Invoke(context)));
        }
    }

    public static class InteractionRequestExtensions
    {
        public static Task<T> RaiseAsync<T>(this InteractionRequest<T> request, T context) where T : INotification
        {
            var answered = new TaskCompletionSource<T>();
            request.Raise(context, answered.SetResult);
            return answered.Task;
        }
    }
}
