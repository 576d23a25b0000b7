/*
 * Contract for configuration items: a type tag, content bytes and a method that builds their full
 * byte form.
 */
using System.Collections.Generic;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.Items
{
    internal interface IGeneralItem
    {
        ItemType ItemType { get; }
        IEnumerable<byte> ItemContent { get; }
        IEnumerable<byte> ItemBytes();
    }
}
