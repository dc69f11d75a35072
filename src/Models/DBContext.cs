/*
 * Defines the Entity Framework context exposing the SearchKeyword table, the entity mapped to that
 * table, and an error view model.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace goods.Models
{
    public class DBContext : DbContext
    {
        public DBContext(DbContextOptions<DBContext> options) : base(options) { }

        /// <summary>
        /// Runs only as a fallback. When the options passed to the constructor already configure a
        /// provider, IsConfigured is true and the connection string below is ignored.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                var conn = "Server=192.168.0.110;Database=goods;User ID=sa;Password=YOUR_PASSWORD;Trusted_Connection=True;Encrypt=False;";

                optionsBuilder.UseSqlServer(conn);
            }
        }

        public DbSet<SearchKeyword> SearchKeyword { get; set; }
    }

    public class ErrorViewModel
    {
        public string? RequestId { get; set; }

        /// <summary>
        /// False for both null and "", so a view can hide the request ID in either case.
        /// </summary>
        public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);
    }

    /// <summary>
    /// Column names and SQL types are fixed by the Column attributes, so renaming a property leaves
    /// its mapped column unchanged.
    /// </summary>
    public class SearchKeyword
    {
        [Key]
        [Required]
        [Column("id", TypeName = "int")]
        public int Id { get; set; }

        [Column("keyword", TypeName = "nvarchar")]
        public string? Keyword { get; set; }

        [Column("ip_address", TypeName = "nchar")]
        public string? IPAddress { get; set; }

        [Column("user_agent", TypeName = "nchar")]
        public string? UserAgent { get; set; }

        [Column("created_at", TypeName = "datetime")]
        [DataType(DataType.DateTime)]
        public DateTime CreatedAt { get; set; }
    }
}
