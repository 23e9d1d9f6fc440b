/*
 * Maps one row of the dailymotioncontentdata table: a content-type string tied to a nullable
 * content category, the server's last-modified time and the user's selection, with no last-used
 * column.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Flow.Core.Client
{
    [Table("dailymotioncontentdata")]
    public class DailyMotionContentData
    {
        [Column("id")]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public int id { get; set; }

        /// <summary>
        /// NOT NULL in the created table, so a null ContentType fails on save.
        /// </summary>
        [Column("contenttype")]
        public string ContentType { get; set; }

        [Column("contentcategory")]
        public int? ContentCategory { get; set; }

        [Column("lastmodifiedfromserver")]
        public DateTime? LastModifiedFromServer { get; set; }

        [Column("userselect")]
        public int? UserSelect { get; set; }

        public DailyMotionContentData() {
        }

        /// <summary>
        /// The modifiedtime argument fills LastModifiedFromServer; id stays 0 until the database
        /// assigns it.
        /// </summary>
        public DailyMotionContentData(string type, int? contentCategory, DateTime? modifiedtime, int? userSelect)
        {
            this.ContentCategory = contentCategory;
            this.ContentType = type;
            this.LastModifiedFromServer = modifiedtime;
            this.UserSelect = userSelect;
        }
    }
}
