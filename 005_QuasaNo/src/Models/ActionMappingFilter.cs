/*
 * Holds one filter over action mappings: an input action type, an extra parameter, a predicate and
 * a category name.
 */
using System;
using ZMouseConfig.InputActionEnums;

namespace QuasaNo.Models
{
    public class ActionMappingFilter
    {
        public InputActionTypeId InputActionTypeId { get; set; }
        public object ExtraParameter { get; set; }
        public Func<ActionMapping, bool> Filter { get; set; }
        public string CategoryName { get; set; }
    }
}
