/*
 * Declares the contract for building an action mapping from a configuration item within a profile,
 * optionally after a predecessor.
 */
using ZMouseConfig.Items;

namespace QuasaNo.Factories
{
    public interface IActionMappingFactory
    {
        /// <summary>
        /// The predecessor defaults to null, so callers building a first mapping may omit it.
        /// </summary>
        QuasaNo.Models.ActionMapping Create(ActionMappingItem actionMappingItem,
            QuasaNo.Models.Profile profile,
            QuasaNo.Models.ActionMapping predecessor = null);
    }
}
