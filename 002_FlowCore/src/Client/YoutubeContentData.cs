/*
 * Maps one row of YouTube content data: a content-type string plus an integer YouTube category, a
 * nullable content category, the server's last-modified time and the user's selection.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Flow.Core.Client
{
    [Table("YoutubeContentData")]
    public class YoutubeContentData
    {
        [Column("id")]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public int id { get; set; }

        [Column("contenttype")]
        public string ContentType { get; set; }

        [Column("contentcategory")]
        public int? ContentCategory { get; set; }

        /// <summary>
        /// Not nullable, so the parameterless constructor leaves it at 0, while the created table
        /// column accepts NULL.
        /// </summary>
        [Column("youtubecategory")]
        public int YouTubeCategory { get; set; }

        [Column("lastmodifiedfromserver")]
        public DateTime? LastModifiedFromServer { get; set; }

        [Column("userselect")]
        public int? UserSelect { get; set; }

        public YoutubeContentData() {
        }

        /// <summary>
        /// id stays 0 until the database assigns it on insert.
        /// </summary>
        public YoutubeContentData(int youTubeCategory, string type, int? contentCategory, DateTime? modifiedtime, int? userSelect)
        {
            this.YouTubeCategory = youTubeCategory;
            this.ContentCategory = contentCategory;
            this.ContentType = type;
            this.LastModifiedFromServer = modifiedtime;
            this.UserSelect = userSelect;
        }

    }
}
