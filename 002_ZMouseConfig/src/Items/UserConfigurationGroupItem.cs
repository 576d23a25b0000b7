/*
 * Represents a group of action mappings and nested subgroups and serializes it as one item.
 * ItemContent holds the child count, flags for which text fields exist and those fields;
 * VariableContent then emits every mapping and then every subgroup, each framed by ItemBytes.
 * ActionMappings hands out the private ActionMappingList, which points each added mapping's
 * ParentGroupCollection back at itself so predecessor links, child lists and PredecessorId can
 * work. Validate and Clone walk mappings and subgroups recursively, and Clone rebuilds predecessor
 * chains by list position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.Items
{
    public class UserConfigurationGroupItem : GeneralItem
    {
        /// <summary>
        /// Bits of the 16-bit flag field; the text fields follow in this bit order.
        /// </summary>
        [Flags]
        public enum GroupInfoProperties : ushort
        {
            None = 0,
            HasName = 1 << 0,
            HasShortName = 1 << 1,
            HasDescription = 1 << 2,
            HasCreationUser = 1 << 3,
            HasModificationUser = 1 << 4,
            HasCreationDate = 1 << 5,
            HasModificationDate = 1 << 6
        }

        /// <summary>
        /// Recomputed on each read. Null, empty or whitespace-only strings and the default
        /// DateTimeOffset count as absent. Example: only Name and CreationDate set gives 1 | 32 =
        /// 0x0021.
        /// </summary>
        public GroupInfoProperties InfoProperties
        {
            get
            {
                GroupInfoProperties props = GroupInfoProperties.None;
                if (!String.IsNullOrWhiteSpace(Name)) props |= GroupInfoProperties.HasName;
                if (!String.IsNullOrWhiteSpace(ShortName)) props |= GroupInfoProperties.HasShortName;
                if (!String.IsNullOrWhiteSpace(Description)) props |= GroupInfoProperties.HasDescription;
                if (!String.IsNullOrWhiteSpace(CreationUser)) props |= GroupInfoProperties.HasCreationUser;
                if (!String.IsNullOrWhiteSpace(ModificationUser)) props |= GroupInfoProperties.HasModificationUser;
                if (CreationDate != default(DateTimeOffset))props |= GroupInfoProperties.HasCreationDate;
                if (ModificationDate != default(DateTimeOffset)) props |= GroupInfoProperties.HasModificationDate;
                return props;
            }
        }

        /// <summary>
        /// Not serialized, and the constructor issues a new Guid, so a group read back from JSON
        /// gets a different Id.
        /// </summary>
        [JsonIgnore]
        public Guid Id { get; set; }

        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public string CreationUser { get; set; }
        public string ModificationUser { get; set; }
        public DateTimeOffset CreationDate { get; set; }
        public DateTimeOffset ModificationDate { get; set; }

        public override ItemType ItemType => ItemType.Group;
        /// <summary>
        /// Counts direct mappings and subgroups only, matching the number of frames VariableContent
        /// emits. Contents of nested subgroups are counted inside those subgroups.
        /// </summary>
        public ushort ItemCount => (ushort) (ActionMappings.Count + Groups.Count);

        /// <summary>
        /// Layout: item count and property flags, 16-bit each, then each present field as a length
        /// byte followed by ASCII. Non-ASCII characters become '?'. A field is cut at 255 bytes.
        /// </summary>
        public override IEnumerable<byte> ItemContent
        {
            get
            {
                var ret = BitConverter.GetBytes(ItemCount).Concat(BitConverter.GetBytes((UInt16) InfoProperties))
                    .ToList();

                if (InfoProperties.HasFlag(GroupInfoProperties.HasName))
                    ret.AddRange(LengthAndAscii(Name));
                if (InfoProperties.HasFlag(GroupInfoProperties.HasShortName))
                    ret.AddRange(LengthAndAscii(ShortName));
                if (InfoProperties.HasFlag(GroupInfoProperties.HasDescription))
                    ret.AddRange(LengthAndAscii(Description));
                if (InfoProperties.HasFlag(GroupInfoProperties.HasCreationUser))
                    ret.AddRange(LengthAndAscii(CreationUser));
                if (InfoProperties.HasFlag(GroupInfoProperties.HasModificationUser))
                    ret.AddRange(LengthAndAscii(ModificationUser));

                // Dates are converted to UTC and formatted with the invariant culture, so the text
                // does not depend on the host's time zone or culture.
                if (InfoProperties.HasFlag(GroupInfoProperties.HasCreationDate))
                    ret.AddRange(LengthAndAscii(CreationDate.ToUniversalTime().ToString(Constants.ShortIso, CultureInfo.InvariantCulture)));
                if (InfoProperties.HasFlag(GroupInfoProperties.HasModificationDate))
                    ret.AddRange(LengthAndAscii(ModificationDate.ToUniversalTime().ToString(Constants.ShortIso, CultureInfo.InvariantCulture)));

                return ret;
            }
        }

        /// <summary>
        /// A length byte and the text's ASCII bytes, cut at 255 so that the length byte holds.
        /// </summary>
        private static IEnumerable<byte> LengthAndAscii(string text)
        {
            // Example: "abc" gives 03 61 62 63, and a 300-character text gives 255 followed by its
            // first 255 bytes.
            var bytes = Encoding.ASCII.GetBytes(text).Take(255).ToArray();
            return new[] { (byte)bytes.Length }.Concat(bytes);
        }

        public override IEnumerable<byte> VariableContent
        {
            // Every mapping is written in list order, chained or not, so PredecessorId and the
            // block indices are positions in this same sequence. Subgroups follow, each with its
            // own nested content.
            get { return ActionMappings.SelectMany(am => am.ItemBytes()).Concat(Groups.SelectMany(g => g.ItemBytes())); }
        }

        private readonly ActionMappingList _actionMappings;
        private readonly List<UserConfigurationGroupItem> _userConfigurationGroups;

        public IList<ActionMappingItem> ActionMappings => _actionMappings;

        /// <summary>
        /// IList wrapper that keeps each member's ParentGroupCollection pointing at this list while
        /// it belongs and clears it when it leaves. Add does not reject duplicates.
        /// </summary>
        private class ActionMappingList : IList<ActionMappingItem>
        {
            private readonly List<ActionMappingItem> _items;

            public ActionMappingList()
            {
                _items = new List<ActionMappingItem>();
            }

            public IEnumerator<ActionMappingItem> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Add(ActionMappingItem item)
            {
                item.ParentGroupCollection = this;
                _items.Add(item);
            }

            /// <summary>
            /// Clears only the group link. Each item keeps its Predecessor, and children are not
            /// detached one by one.
            /// </summary>
            public void Clear()
            {
                foreach (var item in _items)
                    item.ParentGroupCollection = null;
                _items.Clear();
            }

            public bool Contains(ActionMappingItem item)
            {
                return _items.Contains(item);
            }

            public void CopyTo(ActionMappingItem[] array, int arrayIndex)
            {
                _items.CopyTo(array, arrayIndex);
            }

            public bool Remove(ActionMappingItem item)
            {
                // Detaches the whole subtree first: Children.Clear removes each direct child
                // through this method, which recurses into that child's children. This must run
                // before the group link is nulled, because Children reads that link.
                item.Children.Clear();
                if (_items.Remove(item))
                {
                    item.ParentGroupCollection = null;
                    return true;
                }
                return false;
            }

            public int Count => _items.Count;
            public bool IsReadOnly => false;

            public int IndexOf(ActionMappingItem item)
            {
                return _items.IndexOf(item);
            }

            public void Insert(int index, ActionMappingItem item)
            {
                // Sets the group link as Add does. Later mappings shift by one position, and so do
                // the PredecessorId values that point at them.
                item.ParentGroupCollection = this;
                _items.Insert(index, item);
            }

            public void RemoveAt(int index)
            {
                // Remove detaches the children first, which may shift the item's position.
                Remove(_items[index]);
            }

            public ActionMappingItem this[int index]
            {
                get { return _items[index]; }
                // Replaces the item, detaching the old one and its children as Remove does.
                set
                {
                    var item = _items[index];
                    item.Children.Clear();
                    value.ParentGroupCollection = this;
                    // The old item is looked up again instead of reusing index, because clearing
                    // its children may have removed earlier entries.
                    _items[_items.IndexOf(item)] = value;
                    item.ParentGroupCollection = null;
                }
            }
        }

        /// <summary>
        /// Mappings with no Predecessor, in list order, recomputed on each enumeration.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<ActionMappingItem> RootActionMappings => _actionMappings.Where(am => am.Predecessor == null);

        public IList<UserConfigurationGroupItem> Groups => _userConfigurationGroups;

        public UserConfigurationGroupItem()
        {
            _actionMappings = new ActionMappingList();
            _userConfigurationGroups = new List<UserConfigurationGroupItem>();

            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Stops at the first invalid mapping or subgroup. It wraps the message with the mapping's
        /// 1-based number or the subgroup's Name and keeps the original as InnerException, so a
        /// nested failure carries one prefix per level. Only InvalidOperationException is wrapped.
        /// </summary>
        public void Validate()
        {
            for (int i = 0; i < ActionMappings.Count; i++)
            {
                try
                {
                    ActionMappings[i].Validate();
                }
                catch (InvalidOperationException e)
                {
                    throw new InvalidOperationException($"Action Mapping number {i+1} is not valid: {e.Message}", e);
                }
            }

            foreach (var group in Groups)
            {
                try
                {
                    group.Validate();
                }
                catch (InvalidOperationException e)
                {
                    throw new InvalidOperationException($"The profile {group.Name} is not valid: {e.Message}", e);
                }
            }
        }
        /// <summary>
        /// Deep copy of the group in two passes. Example: source [A, B] with B under A; pass one
        /// builds [A', B'], and pass two finds B at index 1 among A's children and calls
        /// A'.Children.Add(B'). That sets B'.Predecessor to A' without appending B' again.
        /// </summary>
        public UserConfigurationGroupItem Clone()
        {
            // The copy keeps the names and dates but gets its own Id.
            var ret = new UserConfigurationGroupItem
            {
                Name = Name, ShortName = ShortName, Description = Description, CreationUser = CreationUser,
                ModificationUser = ModificationUser, CreationDate = CreationDate, ModificationDate = ModificationDate
            };

            foreach (var actionMappingItem in ActionMappings)
            {
                ActionMappingItem clonedItem = actionMappingItem.Clone();
                ret.ActionMappings.Add(clonedItem);
            }

            for (int i = 0; i < ActionMappings.Count; i++)
            {
                // Indices come from the source list, so the clone keeps the same positions and
                // therefore the same PredecessorId values.
                foreach (int index in ActionMappings[i].Children.Select(c => ActionMappings.IndexOf(c)))
                {
                    ret.ActionMappings[i].Children.Add(ret.ActionMappings[index]);
                }
            }

            // Subgroups are cloned recursively and added straight to the backing list.
            ret._userConfigurationGroups.AddRange(Groups.Select(g => g.Clone()));

            return ret;
        }

        /// <summary>
        /// Returns the default LoopId when the activation outputs contain no GoToCommand. Otherwise
        /// MappingId is the mapping's position in this group and ActionIndex is the first
        /// GoToCommand's Index. The mapping must be in this group; otherwise IndexOf gives -1 and
        /// Convert.ToUInt16 throws OverflowException.
        /// </summary>
        public LoopId GetLoopIdForActionMappingItemWithGoToOutputAction(ActionMappingItem actionMappingItem)
        {
            int actionMappingIndex = ActionMappings.IndexOf(actionMappingItem);

            OutputActionItem outputAction = actionMappingItem.ActivationOutputActionItems.FirstOrDefault(oai => oai.TypeId == OutputActionEnums.OutputActionTypeId.GoToCommand);
            if (outputAction == null)
                return new LoopId();

            var index = ((GoToOutputActionOutputActionItem) outputAction).Index;

            return new LoopId {
                MappingId = Convert.ToUInt16(actionMappingIndex),
                ActionIndex = index
            };
        }
    }
}
