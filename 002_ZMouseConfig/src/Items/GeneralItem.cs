/*
 * Defines the frame every item serializes to: ItemBytes writes the type byte, a one-byte size of
 * ItemContent, that content, then VariableContent. The size covers only the fixed content, not the
 * nested frames after it; example: 5 content bytes give type, 05, those five bytes, then the
 * variable bytes.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.Items
{
    public abstract class GeneralItem : IGeneralItem
    {
        [JsonIgnore]
        public abstract IEnumerable<byte> VariableContent { get; }
        public abstract ItemType ItemType { get; }

        [JsonIgnore]
        public abstract IEnumerable<byte> ItemContent { get; }

        public IEnumerable<byte> ItemBytes()
        {
            yield return (byte)ItemType;

            var itemContent = ItemContent.ToArray();

            yield return (byte)itemContent.Count(); // Size of the content

            foreach (var b in itemContent)
                yield return b;

            var variableContent = VariableContent.ToArray();

            foreach (var b in variableContent)
                yield return b;
        }
    }
}
