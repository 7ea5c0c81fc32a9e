/*
 * Declares a service exposing a single MAC address string.
 */
namespace AlraLioCore.Helpers
{
    public interface IMacAddressService
    {
        string MacAddress { get; }
    }
}
