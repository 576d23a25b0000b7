// Stand-in for Prism.Commands (Prism is not served here), written from the calls in 003 and 005:
// DelegateCommand runs its action, asks its can-execute function, and ObservesCanExecute(a => Property)
// uses that property as the can-execute and raises CanExecuteChanged when its owner reports it changed.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        protected Func<object, bool> CanExecuteMethod;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => CanExecuteMethod == null || CanExecuteMethod(parameter);

        public abstract void Execute(object parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        protected void Observe(Expression<Func<object, bool>> canExecuteExpression)
        {
            var canExecute = canExecuteExpression.Compile();
            CanExecuteMethod = parameter => canExecute(parameter);
            if (canExecuteExpression.Body is MemberExpression member
                && member.Expression is ConstantExpression owner
                && owner.Value is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += (sender, args) =>
                {
                    if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == member.Member.Name) RaiseCanExecuteChanged();
                };
            }
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, null) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            // A null can-execute function is accepted and leaves the command always executable;
            // Prism's constructor throws ArgumentNullException when either delegate is null.
            if (canExecuteMethod != null) CanExecuteMethod = _ => canExecuteMethod();
        }

        public override void Execute(object parameter) => _executeMethod();

        public void Execute() => _executeMethod();

        public DelegateCommand ObservesCanExecute(Expression<Func<object, bool>> canExecuteExpression)
        {
            Observe(canExecuteExpression);
            return this;
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;

        /// <summary>
        /// Any T is accepted here; Prism throws InvalidCastException when T is a value type that is
        /// not Nullable.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod;
        }

        public override void Execute(object parameter) => _executeMethod((T)parameter);

        public void Execute(T parameter) => _executeMethod(parameter);
    }
}
