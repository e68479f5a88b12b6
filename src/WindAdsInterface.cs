/*
 * Declares the platform-level SDK start-up and permission calls.
 */
namespace Wind.Advertisements
{
    interface WindAdsInterface
    {
        void Init(string appId, string apiKey);
        
        void RequestPermission();

    }
    
    
}
