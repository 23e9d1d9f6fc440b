/*
 * Maps one row of the audioapplicationdata table, pairing a process name with a nullable content
 * category, the server's last-modified time, the user's selection and a last-used time.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Flow.Core.Client
{
    [Table("audioapplicationdata")]
    public class AudioApplicationData
    {
        /// <summary>
        /// Filled in by the database on insert, so a newly built object keeps 0 until it is saved.
        /// </summary>
        [Column("id")]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public int id { get; set; }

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

        public AudioApplicationData() {
        }

        /// <summary>
        /// Sets neither id nor LastUsed, which stay 0 and null; the serverCategory argument lands
        /// in ContentCategory.
        /// </summary>
        public AudioApplicationData(string processName, int? serverCategory, DateTime? lastModifiedFromServer, int? userSelect)
        {
            this.ProcessName = processName;
            this.ContentCategory = serverCategory;
            this.LastModifiedFromServer = lastModifiedFromServer;
            this.UserSelect = userSelect;
        }
    }
}
