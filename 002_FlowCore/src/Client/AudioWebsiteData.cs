/*
 * Maps one row of the audiowebsitedata table, holding a website with its nullable content
 * category, the server's last-modified time, the user's selection and a last-used time.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Flow.Core.Client
{
    [Table("audiowebsitedata")]
    public class AudioWebsiteData
    {
        [Column("id")]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public int id { get; set; }

        /// <summary>
        /// The DDL in MyDbContext.Initialize declares this column UNIQUE NOT NULL, so saving a
        /// second row with the same website, or a null one, fails.
        /// </summary>
        [Column("website")]
        public string Website { get; set; }

        [Column("contentcategory")]
        public int? ContentCategory { get; set; }

        [Column("lastmodifiedfromserver")]
        public DateTime? LastModifiedFromServer { get; set; }

        [Column("userselect")]
        public int? UserSelect { get; set; }

        [Column("lastused")]
        public DateTime? LastUsed { get; set; }

        public AudioWebsiteData() {
        }

        /// <summary>
        /// Leaves id and LastUsed at their defaults of 0 and null.
        /// </summary>
        public AudioWebsiteData(string websiteName, int? serverCategory, DateTime? lastModifiedFromServer, int? userSelect)
        {
            this.Website = websiteName;
            this.ContentCategory = serverCategory;
            this.LastModifiedFromServer = lastModifiedFromServer;
            this.UserSelect = userSelect;
        }
    }
}
