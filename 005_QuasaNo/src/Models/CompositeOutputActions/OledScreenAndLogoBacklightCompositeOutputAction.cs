/*
 * Combines a logo LED action with one of three OLED screen actions: set, flash or previous.
 * Whenever SelectedOutputAction changes, UpdateOutputs rebuilds two lists. Outputs holds the LED
 * entry plus the OLED action that matches the current item's type, and OledOutputs offers all
 * three OLED actions for picking.
 */
using System.Collections.Generic;
using ZMouseConfig;
using ZMouseConfig.OutputActionEnums;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class OledScreenAndLogoBacklightCompositeOutputAction : CompositeOutputAction
    {
        private bool _isLedSelected;
        private LedSetOutputAction _ledSetOutputAction;
        private OledFlashOutputAction _oledFlashOutputAction;
        private List<KeyValuePair<string, OutputAction>> _oledOutputs;
        private OledPreviousOutputAction _oledPreviousOutputAction;
        private OledSetOutputAction _oledSetOutputAction;

        public OledSetOutputAction OledSetOutputAction
        {
            get => _oledSetOutputAction;
            set => SetOutputActionProperty(ref _oledSetOutputAction, value);
        }

        public OledFlashOutputAction OledFlashOutputAction
        {
            get => _oledFlashOutputAction;
            set => SetOutputActionProperty(ref _oledFlashOutputAction, value);
        }

        public OledPreviousOutputAction OledPreviousOutputAction
        {
            get => _oledPreviousOutputAction;
            set => SetOutputActionProperty(ref _oledPreviousOutputAction, value);
        }

        public LedSetOutputAction LedSetOutputAction
        {
            get => _ledSetOutputAction;
            set => SetOutputActionProperty(ref _ledSetOutputAction, value);
        }

        public bool IsLedSelected
        {
            get => _isLedSelected;
            set => SetProperty(ref _isLedSelected, value);
        }

        public List<KeyValuePair<string, OutputAction>> OledOutputs
        {
            get => _oledOutputs;
            set => SetProperty(ref _oledOutputs, value);
        }

        public override UiConstants.UserOutputType UserOutputType => UiConstants.UserOutputType.OledScreenAndLogoBacklight;

        public OledScreenAndLogoBacklightCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping)
        {
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // In this override, only a change of SelectedOutputAction triggers a rebuild of both
            // lists.
            if (propertyName == nameof(SelectedOutputAction))
            {
                UpdateOutputs();
            }
        }

        protected override void UpdateOutputs()
        {
            // The LED entry always comes first and one OLED entry follows, so Outputs always has
            // exactly two entries.
            Outputs = new List<KeyValuePair<string, OutputAction>>
            {
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionLedSetLabel, LedSetOutputAction),
                SpecificOutputActionItem?.TypeId == OutputActionTypeId.OledPrevious ? new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionOledSetLabel, OledPreviousOutputAction) :
                SpecificOutputActionItem?.TypeId == OutputActionTypeId.OledSet ? new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionOledSetLabel, OledSetOutputAction) :
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionOledSetLabel, OledFlashOutputAction)
            };
            // The order is fixed as set, flash, previous, each with its own label, whichever one
            // is currently selected.
            OledOutputs = new List<KeyValuePair<string, OutputAction>>
            {
                new KeyValuePair<string, OutputAction>(DisplayStrings.OledOutputActionOledSetLabel, OledSetOutputAction),
                new KeyValuePair<string, OutputAction>(DisplayStrings.OledOutputActionOledFlashLabel, OledFlashOutputAction),
                new KeyValuePair<string, OutputAction>(DisplayStrings.OledOutputActionOledPreviousLabel, OledPreviousOutputAction),
            };
        }
    }
}
