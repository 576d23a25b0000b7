/*
 * Names a view to navigate to, the region to show it in, and the parameters to pass; the region is
 * the main one unless set.
 */
using Prism.Regions;

namespace ZMouseUI.WpfInfrastructure.Models
{
  public class NavigationRequest
  {
    public string ViewName { get; set; }

    public string RegionName { get; set; } = UiConstants.MainRegionName;

    public NavigationParameters NavigationParameters { get; set; } = new NavigationParameters();
  }
}
