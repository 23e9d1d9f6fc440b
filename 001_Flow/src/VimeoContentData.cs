/*
 * Maps one row of the vimeocontentdata table, with the same columns as the Dailymotion table:
 * content type, server category, user choice and server modification time.
 */
namespace Flow {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("vimeocontentdata")]
    public class VimeoContentData
    {
        [Column("id")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        [Column("contenttype")]
        public string ContentType { get; set; }
        [Column("contentcategory")]
        public int? ContentCategory { get; set; }
        [Column("lastmodifiedfromserver")]
        public DateTime? LastModifiedFromServer { get; set; }
        [Column("userselect")]
        public int? UserSelect { get; set; }

        public VimeoContentData()
        {

        }

        /// <summary>
        /// Copies each argument into its column with no checks; the database assigns ID on insert.
        /// </summary>
        public VimeoContentData(string type, int? contentCategory, DateTime? modifiedtime, int? userSelect)
        {
            ContentCategory = contentCategory;
            ContentType = type;
            LastModifiedFromServer = modifiedtime;
            UserSelect = userSelect;
        }
    }
}
