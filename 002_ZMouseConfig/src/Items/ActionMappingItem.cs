/*
 * Models one input-to-output action mapping and produces the bytes that GeneralItem.ItemBytes
 * frames. ItemContent emits a flag byte, the input type and the optional fields the flags
 * announce, and VariableContent appends the serialized output actions. Mappings form predecessor
 * chains inside a group's shared list: each item stores only its Predecessor and a
 * ParentGroupCollection reference, and ActionMappingChildList derives children by scanning that
 * list. An item must sit in a group list before it can accept children or report a PredecessorId,
 * and CloneTo rebuilds chains through that list.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.Items
{
    public class ActionMappingItem : GeneralItem
    {
        /// <summary>
        /// Marks "no index" for PredecessorId and for the two block-target indices. It is the
        /// largest ushort, so it cannot clash with a list position below 65535.
        /// </summary>
        public const ushort NoPredecessorIndex = 0xFFFF;

        public Guid Id { get; set; }
        public override ItemType ItemType => ItemType.ActionMapping;

        /// <summary>
        /// True to not send the activation Input Action event to the computer.
        /// </summary>
        public bool ShouldBlockOnActivation { get; set; }

        /// <summary>
        /// True to not send the deactivation Input Action event to the computer.
        /// </summary>
        public bool ShouldBlockOnDeactivation { get; set; }

        /// <summary>
        /// Flag bits of the leading content byte. Each bit announces one optional field that
        /// ItemContent writes after the input type, in the same order as the bits.
        /// </summary>
        [Flags]
        public enum ActionMappingOption : byte
        {
            None = 0,
            HasPredecessor = 1 << 0,
            HasOutputActionSequenceDelay = 1 << 1,
            HasBlockOnActivation = 1 << 2,
            HasBlockOnDeactivation = 1 << 3,
            HasOutputActions = 1 << 4,
            HasDeactivationOutputActions = 1 << 5
        }

        /// <summary>
        /// Recomputed from current state on every read and never stored. Example: a mapping with a
        /// Predecessor, a delay of 50 and one non-Blank activation output yields 1 | 2 | 16 = 0x13.
        /// Blank output entries never set the output flags.
        /// </summary>
        protected ActionMappingOption Options
        {
            get
            {
                ActionMappingOption options = ActionMappingOption.None;
                if(Predecessor != null)
                    options |= ActionMappingOption.HasPredecessor;
                if (OutputActionSequenceDelay != 0)
                    options |= ActionMappingOption.HasOutputActionSequenceDelay;
                if(ShouldBlockOnActivation)
                    options |= ActionMappingOption.HasBlockOnActivation;
                if(ShouldBlockOnDeactivation)
                    options |= ActionMappingOption.HasBlockOnDeactivation;
                if (ActivationOutputActionItems.Any(oai => oai.TypeId != OutputActionEnums.OutputActionTypeId.Blank))
                    options |= ActionMappingOption.HasOutputActions;
                if (DeactivationOutputActionItems.Any(oai => oai.TypeId != OutputActionEnums.OutputActionTypeId.Blank))
                    options |= ActionMappingOption.HasDeactivationOutputActions;
                return options;
            }
        }

        /// <summary>
        /// Written as two bytes only when nonzero; zero means the delay field is left out entirely.
        /// </summary>
        public ushort OutputActionSequenceDelay { get; set; }

        public InputActionType InputActionType { get; set; }

        /// <summary>
        /// Not serialized because children are not stored; they are recomputed from the group list
        /// by matching Predecessor.
        /// </summary>
        [JsonIgnore]
        public ActionMappingChildList Children { get; }

        /// <summary>
        /// Serialized by Json.NET despite the protected setter. ActionMappingChildList sets and
        /// clears it as children are added or removed.
        /// </summary>
        [JsonProperty]
        public ActionMappingItem Predecessor { get; protected set; }

        /// <summary>
        /// The group's ActionMappings list that holds this item. That list sets it on Add, Insert
        /// or indexer assignment and resets it to null on removal; null means the item is in no
        /// group.
        /// </summary>
        internal IList<ActionMappingItem> ParentGroupCollection { get; set; }
        /// <summary>
        /// Position of the Predecessor within the group list, so it changes when the list is
        /// reordered. Example: a predecessor third in the list gives 2, while a null Predecessor or
        /// one absent from the list gives 0xFFFF. Reading it needs ParentGroupCollection to be set.
        /// </summary>
        public ushort PredecessorId
        {
            get
            {
                int index = ParentGroupCollection.IndexOf(Predecessor);
                if (index != -1)
                    return (ushort)index;
                return NoPredecessorIndex;
            }
        }

        /// <summary>
        /// Positions of the mappings to block. Each is written only when the matching ShouldBlockOn
        /// flag is true and is otherwise ignored; both default to NoPredecessorIndex.
        /// </summary>
        public ushort ActionMappingIndexToBlockOnActivation { get; set; } = NoPredecessorIndex;
        public ushort ActionMappingIndexToBlockOnDeactivation { get; set; } = NoPredecessorIndex;

        public IList<OutputActionItem> ActivationOutputActionItems { get; }

        public IList<OutputActionItem> DeactivationOutputActionItems { get; }

        /// <summary>
        /// Fixed header of the item. Each 16-bit field uses BitConverter's machine byte order,
        /// which is low byte first on little-endian hosts, so PredecessorId 2 becomes 02 00.
        /// Options is re-evaluated at every check, so state must not change while this sequence is
        /// being enumerated.
        /// </summary>
        public override IEnumerable<byte> ItemContent
        {
            get
            {
                yield return (byte)Options;

                yield return (byte)InputActionType.Id;
                // No length byte precedes the parameters; the next optional field starts right
                // after them.
                foreach (var b in InputActionType.Parameters)
                    yield return b;

                if (Options.HasFlag(ActionMappingOption.HasPredecessor))
                {
                    foreach (var b in BitConverter.GetBytes(PredecessorId))
                        yield return b;
                }

                if (Options.HasFlag(ActionMappingOption.HasOutputActionSequenceDelay))
                {
                    foreach (var b in BitConverter.GetBytes(OutputActionSequenceDelay))
                        yield return b;
                }

                if (Options.HasFlag(ActionMappingOption.HasBlockOnActivation))
                {
                    foreach (var b in BitConverter.GetBytes(ActionMappingIndexToBlockOnActivation))
                        yield return b;
                }

                if (Options.HasFlag(ActionMappingOption.HasBlockOnDeactivation))
                {
                    foreach (var b in BitConverter.GetBytes(ActionMappingIndexToBlockOnDeactivation))
                        yield return b;
                }
                // Only the count goes here. VariableContent emits the output actions themselves,
                // filtering with the same non-Blank and IsValid test so the count matches the
                // entries.
                if (Options.HasFlag(ActionMappingOption.HasOutputActions))
                {
                    yield return (byte)ActivationOutputActionItems.Count(oai => oai.TypeId != OutputActionEnums.OutputActionTypeId.Blank && oai.IsValid);
                }

                if (Options.HasFlag(ActionMappingOption.HasDeactivationOutputActions))
                {
                    yield return (byte)DeactivationOutputActionItems.Count(oai => oai.TypeId != OutputActionEnums.OutputActionTypeId.Blank && oai.IsValid);
                }
            }
        }

        public override IEnumerable<byte> VariableContent
        {
            get
            {
                // Activation outputs come first, then deactivation outputs, each as a complete
                // ItemBytes frame. The filter matches the counts written at the end of
                // ItemContent.
                return ActivationOutputActionItems.Where(oai => oai.TypeId != OutputActionEnums.OutputActionTypeId.Blank && oai.IsValid).SelectMany(oai => oai.ItemBytes())
                    .Concat(DeactivationOutputActionItems.Where(oai => oai.TypeId != OutputActionEnums.OutputActionTypeId.Blank && oai.IsValid).SelectMany(oai => oai.ItemBytes()));
            }
        }

        /// <summary>
        /// A new mapping starts outside any group, with empty output lists, a MouseLeftButton input
        /// type and a fresh Id.
        /// </summary>
        public ActionMappingItem()
        {
            ActivationOutputActionItems = new List<OutputActionItem>();
            DeactivationOutputActionItems = new List<OutputActionItem>();

            Children = new ActionMappingChildList(this);

            InputActionType = InputActionType.Create(InputActionEnums.InputActionTypeId.MouseLeftButton);
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Copies the input type, the delay, the block settings and the output actions. The clone
        /// gets a new Id, a null Predecessor and no group list. Chaining is rebuilt by CloneTo or
        /// by UserConfigurationGroupItem.Clone.
        /// </summary>
        public ActionMappingItem Clone()
        {
            // The block indices are copied as plain numbers, so in another group they point at
            // whatever sits at those positions.
            ActionMappingItem clone = new ActionMappingItem
            {
                Predecessor = null,
                InputActionType = InputActionType.Clone(),
                OutputActionSequenceDelay = OutputActionSequenceDelay,
                ShouldBlockOnActivation = ShouldBlockOnActivation,
                ShouldBlockOnDeactivation = ShouldBlockOnDeactivation,
                ActionMappingIndexToBlockOnActivation = ActionMappingIndexToBlockOnActivation,
                ActionMappingIndexToBlockOnDeactivation = ActionMappingIndexToBlockOnDeactivation
            };

            // Each output action is replaced by its own Clone in list order, Blank entries
            // included.
            foreach (var cloneOutputActionItem in ActivationOutputActionItems.Select(outputActionItem => outputActionItem.Clone()))
                clone.ActivationOutputActionItems.Add(cloneOutputActionItem);
            foreach (var cloneOutputActionItem in DeactivationOutputActionItems.Select(outputActionItem => outputActionItem.Clone()))
                clone.DeactivationOutputActionItems.Add(cloneOutputActionItem);

            return clone;
        }

        /// <summary>
        /// Copies this mapping and its whole subtree into another group, depth first. A null
        /// predecessor adds the copy as a root; otherwise Children.Add links it under the copied
        /// parent and appends it to the group list. Example: A with child B gives A' and then B',
        /// with B'.Predecessor = A'. This item must itself be in a group, because enumerating
        /// Children reads its group list.
        /// </summary>
        public void CloneTo(UserConfigurationGroupItem userConfigurationGroupItem, ActionMappingItem predecessor = null)
        {
            ActionMappingItem clone = Clone();

            if (predecessor == null)
                userConfigurationGroupItem.ActionMappings.Add(clone);
            else
                predecessor.Children.Add(clone);

            foreach (var child in Children)
                child.CloneTo(userConfigurationGroupItem, clone);
        }

        /// <summary>
        /// Throws InvalidOperationException on the first broken rule, checked in this order: the
        /// input type is valid, there is at most one AlternateOutputAction and one GoToCommand
        /// among activation outputs, each non-Blank output is valid, and any predecessor has
        /// DataType None. Output numbers in the messages are 1-based and count Blank entries.
        /// </summary>
        public void Validate()
        {
            if (!InputActionType.IsValid)
                throw new InvalidOperationException("The Input Action is not valid");

            if (ActivationOutputActionItems.Count(oai => oai.TypeId == OutputActionEnums.OutputActionTypeId.AlternateOutputAction) > 1)
                throw new InvalidOperationException("An Action Mapping can have at most one Alternate Output Action.");

            if (ActivationOutputActionItems.Count(oai => oai.TypeId == OutputActionEnums.OutputActionTypeId.GoToCommand) > 1)
                throw new InvalidOperationException("An Action Mapping can have at most one Repeat From Output Action.");
                    
            for (int index = 0; index < ActivationOutputActionItems.Count; index++)
            {
                var activationOutputActionItem = ActivationOutputActionItems[index];
                if (activationOutputActionItem.TypeId != OutputActionEnums.OutputActionTypeId.Blank && !activationOutputActionItem.IsValid)
                    throw new InvalidOperationException($"Activation Output action number {index + 1} is not valid");
            }

            for (int index = 0; index < DeactivationOutputActionItems.Count; index++)
            {
                var deactivationOutputActionItem = DeactivationOutputActionItems[index];
                if (deactivationOutputActionItem.TypeId != OutputActionEnums.OutputActionTypeId.Blank && !deactivationOutputActionItem.IsValid)
                    throw new InvalidOperationException($"Deactivation Output Action number {index + 1} is not valid");
            }

            if (Predecessor != null && Predecessor.InputActionType.DataType != DataType.None)
            {
                throw new InvalidOperationException($"The Predecessor has a data producing Input Type: {Predecessor.InputActionType.GetType().Name} {Enum.GetName(typeof(DataType), Predecessor.InputActionType.DataType)}. " +
                                                    $"Only Toggle or Event input types can be used for predecessors.");
            }
        }

        /// <summary>
        /// A live view rather than a store: it holds only the owner and recomputes membership from
        /// the group list on every call, so children appear in group-list order. Count and Contains
        /// scan the whole group list each time.
        /// </summary>
        public class ActionMappingChildList : IList<ActionMappingItem>
        {
            private readonly ActionMappingItem _owner;

            private IEnumerable<ActionMappingItem> Items => _owner.ParentGroupCollection.Where(ami => ami.Predecessor == _owner);

            internal ActionMappingChildList(ActionMappingItem owner)
            {
                _owner = owner;
            }

            public IEnumerator<ActionMappingItem> GetEnumerator()
            {
                return Items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Links item under the owner and adds it to the owner's group list if absent. An
            /// existing predecessor is simply replaced, which moves the item with its subtree.
            /// Self-links and items whose descendants include the owner are refused; example: with
            /// A above B, B.Children.Add(A) fails because ItemInChildren finds B under A.
            /// </summary>
            public void Add(ActionMappingItem item)
            {
                if (_owner.ParentGroupCollection == null)
                    throw new InvalidOperationException(
                        "The ActionMappingItem must be in a UserConfigurationGroupItem before it can accept children");

                if (item == _owner)
                    throw new InvalidOperationException(
                        "The predecessor chain of ActionMappingItems can not contain loops. Adding this item would create a loop.");
                // The item must be in a group here because its Children read its list. An item
                // outside any group has no children and cannot close a loop.
                if (item.ParentGroupCollection != null && item.ItemInChildren(_owner))
                    throw new InvalidOperationException(
                        "The predecessor chain of ActionMappingItems can not contain loops. Adding this item would create a loop.");

                item.Predecessor = _owner;

                // The Contains check keeps an item already in the list from being added twice.
                if (!_owner.ParentGroupCollection.Contains(item))
                    _owner.ParentGroupCollection.Add(item);
            }

            public void Clear()
            {
                // Take a snapshot first: Items is a lazy query over the group list this loop
                // modifies, and List's enumerator throws if its list changes mid-enumeration.
                var items = Items.ToArray();
                foreach (var item in items)
                {
                    item.Predecessor = null;
                    // When the group list is an ActionMappingList, its Remove also clears this
                    // child's own children, so the whole subtree leaves the group.
                    _owner.ParentGroupCollection.Remove(item);
                }
            }

            public bool Contains(ActionMappingItem item)
            {
                return Items.Contains(item);
            }

            public void CopyTo(ActionMappingItem[] array, int arrayIndex)
            {
                Items.ToList().CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Returns true for any direct child, judged by Predecessor alone. The list removal
            /// also detaches that child's descendants.
            /// </summary>
            public bool Remove(ActionMappingItem item)
            {
                if (item.Predecessor == _owner)
                {
                    item.Predecessor = null;
                    _owner.ParentGroupCollection.Remove(item);
                    return true;
                }
                return false;
            }

            public int Count => Items.Count();
            public bool IsReadOnly => false;

            /// <summary>
            /// Index-based members are compile-time errors and throw if reached through the
            /// interface, because a filtered view has no stable positions.
            /// </summary>
            [Obsolete("Not Supported", true)]
            public int IndexOf(ActionMappingItem item)
            {
                throw new NotSupportedException();
            }

            [Obsolete("Not Supported", true)]
            public void Insert(int index, ActionMappingItem item)
            {
                throw new NotSupportedException();
            }

            [Obsolete("Not Supported", true)]
            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            [Obsolete("Not Supported", true)]
            public ActionMappingItem this[int index]
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }
        }

        /// <summary>
        /// Depth-first search of this item's descendants for item; returns false when item is in no
        /// group. It relies on loop-free chains, which Add maintains, to terminate.
        /// </summary>
        protected bool ItemInChildren(ActionMappingItem item)
        {
            if (item.ParentGroupCollection == null)
                return false;

            foreach (var child in Children)
            {
                if (item == child) return true;
                if (child.ItemInChildren(item)) return true;
            }

            return false;
        }
    }
}
