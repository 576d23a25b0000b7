/*
 * Pairs a profile and a display name with a bindable Accepted flag that raises change notification
 * when toggled.
 */
using Prism.Mvvm;

namespace QuasaNo.Models
{
    public class ProfileAcceptPair : BindableBase
    {
        private bool _accepted;

        public bool Accepted
        {
            get { return _accepted; }

            set { SetProperty(ref _accepted, value); }
        }

        public Profile Profile { get; set; }
        public string Name { get; set; }
    }
}
