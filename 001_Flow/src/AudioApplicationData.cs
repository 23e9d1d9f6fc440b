/*
 * Maps one row of the audioapplicationdata table through Entity Framework attributes. Each row is
 * keyed by process name and carries a server-assigned content category, an optional user choice
 * and two timestamps.
 */
namespace Flow {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("audioapplicationdata")]
    public class AudioApplicationData
    {
        [Column("id")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        [Column("processname")]
        public string ProcessName { get; set; }
        [Column("contentcategory")]
        public int? ContentCategory { get; set; }
        [Column("lastmodifiedfromserver")]
        public DateTime? LastModifiedFromServer { get; set; }
        [Column("userselect")]
        public int? UserSelect { get; set; }
        [Column("lastused")]
        public DateTime? LastUsed { get; set; }

        public AudioApplicationData()
        {

        }

        /// <summary>
        /// Sets every column except two: ID is left to the database and LastUsed stays null.
        /// </summary>
        public AudioApplicationData(string processName, int? serverCategory, DateTime? lastModifiedFromServer, int? userSelect)
        {
            ProcessName = processName;
            ContentCategory = serverCategory;
            LastModifiedFromServer = lastModifiedFromServer;
            UserSelect = userSelect;
        }      
    }
}
