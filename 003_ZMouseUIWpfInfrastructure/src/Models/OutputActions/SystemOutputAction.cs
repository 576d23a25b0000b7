/*
 * Exposes a system output item for binding, presenting its byte SystemCode, which is read from the
 * item and written back through SetProperty.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class SystemOutputAction : OutputAction
    {
        public readonly SystemOutputActionItem SystemOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => SystemOutputActionItem;

        /// <summary>
        /// The label is the code as a plain decimal number from 0 to 255, with no mapping to a
        /// name.
        /// </summary>
        public override string OutputDisplayString => SystemCode.ToString();


        public byte SystemCode
        {
            get { return SystemOutputActionItem.SystemCode; }
            set { SetProperty(SystemOutputActionItem, () => SystemOutputActionItem.SystemCode, value); }
        }



        public SystemOutputAction(SystemOutputActionItem systemOutputActionItem)
        {
            SystemOutputActionItem = systemOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.System;
        }
    }
}
