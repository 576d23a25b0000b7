/*
 * A bindable button model that pairs a command with the ActionMappingFilter passed to it, plus a
 * label and an icon name. Each setter goes through SetProperty, so bound views are told when any
 * of these values change.
 */
using Prism.Commands;
using Prism.Mvvm;

namespace QuasaNo.Models
{
    public class ActionMappingFilterButton : BindableBase
    {
        private DelegateCommand<ActionMappingFilter> _command;
        private ActionMappingFilter _commandParameter;
        private string _iconName;
        private string _label;

        /// <summary>
        /// The command runs with CommandParameter as its argument, so the button applies whichever
        /// filter that parameter holds.
        /// </summary>
        public DelegateCommand<ActionMappingFilter> Command
        {
            get { return _command; }
            set { SetProperty(ref _command, value); }
        }

        public ActionMappingFilter CommandParameter
        {
            get { return _commandParameter; }
            set { SetProperty(ref _commandParameter, value); }
        }

        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }

        public string IconName
        {
            get { return _iconName; }
            set { SetProperty(ref _iconName, value); }
        }
    }
}
