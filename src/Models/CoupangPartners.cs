namespace goods.Models
{
    public class CoupangPartners
    {
        public readonly HttpClient httpClient;

        public readonly string APIUrl = "https://api-gateway.coupang.com";
        public readonly string APIKey = "YOUR_ACCESS_KEY";
        public readonly string APISecret = "YOUR_SECRET_KEY";

        public CoupangPartners(HttpClient connect)
        {
            // Assigning BaseAddress mutates the shared client, and HttpClient rejects that change
            // once it has sent a request.
            httpClient = connect;

            httpClient.BaseAddress = new Uri(APIUrl);
        }
    }
}
