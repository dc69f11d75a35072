/*
 * Calls four product endpoints of an affiliate HTTP API and turns their JSON into response
 * objects. Each public request method builds a path with a query string and appends the channel ID
 * as subId. It signs that exact path with GenerateHmac and sends a GET through the HttpClient held
 * by the injected CoupangPartners, which also supplies the base URL, key and secret. Three methods
 * deserialize into Product.Response and the search method into Search.Response. On an HTTP failure
 * each method logs the message and returns an empty response object instead of throwing.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace goods.Models.Coupang
{
    public class CoupangModel
    {
        private readonly CoupangPartners _coupangPartners;
        /// <summary>
        /// Appended as subId to every request path; it is assigned only in the constructor.
        /// </summary>
        private string _ChannelID;

        public CoupangModel(CoupangPartners coupangPartners)
        {
            _coupangPartners = coupangPartners;
            _ChannelID = "goods20241230";
        }

        /// <summary>
        /// Builds the Authorization header value. The signed message is the UTC timestamp, then the
        /// method, then the path with every "?" removed, so "/x?subId=a" contributes "/xsubId=a".
        /// The same timestamp string is placed in signed-date, so the signed text and the header
        /// agree.
        /// </summary>
        public static string GenerateHmac(string method, string url, string accessKey, string secretKey)
        {
            // Gives a two-digit year, month, day, a literal T, hours, minutes, seconds and a
            // literal Z, all in UTC.
            string datetime = DateTime.Now.ToUniversalTime().ToString("yyMMddTHHmmssZ");
            string message = string.Format("{0}{1}{2}", datetime, method, url.Replace("?", string.Empty));

            byte[] keyBytes = Encoding.Default.GetBytes(secretKey);
            byte[] messageBytes = Encoding.Default.GetBytes(message);
            byte[]? hash = null;

            using (HMACSHA256 hmac = new HMACSHA256(keyBytes))
            {
                hash = hmac.ComputeHash(messageBytes);
            }

            // BitConverter gives pairs such as "AB-0F". Removing the dashes and lowering the case
            // yields "ab0f", so the 32-byte SHA-256 digest becomes 64 hex characters.
            string hexString = BitConverter.ToString(hash!).Replace("-", string.Empty).ToLower();

            return string.Format("CEA algorithm=HmacSHA256, access-key={0}, signed-date={1}, signature={2}", accessKey, datetime, hexString);
        }

        /// <summary>
        /// Fetches the goldbox product list; unlike the category and brand calls, it sends no limit
        /// parameter.
        /// </summary>
        public async Task<Product.Response> GetGoldBoxProduct()
        {
            var parseData = new Product.Response();

            try
            {
                string REQUEST_METHOD = "GET";
                string url = "/v2/providers/affiliate_open_api/apis/openapi/v1/products/goldbox";

                // The signature is computed over this string, so any change to the query must be
                // made here so that signing and sending stay identical.
                string uriPath = url + "?subId=" + this._ChannelID;

                Uri baseUri = new Uri(_coupangPartners.APIUrl);
                // Because uriPath starts with "/", the combined URI keeps only the scheme, host
                // and port of APIUrl and replaces any path that APIUrl has.
                Uri fullUri = new Uri(baseUri, uriPath);

                string signature = GenerateHmac(REQUEST_METHOD, uriPath, _coupangPartners.APIKey, _coupangPartners.APISecret);

                using (var request = new HttpRequestMessage(HttpMethod.Get, fullUri))
                {
                    request.Headers.Add("Authorization", signature);
                    request.Content = new StringContent("");

                    var response = await _coupangPartners.httpClient.SendAsync(request);

                    // The body is read only on success. If the JSON is the literal null,
                    // Deserialize returns null and a fresh empty response is returned instead.
                    if (response.IsSuccessStatusCode)
                    {
                        string jsonString = await response.Content.ReadAsStringAsync();

                        parseData = System.Text.Json.JsonSerializer.Deserialize<Product.Response>(jsonString);

                        if (parseData == null)
                            return new Product.Response();
                    }

                    // On success this does nothing. After a non-success status it throws
                    // HttpRequestException, which the catch turns into a log line, so the caller
                    // gets the empty response built at the start. Malformed JSON raises
                    // JsonException instead, which this catch does not handle.
                    response.EnsureSuccessStatusCode();
                }
            } 
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
            }

            return parseData;
        }

        /// <summary>
        /// categoryID is inserted as decimal text; for example, 1012 gives
        /// ".../bestcategories/1012?limit=100&amp;subId=" followed by the channel ID. At most 100
        /// products are requested.
        /// </summary>
        public async Task<Product.Response> GetCategoryProduct(int categoryID)
        {
            var parseData = new Product.Response();

            try
            {
                var REQUEST_METHOD = "GET";
                var uriPath = "/v2/providers/affiliate_open_api/apis/openapi/v1/products/bestcategories/" + categoryID + "?limit=100&subId=" + this._ChannelID;

                Uri baseUri = new Uri(_coupangPartners.APIUrl);
                Uri fullUri = new Uri(baseUri, uriPath);

                string signature = GenerateHmac(REQUEST_METHOD, uriPath, _coupangPartners.APIKey, _coupangPartners.APISecret);

                using (var request = new HttpRequestMessage(HttpMethod.Get, fullUri))
                {
                    request.Headers.Add("Authorization", signature);
                    request.Content = new StringContent("");

                    var response = await _coupangPartners.httpClient.SendAsync(request);

                    if (response.IsSuccessStatusCode)
                    {
                        string jsonString = await response.Content.ReadAsStringAsync();

                        parseData = System.Text.Json.JsonSerializer.Deserialize<Product.Response>(jsonString);

                        if (parseData == null)
                            return new Product.Response();
                    }

                    response.EnsureSuccessStatusCode();
                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
            }

            return parseData;
        }

        /// <summary>
        /// Follows the same flow as GetCategoryProduct, but uses the coupangPL path keyed by
        /// brandID, also limited to 100.
        /// </summary>
        public async Task<Product.Response> GetPlProduct(int brandID)
        {
            var parseData = new Product.Response();

            try
            {
                var REQUEST_METHOD = "GET";
                var uriPath = "/v2/providers/affiliate_open_api/apis/openapi/v1/products/coupangPL/" + brandID + "?limit=100&subId=" + this._ChannelID;

                Uri baseUri = new Uri(_coupangPartners.APIUrl);
                Uri fullUri = new Uri(baseUri, uriPath);

                string signature = GenerateHmac(REQUEST_METHOD, uriPath, _coupangPartners.APIKey, _coupangPartners.APISecret);

                using (var request = new HttpRequestMessage(HttpMethod.Get, fullUri))
                {
                    request.Headers.Add("Authorization", signature);
                    request.Content = new StringContent("");

                    var response = await _coupangPartners.httpClient.SendAsync(request);

                    if (response.IsSuccessStatusCode)
                    {
                        string jsonString = await response.Content.ReadAsStringAsync();

                        parseData = System.Text.Json.JsonSerializer.Deserialize<Product.Response>(jsonString);

                        if (parseData == null)
                            return new Product.Response();
                    }

                    response.EnsureSuccessStatusCode();
                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
            }

            return parseData;
        }

        /// <summary>
        /// Searches by keyword with limit=10 and srpLinkOnly=false and returns the nested search
        /// response shape.
        /// </summary>
        public async Task<Search.Response> GetSearchProduct(string keyword)
        {
            var parseData = new Search.Response();

            try
            {
                string REQUEST_METHOD = "GET";

                string url = "/v2/providers/affiliate_open_api/apis/openapi/v1/products/search";

                // Escaping happens before signing, so the signed path and the sent path carry
                // identical text; for example, "a b" becomes "a%20b".
                string encodedKeyword = Uri.EscapeDataString(keyword);

                string queryParams = "?keyword=" + encodedKeyword + "&limit=10&srpLinkOnly=false&subId=" + _ChannelID;

                string fullPathWithQuery = url + queryParams;

                Uri baseUri = new Uri(_coupangPartners.APIUrl);
                Uri fullUri = new Uri(baseUri, fullPathWithQuery);

                string signature = GenerateHmac(REQUEST_METHOD, fullPathWithQuery, _coupangPartners.APIKey, _coupangPartners.APISecret);

                using (var request = new HttpRequestMessage(HttpMethod.Get, fullUri))
                {
                    request.Headers.Add("Authorization", signature);
                    request.Content = new StringContent("");

                    var response = await _coupangPartners.httpClient.SendAsync(request);

                    if (response.IsSuccessStatusCode)
                    {
                        string jsonString = await response.Content.ReadAsStringAsync();

                        parseData = System.Text.Json.JsonSerializer.Deserialize<Search.Response>(jsonString);

                        if (parseData == null)
                            return new Search.Response();
                    }

                    response.EnsureSuccessStatusCode();
                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
            }

            return parseData;
        }
    }
}
