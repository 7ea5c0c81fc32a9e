/*
 * Supplies the machine identifier string that Enable passes to the events logger.
 */
namespace AlraLio.Helpers
{
    internal interface IMachineGuidService
    {
        string MachineGuid { get; }
    }
}
