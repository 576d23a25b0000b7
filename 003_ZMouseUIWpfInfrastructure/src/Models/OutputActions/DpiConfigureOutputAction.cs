/*
 * Keeps an observable list of DPI levels in step with the config item's Levels list and tracks the
 * default level by index. The constructor wraps each stored DpiValue in an ObservableDpiValue and
 * subscribes weakly to each wrapper's changes and to the collection. Add and Remove events on the
 * collection then insert or remove the matching DpiValue in the item at the same position.
 * AddDpiLevel and RemoveDpiLevel, also exposed as commands, change the collection and then raise
 * notifications for the count-based flags. DpiLevels is built once, so later direct edits to the
 * item's Levels do not show up in it.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using ZMouseConfig;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class DpiConfigureOutputAction : OutputAction
    {
        public readonly DpiConfigureOutputActionItem DpiConfigureOutputActionItem;
        public override ZMouseConfig.Items.OutputActionItem SpecificOutputActionItem => DpiConfigureOutputActionItem;
        public override string OutputDisplayString => string.Empty;

        /// <summary>
        /// Zero-based position of the default level in DpiLevels, stored on the item.
        /// RemoveDpiLevel shifts and clamps it as levels go.
        /// </summary>
        public byte DefaultLevelIndex
        {
            get { return DpiConfigureOutputActionItem.DefaultLevelIndex; }
            set { SetProperty(DpiConfigureOutputActionItem, nameof(DpiConfigureOutputActionItem.DefaultLevelIndex), value); }
        }
        
        /// <summary>
        /// Cached default wrapper. When it is null, the getter resolves it again from
        /// DefaultLevelIndex. RemoveDpiLevel clears it for that reason.
        /// </summary>
        private ObservableDpiValue _defaultLevel;
        public ObservableDpiValue DefaultLevel
        {
            get
            {
                _defaultLevel = _defaultLevel ?? DpiLevels[DefaultLevelIndex];
                return _defaultLevel;
            }
            set
            {
                SetProperty(ref _defaultLevel, value);
                // The new value must be an element of DpiLevels. IndexOf gives -1 for an absent
                // value, and Convert.ToByte rejects -1 with an OverflowException.
                DefaultLevelIndex = System.Convert.ToByte(DpiLevels.IndexOf(_defaultLevel));
            }
        }

        public bool AreXAndYSeparate
        {
            get
            {
                return DpiConfigureOutputActionItem.SeparateXAndY;
            }
            set
            {                
                SetProperty(DpiConfigureOutputActionItem, nameof(DpiConfigureOutputActionItem.SeparateXAndY), value);
            }
        }

        public ObservableCollection<ObservableDpiValue> DpiLevels { get; }

        /// <summary>
        /// Drives whether more levels can be added. AddDpiLevel checks the same limit.
        /// </summary>
        public bool DpiLevelsNotFull => DpiLevels.Count < Constants.DpiLevelsCountMax;

        public bool HasMoreThanOneDpiLevel => DpiLevels.Count > 1;

        public DelegateCommand AddDpiLevelCommand { get; }       

        public DelegateCommand<ObservableDpiValue> DeleteDpiLevelCommand { get; }

        public DpiConfigureOutputAction(DpiConfigureOutputActionItem dpiConfigureOutputActionItem)
        {           
            DpiConfigureOutputActionItem = dpiConfigureOutputActionItem;
            AddDpiLevelCommand = new DelegateCommand(AddDpiLevel);
            DeleteDpiLevelCommand = new DelegateCommand<ObservableDpiValue>(RemoveDpiLevel);

            // An empty property name registers each wrapper for every property change. Any edit to
            // a level's X or Y then reaches ObservableDpiValueOnPropertyChanged.
            DpiLevels = new ObservableCollection<ObservableDpiValue>(DpiConfigureOutputActionItem.Levels.Select((ZMouseConfig.SubTypes.DpiValue l) =>
            {
                ObservableDpiValue o = new ObservableDpiValue(l);
                PropertyChangedEventManager.AddHandler(o, ObservableDpiValueOnPropertyChanged, string.Empty);
                return o;
            }));

            // Subscribed only after the collection is filled, so the initial levels are not
            // replayed as Add events into the item's list.
            CollectionChangedEventManager.AddHandler(DpiLevels, OnDpiLevelsChanged);
        }

        private void OnDpiLevelsChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Only the first new item is copied, so each Add is expected to carry one
                    // level. Using the same index keeps the item's Levels in the same order as
                    // DpiLevels.
                    DpiConfigureOutputActionItem.Levels.Insert(notifyCollectionChangedEventArgs.NewStartingIndex, ((ObservableDpiValue)notifyCollectionChangedEventArgs.NewItems[0]).DpiValue);
                    // Reassigning the cached default recomputes DefaultLevelIndex with IndexOf, so
                    // the index follows the same level if an insert shifted it. For example,
                    // inserting at position 0 while the default sits at index 2 makes the index 3.
                    DefaultLevel = DefaultLevel;
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // Removes the item's level at the same position. The default index is adjusted
                    // afterwards by RemoveDpiLevel, not here.
                    DpiConfigureOutputActionItem.Levels.RemoveAt(notifyCollectionChangedEventArgs.OldStartingIndex);
                    break;
            }
        }

        public void RemoveDpiLevel(ObservableDpiValue observableDpiValue)
        {
            // If the level is not in the list, IndexOf returns -1, Remove does nothing, and the
            // index check below is skipped.
            PropertyChangedEventManager.RemoveHandler(observableDpiValue, ObservableDpiValueOnPropertyChanged, string.Empty);
            var index = DpiLevels.IndexOf(observableDpiValue);
            // This Remove raises the collection event, and that event deletes the matching
            // DpiValue from the item before the default index is fixed below.
            DpiLevels.Remove(observableDpiValue);

            // A level removed before the default moves the default one place down.
            if (index >= 0 && index < DefaultLevelIndex)
            {
                --DefaultLevelIndex;
            }

            // Keeps the default index inside the shrunken list, e.g. index 3 with 3 levels left
            // becomes 2. If the list becomes empty, the index stays 0.
            while (DefaultLevelIndex > 0 && DefaultLevelIndex >= DpiLevels.Count)
            {
                --DefaultLevelIndex;
            }

            // The removed level may be the cached default, so the default is read again from the index.
            _defaultLevel = null;
            OnPropertyChanged("DefaultLevel");

            // With only one level left, separate X and Y settings are switched off.
            if (DpiLevels.Count == 1)
            {
                AreXAndYSeparate = false;
            }

            OnPropertyChanged("DpiLevels");
            OnPropertyChanged("HasMoreThanOneDpiLevel");
            OnPropertyChanged("DpiLevelsNotFull");
        }

        /// <summary>
        /// A change to any single level is reported as a change to the whole DpiLevels property, so
        /// bindings on the list refresh.
        /// </summary>
        void ObservableDpiValueOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            OnPropertyChanged("DpiLevels");
        }
               

        public void AddDpiLevel()
        {
            // When the list is already at Constants.DpiLevelsCountMax, nothing is added and no
            // notifications are raised.
            if (DpiLevels.Count < Constants.DpiLevelsCountMax)
            {
                // The new level copies the last level's X and Y values, or takes 1 and 1 if the
                // list is empty.
                var current = DpiLevels.LastOrDefault() ?? new ObservableDpiValue(new DpiValue());
                ObservableDpiValue newlevel = new ObservableDpiValue(new DpiValue { XDpi = current.XDpi, YDpi = current.YDpi });
                PropertyChangedEventManager.AddHandler(newlevel, ObservableDpiValueOnPropertyChanged, string.Empty);
                // Adding appends at the end. The Add event inserts the DpiValue at the same index
                // in the item and re-resolves the default index.
                DpiLevels.Add(newlevel);
                OnPropertyChanged("DpiLevels");
                OnPropertyChanged("HasMoreThanOneDpiLevel");
                OnPropertyChanged("DpiLevelsNotFull");
            }
        }
    }
}
