/*
 * Shapes the JSON of the keyword search call. Here "data" is a single object holding a landing URL
 * and the product list, rather than the bare list used by the product calls.
 */
using System.Text.Json.Serialization;

namespace goods.Models.Coupang.Search
{
    public class Response
    {
        [JsonPropertyName("rCode")]
        public string RCode { get; set; }

        [JsonPropertyName("rMessage")]
        public string RMessage { get; set; }

        [JsonPropertyName("data")]
        public DataContainer Data{ get; set; }
    }

    public class DataContainer
    {
        [JsonPropertyName("landingUrl")]
        public string LandingUrl { get; set; }

        /// <summary>
        /// Stays null if the JSON omits productData, so callers must check it before iterating.
        /// </summary>
        [JsonPropertyName("productData")]
        public List<Data> ProductData { get; set; }
    }

    /// <summary>
    /// Has the same fields as Product.Data except categoryName. Because it is a separate type, code
    /// that handles both lists must treat them separately.
    /// </summary>
    public class Data
    {
        [JsonPropertyName("keyword")]
        public string Keyword { get; set; }

        [JsonPropertyName("rank")]
        public int Rank { get; set; }

        [JsonPropertyName("isRocket")]
        public bool IsRocket { get; set; }

        [JsonPropertyName("isFreeShipping")]
        public bool IsFreeShipping { get; set; }

        [JsonPropertyName("productId")]
        public long ProductId { get; set; }

        [JsonPropertyName("productImage")]
        public string ProductImage { get; set; }

        [JsonPropertyName("productName")]
        public string ProductName { get; set; }

        [JsonPropertyName("productPrice")]
        public int ProductPrice { get; set; }

        [JsonPropertyName("productUrl")]
        public string ProductUrl { get; set; }
    }
}
