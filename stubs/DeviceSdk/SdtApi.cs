// Stand-in for the ID-card reader SDK namespace AccessA.sdtapi_charSpace (vendor assembly not
// available): MachineDoor imports the namespace (FucongZJT100WatchHelper, WCommUdpDoorHelper) but calls
// nothing from it, so it only needs to exist.
namespace AccessA.sdtapi_charSpace
{
    internal static class SdtApi
    {
    }
}
