/*
 * Loads the partner API URL, key and secret from configuration and keeps the injected HttpClient
 * that CoupangModel uses for every call.
 */
namespace goods.Models
{
    public class CoupangPartners
    {
        public readonly HttpClient httpClient;

        public readonly string APIUrl;
        public readonly string APIKey;
        public readonly string APISecret;

        public CoupangPartners(HttpClient connect, IConfiguration configuration)
        {
            APIUrl = configuration["CoupangPartners:APIUrl"]!;
            APIKey = configuration["CoupangPartners:APIKey"]!;
            APISecret = configuration["CoupangPartners:APISecret"]!;

            httpClient = connect;

            // A missing APIUrl makes this Uri constructor throw; the ! on the reads only silences
            // nullable warnings.
            httpClient.BaseAddress = new Uri(APIUrl);
        }
    }
}
