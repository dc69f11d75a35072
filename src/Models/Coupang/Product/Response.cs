/*
 * Shapes the JSON returned by the goldbox, category and brand product calls: a result code and
 * message plus a flat list of product entries. Each property is bound to the exact JSON key given
 * in its JsonPropertyName attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace goods.Models.Coupang.Product
{
    public class Response
    {
        [JsonPropertyName("rCode")]
        public string RCode { get; set; }

        [JsonPropertyName("rMessage")]
        public string RMessage { get; set; }

        /// <summary>
        /// Left null when the JSON has no "data" key. The string properties likewise stay null when
        /// their keys are absent, despite their non-nullable types.
        /// </summary>
        [JsonPropertyName("data")]
        public List<Data> Data { get; set; }
    }

    /// <summary>
    /// Unlike the search entry, this type also carries categoryName.
    /// </summary>
    public class Data
    {
        [JsonPropertyName("categoryName")]
        public string CategoryName { get; set; }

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
