/*
 * Fixed core-database item IDs: the two migrate buttons whose tooltips are rewritten and the two
 * Brightcove tabs whose access rules are set.
 */
using Sitecore.Data;

namespace Sitecore.Video.Brightcove.Migration
{
  class MigrationIDs
  {
    public static ID MigrateBEItem = new ID("{5C3CD770-AFAA-4ECE-8744-8F072B333612}");
    public static ID MigratePEItem = new ID("{E3FFEF74-2676-4F42-B05B-73B2ED2910E2}");
    public static ID BrightcoveTabPE = new ID("{6013FF64-6704-4E4B-A7EC-4D2E4455C2A8}");
    public static ID BrightcoveTabCE = new ID("{502494C4-7644-4300-A288-DD4EA2C704CA}");
  }
}
