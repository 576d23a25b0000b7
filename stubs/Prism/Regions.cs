// Stand-in for the parts of Prism.Regions that 003 and 005 call (Prism is not served here), written from
// those callers: a region manager holding named regions, navigation by view name with parameters, and
// the navigation callbacks of the views or of their view models (DataContext).
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        void RequestNavigate(string regionName, Uri source, NavigationParameters navigationParameters);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegion
    {
        string Name { get; set; }

        object Context { get; set; }

        object ActiveView { get; }
    }

    public class Region : IRegion
    {
        public string Name { get; set; }

        public object Context { get; set; }

        public object ActiveView { get; private set; }

        public event EventHandler ActiveViewChanged;

        public void Activate(object view)
        {
            ActiveView = view;
            ActiveViewChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection _regions = new RegionCollection();

        /// <summary>
        /// Creates the view named by the navigation address (the program sets it to resolve from its container).
        /// </summary>
        public Func<string, object> ViewFactory { get; set; }

        public IRegionCollection Regions => _regions;

        public void RequestNavigate(string regionName, Uri source, NavigationParameters navigationParameters)
        {
            var region = (Region)Regions[regionName];
            var context = new NavigationContext(source, navigationParameters);
            var oldTarget = NavigationTarget(region.ActiveView);
            if (oldTarget is IConfirmNavigationRequest confirm)
            {
                confirm.ConfirmNavigationRequest(context, go => { if (go) Navigate(region, oldTarget, context); });
            }
            else
            {
                Navigate(region, oldTarget, context);
            }
        }

        private void Navigate(Region region, object oldTarget, NavigationContext context)
        {
            (oldTarget as INavigationAware)?.OnNavigatedFrom(context);
            // Every navigation creates a new view and calls OnNavigatedTo before activating it;
            // Prism may reuse a view whose IsNavigationTarget returns true, and calls
            // OnNavigatedTo after activation.
            var view = ViewFactory(context.Uri.OriginalString);
            (NavigationTarget(view) as INavigationAware)?.OnNavigatedTo(context);
            region.Activate(view);
        }

        // Prism asks the view, or else the view model found in the view's DataContext.
        private static object NavigationTarget(object view)
        {
            // Only one target gets the navigation callbacks: the view if it is navigation-aware,
            // else its DataContext; Prism calls both the view and its view model when each
            // implements the interface.
            if (view == null || view is INavigationAware) return view;
            return view.GetType().GetProperty("DataContext")?.GetValue(view) ?? view;
        }

        private class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    // An unknown name adds an empty region here; Prism throws KeyNotFoundException
                    // instead.
                    if (!_regions.ContainsKey(regionName)) Add(new Region { Name = regionName });
                    return _regions[regionName];
                }
            }

            public void Add(IRegion region) => _regions.Add(region.Name, region);

            public bool ContainsRegionWithName(string regionName) => _regions.ContainsKey(regionName);
        }
    }

    public class NavigationParameters : Dictionary<string, object>
    {
        public new object this[string key] => TryGetValue(key, out var value) ? value : null;
    }

    public class NavigationContext
    {
        public NavigationContext(Uri uri, NavigationParameters parameters)
        {
            Uri = uri;
            Parameters = parameters ?? new NavigationParameters();
        }

        public Uri Uri { get; }
        public NavigationParameters Parameters { get; }
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);
        bool IsNavigationTarget(NavigationContext navigationContext);
        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public interface IConfirmNavigationRequest : INavigationAware
    {
        void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback);
    }
}
