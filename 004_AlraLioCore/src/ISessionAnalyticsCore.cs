/*
 * Declares a single call that starts a new analytics session.
 */
namespace AlraLioCore
{
    public interface ISessionAnalyticsCore
    {
        void StartNewSession();
    }
}
