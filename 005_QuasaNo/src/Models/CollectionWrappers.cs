/*
 * Keeps WPF-bindable observable collections in step with the configuration item lists they were
 * built from, and adds a view that shows a wrapped collection minus its first items. Each of the
 * three list-backed classes turns the backing items into model objects through a factory or create
 * call at construction. After that, every insert, remove and clear is applied by index to the
 * backing list before the collection updates itself, so both lists must keep the same order.
 * SubSetObservableCollection skips a fixed number of leading items of another ObservableCollection
 * and shifts indexes by that offset on reads, writes and forwarded change events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using QuasaNo.Factories;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure.Events;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;

namespace QuasaNo.Models
{
    /// <summary>
    /// ObservableCollection of ActionMapping objects that repeats every insert, remove and clear on
    /// the ActionMappingItem list it was built from.
    /// </summary>
    public class ActionMappingObservableCollection : ObservableCollection<ActionMapping>
    {
        private readonly IList<ActionMappingItem> _actionMappingItems;

        /// <summary>
        /// The ObservableCollection constructor copies the created mappings straight into its
        /// storage without calling InsertItem, so the backing list is not added to a second time
        /// during construction.
        /// </summary>
        public ActionMappingObservableCollection(IList<ActionMappingItem> actionMappingItems, Profile parentProfile,
            IActionMappingFactory actionMappingFactory) :
            base(GetActionMappings(actionMappingItems, parentProfile, actionMappingFactory))
        {
            _actionMappingItems = actionMappingItems;
        }

        private static IEnumerable<ActionMapping> GetActionMappings(IList<ActionMappingItem> actionMappingItems,
            Profile parentProfile,
            IActionMappingFactory actionMappingFactory)
        {
            return actionMappingItems.Select(c => actionMappingFactory.Create(c, parentProfile));
        }


        protected override void ClearItems()
        {
            _actionMappingItems.Clear();
            base.ClearItems();
        }

        /// <summary>
        /// The backing list is updated first and at the same index, so position i here and position
        /// i in _actionMappingItems refer to the same mapping.
        /// </summary>
        protected override void InsertItem(int index, ActionMapping actionMapping)
        {
            _actionMappingItems.Insert(index, actionMapping.ActionMappingItem);
            base.InsertItem(index, actionMapping);
        }

        /// <summary>
        /// Removes by index from both lists, which relies on the two lists keeping the same order.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            _actionMappingItems.RemoveAt(index);
            base.RemoveItem(index);
        }
    }


    /// <summary>
    /// Read/write view of an ObservableCollection that hides its first _offset items, so index i
    /// here is index i + _offset there. With offset 2 over [a, b, c, d], the view shows [c, d] and
    /// index 0 reads c. Writes go straight to the wrapped collection. When the wrapped collection
    /// is null, reads return empty, zero or default values and writes do nothing.
    /// </summary>
    public class SubSetObservableCollection<T> : INotifyCollectionChanged, INotifyPropertyChanged, IList<T>, IList,
        IReadOnlyList<T>
    {
        /// <summary>
        /// Source list; it can be replaced through ChangeWrappedCollection and may be null.
        /// </summary>
        private ObservableCollection<T> _wrappedCollection;
        /// <summary>
        /// Number of leading source items hidden from this view; it is fixed for the object's life.
        /// </summary>
        private readonly int _offset;

        public SubSetObservableCollection(ObservableCollection<T> wrappedCollection, int offset)
        {
            _wrappedCollection = wrappedCollection;
            _offset = offset;
            if (_wrappedCollection != null)
            {
                _wrappedCollection.CollectionChanged += WrappedCollection_CollectionChanged;
                ((INotifyPropertyChanged)_wrappedCollection).PropertyChanged += WrappedCollection_PropertyChanged;
            }
        }

        /// <summary>
        /// Swaps the source collection. It unsubscribes from the old one first so its changes stop
        /// being forwarded, subscribes to the new one, and then raises Reset, because every index
        /// in the view may now point at a different item.
        /// </summary>
        public void ChangeWrappedCollection(ObservableCollection<T> wrappedCollection)
        {
            if (_wrappedCollection != null)
            {
                _wrappedCollection.CollectionChanged -= WrappedCollection_CollectionChanged;
                ((INotifyPropertyChanged)_wrappedCollection).PropertyChanged -= WrappedCollection_PropertyChanged;
            }
            _wrappedCollection = wrappedCollection;
            if (_wrappedCollection != null)
            {
                _wrappedCollection.CollectionChanged += WrappedCollection_CollectionChanged;
                ((INotifyPropertyChanged)_wrappedCollection).PropertyChanged += WrappedCollection_PropertyChanged;
            }
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Shifts each index in the source event down by _offset so listeners see positions within
        /// the view. For example, with offset 2, an item added at source index 3 is reported as
        /// added at 1.
        /// </summary>
        private void WrappedCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            NotifyCollectionChangedEventArgs argsTranslated;
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    argsTranslated = new NotifyCollectionChangedEventArgs(args.Action, args.NewItems,
                        args.NewStartingIndex - _offset);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    argsTranslated = new NotifyCollectionChangedEventArgs(args.Action, args.OldItems,
                        args.OldStartingIndex - _offset);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    argsTranslated = new NotifyCollectionChangedEventArgs(args.Action, args.NewItems, args.OldItems,
                        args.NewStartingIndex - _offset);
                    break;
                case NotifyCollectionChangedAction.Move:
                    argsTranslated = new NotifyCollectionChangedEventArgs(args.Action, args.NewItems,
                        args.NewStartingIndex - _offset,
                        args.OldStartingIndex - _offset);
                    break;
                // Reset carries no index, so it is passed on unchanged.
                case NotifyCollectionChangedAction.Reset:
                    argsTranslated = args;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            CollectionChanged?.Invoke(sender, argsTranslated);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private void WrappedCollection_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// Enumeration starts past the hidden items because WrappingEnumerator advances the source
        /// enumerator _offset times up front.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            if (_wrappedCollection == null)
            {
                return Enumerable.Empty<T>().GetEnumerator();
            }
            return new WrappingEnumerator<T>(_offset, _wrappedCollection.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            if (_wrappedCollection != null) _wrappedCollection.Add(item);
        }

        /// <summary>
        /// Untyped Add is rejected; the typed Add(T) above appends to the end of the wrapped
        /// collection.
        /// </summary>
        public int Add(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A value that cannot be cast to T counts as not contained instead of raising
        /// InvalidCastException. The same cast-and-catch pattern makes IndexOf return -1 and makes
        /// the untyped Insert and Remove do nothing.
        /// </summary>
        public bool Contains(object value)
        {
            try
            {
                var val = (T)value;
                return Contains(val);
            }
            catch (InvalidCastException e)
            {
                return false;
            }
        }

        /// <summary>
        /// Clearing the view keeps the hidden prefix: the first _offset items are saved, the source
        /// is cleared, and they are added back. With offset 2 over [a, b, c, d], the source ends as
        /// [a, b]. The typed ICollection&lt;T&gt;.Clear below calls this method.
        /// </summary>
        void IList.Clear()
        {
            var old = _wrappedCollection?.Take(_offset).ToArray();
            if (_wrappedCollection != null) _wrappedCollection.Clear();
            _wrappedCollection?.AddRange(old);
        }

        public int IndexOf(object value)
        {
            try
            {
                var val = (T)value;
                return IndexOf(val);
            }
            catch (InvalidCastException e)
            {
                return -1;
            }
        }

        public void Insert(int index, object value)
        {
            try
            {
                var val = (T)value;
                Insert(index, val);
            }
            catch (InvalidCastException e)
            {
                //ignored
            }
        }

        public void Remove(object value)
        {
            try
            {
                var val = (T)value;
                Remove(val);
            }
            catch (InvalidCastException e)
            {
                //ignored
            }
        }

        void IList.RemoveAt(int index)
        {
            if (_wrappedCollection != null) _wrappedCollection.RemoveAt(index + _offset);
        }

        object IList.this[int index]
        {
            get
            {
                if (_wrappedCollection == null) return null;
                return _wrappedCollection[index + _offset];
            }
            set
            {
                if (_wrappedCollection != null) _wrappedCollection[index + _offset] = (T)value;
            }
        }

        bool IList.IsReadOnly => false;

        public bool IsFixedSize => false;

        void ICollection<T>.Clear()
        {
            ((IList)this).Clear();
        }

        /// <summary>
        /// Searches only past the hidden prefix, so an item that sits among the first _offset items
        /// is reported as absent.
        /// </summary>
        public bool Contains(T item)
        {
            return _wrappedCollection != null && _wrappedCollection.Skip(_offset).Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _wrappedCollection?.Skip(_offset).ToArray().CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return _wrappedCollection != null && _wrappedCollection.Remove(item);
        }

        public void CopyTo(Array array, int index)
        {
            _wrappedCollection?.Skip(_offset).ToArray().CopyTo(array, index);
        }

        /// <summary>
        /// The count is computed by skipping the prefix on each call. Over a 5-item source with
        /// offset 2 the count is 3, and a source shorter than the offset gives 0.
        /// </summary>
        int ICollection.Count => _wrappedCollection?.Skip(_offset).Count() ?? 0;

        public object SyncRoot { get; }
        public bool IsSynchronized { get; }

        int ICollection<T>.Count => _wrappedCollection?.Skip(_offset).Count() ?? 0;

        bool ICollection<T>.IsReadOnly => false;

        /// <summary>
        /// Looks the item up in the whole source, then maps the index into the view. With offset 2,
        /// source index 3 becomes 1, while a match at source index 0 or 1 lies in the hidden prefix
        /// and yields -1.
        /// </summary>
        public int IndexOf(T item)
        {
            var index = _wrappedCollection?.IndexOf(item) ?? -1;
            return index < _offset ? -1 : index - _offset;
        }

        /// <summary>
        /// Index 0 of the view inserts right after the hidden prefix, at source index _offset.
        /// </summary>
        public void Insert(int index, T item)
        {
            if (_wrappedCollection != null) _wrappedCollection.Insert(index + _offset, item);
        }

        void IList<T>.RemoveAt(int index)
        {
            if (_wrappedCollection != null) _wrappedCollection.RemoveAt(index + _offset);
        }

        T IList<T>.this[int index]
        {
            get { return _wrappedCollection != null ? _wrappedCollection[index + _offset] : default(T); }
            set
            {
                if (_wrappedCollection == null) return;
                _wrappedCollection[index + _offset] = value;
            }
        }

        int IReadOnlyCollection<T>.Count => this.Count();

        T IReadOnlyList<T>.this[int index]
        {
            get
            {
                return _wrappedCollection != null ? _wrappedCollection[index + _offset] : default(T);
            }
        }

        /// <summary>
        /// Enumerator over the source that hides the first _offset items by calling MoveNext that
        /// many times in the constructor and again after each Reset. MoveNext and Current then pass
        /// straight through.
        /// </summary>
        private class WrappingEnumerator<T1> : IEnumerator<T1>
        {
            private IEnumerator<T1> _contained;
            private int _offset;

            public WrappingEnumerator(int offset, IEnumerator<T1> contained)
            {
                _contained = contained;
                _offset = offset;
                for (int i = 0; i < _offset; i++)
                {
                    _contained.MoveNext();
                }
            }

            public void Dispose()
            {
                _contained.Dispose();
            }

            public bool MoveNext()
            {
                return _contained.MoveNext();
            }

            public void Reset()
            {
                _contained.Reset();
                for (int i = 0; i < _offset; i++)
                {
                    _contained.MoveNext();
                }
            }

            public T1 Current => _contained.Current;

            object IEnumerator.Current => _contained.Current;
        }
    }


    /// <summary>
    /// Profile list kept in step with a group item's child group list. Inserting also makes the new
    /// profile's name and Id unique among its siblings before the profile is stored.
    /// </summary>
    public class ProfileObservableCollection : ObservableCollection<Profile>
    {
        private readonly IList<UserConfigurationGroupItem> _childUserConfigurationGroupItems;

        public ProfileObservableCollection(IList<UserConfigurationGroupItem> childUserConfigurationGroupItems,
            IProfileFactory profileFactory)
            : base(GetProfiles(childUserConfigurationGroupItems, profileFactory))
        {
            _childUserConfigurationGroupItems = childUserConfigurationGroupItems;
        }

        /// <summary>
        /// ToList snapshots the child groups before the factory runs, and the base constructor
        /// enumerates the result at once.
        /// </summary>
        private static IEnumerable<Profile> GetProfiles(IList<UserConfigurationGroupItem> childUserConfigurationGroupItems,
            IProfileFactory profileFactory)
        {
            return childUserConfigurationGroupItems.ToList().Select(c => profileFactory.Create(c));
        }

        protected override void ClearItems()
        {
            _childUserConfigurationGroupItems.Clear();
            base.ClearItems();
        }

        /// <summary>
        /// Loops until neither the name nor the Id matches an existing child group. A clashing name
        /// gets " I" appended, or just "I" if it already ends in I, so "Work" becomes "Work I" and
        /// then "Work II". A clashing Id is replaced with a fresh Guid. The profile itself is
        /// changed, so callers see the adjusted name.
        /// </summary>
        protected override void InsertItem(int index, Profile profile)
        {
            while (_childUserConfigurationGroupItems.Any(g=> g.Name == profile.Name)|| _childUserConfigurationGroupItems.Any(g=> g.Id == profile.Id))
            {
                //the id and name should be unique within each list
                if (_childUserConfigurationGroupItems.Any(g => g.Name == profile.Name))
                {
                    profile.Name = profile.Name + (profile.Name.EndsWith("I") ? "I" : " I");
                }
                if (_childUserConfigurationGroupItems.Any(g => g.Id == profile.Id))
                {
                    profile.Id = Guid.NewGuid();
                }
            }
            // The backing group list is written after the uniqueness loop, so the adjusted name
            // and Id are in place when the group is stored at the same index as the profile.
            _childUserConfigurationGroupItems.Insert(index, profile.UserConfigurationGroupItem);
            base.InsertItem(index, profile);
        }

        protected override void RemoveItem(int index)
        {
            _childUserConfigurationGroupItems.RemoveAt(index);
            base.RemoveItem(index);
        }
    }


    /// <summary>
    /// OutputAction list paired index for index with an OutputActionItem list; inserts store each
    /// action's SpecificOutputActionItem in the backing list.
    /// </summary>
    public class OutputActionObservableCollection : ObservableCollection<OutputAction>
    {
        private readonly IList<OutputActionItem> _outputActionItemList;

        /// <summary>
        ///     An outputActionItemList that wraps the given list.Maintaining all modifications to both lists
        /// </summary>
        /// <param name="outputActionItemList"></param>
        public OutputActionObservableCollection(IList<OutputActionItem> outputActionItemList,
            ActionMapping ownerActionMapping)
            : base(GetCompositeOutputActions(outputActionItemList, ownerActionMapping))
        {
            _outputActionItemList = outputActionItemList;
        }

        /// <summary>
        /// Each backing item becomes an OutputAction through OutputAction.Create and is then
        /// wrapped as a composite owned by ownerActionMapping. ToList makes this conversion run
        /// once, here.
        /// </summary>
        private static IEnumerable<OutputAction> GetCompositeOutputActions(IList<OutputActionItem> outputActionItemList,
            ActionMapping ownerActionMapping)
        {
            return (outputActionItemList.Select(OutputAction.Create).Select(
                oa => CompositeOutputActions.CompositeOutputAction.CreateComposite(ownerActionMapping, oa))).ToList();
        }

        protected override void ClearItems()
        {
            _outputActionItemList.Clear();
            base.ClearItems();
        }

        /// <summary>
        /// The backing list is updated first and at the same index, keeping both lists in the same
        /// order for RemoveItem.
        /// </summary>
        protected override void InsertItem(int index, OutputAction outputAction)
        {
            _outputActionItemList.Insert(index, outputAction.SpecificOutputActionItem);
            base.InsertItem(index, outputAction);
        }

        protected override void RemoveItem(int index)
        {
            _outputActionItemList.RemoveAt(index);
            base.RemoveItem(index);
        }
    }
}
