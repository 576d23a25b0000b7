/*
 * Builds ActionMapping instances by resolving them from the Unity container, so their dependencies
 * are injected. It then attaches the config item, predecessor and owning profile. Finally it makes
 * sure both the activation and the deactivation lists hold at least one output action.
 */
using System.Linq;
using Microsoft.Practices.Unity;
using QuasaNo.Models;
using ZMouseConfig.Items;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;

namespace QuasaNo.Factories.Factories
{
    public class ActionMappingFactory : IActionMappingFactory
    {
        private readonly IUnityContainer _container;

        public ActionMappingFactory(IUnityContainer container)
        {
            _container = container;
        }

        public ActionMapping Create(ActionMappingItem actionMappingItem, Profile profile, ActionMapping predecessor = null)
        {
            // Each call resolves a new instance from the container, and the container supplies the
            // mapping's constructor dependencies.
            var actionMapping = _container.Resolve<ActionMapping>();
            actionMapping.ActionMappingItem = actionMappingItem;
            actionMapping.Predecessor = predecessor;
            actionMapping.Profile = profile;

            // An empty list gets a single output action of type None as a placeholder. A list that
            // already has entries, possibly filled once the item was assigned, is left unchanged.
            if (!actionMapping.ActivationOutputActions.Any())
            {
                actionMapping.ActivationOutputActions.Add(OutputAction.Create(OutputActionItem.Create(ZMouseConfig.OutputActionEnums.OutputActionTypeId.None)));
            }

            if (!actionMapping.DeactivationOutputActions.Any())
            {
                actionMapping.DeactivationOutputActions.Add(OutputAction.Create(OutputActionItem.Create(ZMouseConfig.OutputActionEnums.OutputActionTypeId.None)));
            }

            return actionMapping;
        }
    }
}
