/*
 * Maps one row of the audiowebsitedata table, keyed by website name, with the same category,
 * user-choice and timestamp columns as the application table. The table creation SQL makes Website
 * unique and required.
 */
namespace Flow {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("audiowebsitedata")]
    public class AudioWebsiteData
    {
        [Column("id")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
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

        public AudioWebsiteData()
        {

        }

        /// <summary>
        /// The websiteName argument fills the Website column; ID comes from the database and
        /// LastUsed stays null.
        /// </summary>
        public AudioWebsiteData(string websiteName, int? serverCategory, DateTime? lastModifiedFromServer, int? userSelect)
        {
            Website = websiteName;
            ContentCategory = serverCategory;
            LastModifiedFromServer = lastModifiedFromServer;
            UserSelect = userSelect;
        }    
    }
}
