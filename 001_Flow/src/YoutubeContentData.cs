/*
 * Maps one row of youtubecontentdata, the table behind the YouTube category form. Each row holds a
 * content type per language, the category from the server, and the user's override in UserSelect,
 * which the form shows in place of the server value when set.
 */
namespace Flow {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("youtubecontentdata")]
    public class YoutubeContentData
    {
        [Column("id")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        [Column("contenttype")]
        public string ContentType { get; set; }
        [Column("contentcategory")]
        public int? ContentCategory { get; set; }
        /// <summary>
        /// The table definition makes this column NOT NULL, so a row saved without a language is
        /// rejected by the database.
        /// </summary>
        [Column("contentlanguage")]
        public string ContentLanguage { get; set; }
        [Column("lastmodifiedfromserver")]
        public DateTime? LastModifiedFromServer { get; set; }
        [Column("userselect")]
        public int? UserSelect { get; set; }

        public YoutubeContentData()
        {

        }

        /// <summary>
        /// Unlike the other content constructors, this one takes the language first, before the
        /// type.
        /// </summary>
        public YoutubeContentData(string contentLanguage, string type, int? contentCategory, DateTime? modifiedtime, int? userSelect)
        {
            ContentLanguage = contentLanguage;
            ContentCategory = contentCategory;
            ContentType = type;
            LastModifiedFromServer = modifiedtime;
            UserSelect = userSelect;
        }
    }
}
