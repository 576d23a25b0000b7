/*
 * Holds a user configuration together with a display name for each of its group items, keyed by
 * that item.
 */
using System.Collections.Generic;
using ZMouseConfig;
using ZMouseConfig.Items;

namespace ZMouseUI.WpfInfrastructure
{
  public class Configuration
  {
    public UserConfiguration UserConfiguration { get; set; }
    public Dictionary<UserConfigurationGroupItem, string> ProfileNames { get; set; }
  }
}
