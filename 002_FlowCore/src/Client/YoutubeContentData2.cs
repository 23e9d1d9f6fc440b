/*
 * Holds one row of the youtubecontentdata2 table as a plain entity, with each property bound to a
 * column of the same lower-case name through data-annotation attributes. Every property only reads
 * or writes its own backing field, with no checks. Values come either from the full constructor or
 * from the empty one plus property setters.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace Flow.Core.Client {
    [Table("youtubecontentdata2")]
    public class YoutubeContentData2 {
        #region id

        /// <summary>
        /// Backing field for an identity column: the database assigns the value on insert, so a new
        /// instance holds 0 until saved.
        /// </summary>
        private int _id;

        /// <summary>
        /// 自増加ID
        /// </summary>
        [Column("id")]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public int ID {
            get { return _id; }
            set { _id = value; }
        }

        #endregion

        #region contenttype

        private string _contenttype;

        /// <summary>
        /// データタイプ
        /// </summary>
        /// <value>The type of the content.</value>
        [Column("contenttype")]
        public string ContentType {
            get { return _contenttype; }
            set { _contenttype = value; }
        }

        #endregion

        #region contentcategory

        /// <summary>
        /// Nullable, unlike YouTubeCategory, so an unset category stays null rather than becoming
        /// 0.
        /// </summary>
        private Nullable<int> _contentcategory;

        /// <value>The content category.</value>
        [Column("contentcategory")]
        public Nullable<int> ContentCategory {
            get { return _contentcategory; }
            set { _contentcategory = value; }
        }

        #endregion

        #region youtubecategory

        /// <summary>
        /// A plain int, so an unset value is 0, never null.
        /// </summary>
        private int _youtubecategory;

        /// <value>The you tube category.</value>
        [Column("youtubecategory")]
        public int YouTubeCategory {
            get { return _youtubecategory; }
            set { _youtubecategory = value; }
        }

        #endregion
        #region lastmodifiedfromserver

        private Nullable<System.DateTime> _lastmodifiedfromserver;

        /// <summary>
        /// データが更新された時間
        /// </summary>
        /// <value>The last modified from server.</value>
        [Column("lastmodifiedfromserver")]
        public Nullable<System.DateTime> LastModifiedFromServer {
            get { return _lastmodifiedfromserver; }
            set { _lastmodifiedfromserver = value; }
        }

        #endregion

        #region userselect

        private Nullable<int> _userselect;

        /// <value>The user select.</value>
        [Column("userselect")]
        public Nullable<int> UserSelect {
            get { return _userselect; }
            set { _userselect = value; }
        }

        #endregion

        /// <summary>
        /// Sets every mapped property except ID, which is left to the database. The string type
        /// comes second, between the two category arguments.
        /// </summary>
        public YoutubeContentData2(int youTubeCategory, string type, Nullable<int> contentCategory, Nullable<System.DateTime> modifiedtime, Nullable<int> userSelect) {
            YouTubeCategory = youTubeCategory;
            ContentCategory = contentCategory;
            ContentType = type;
            LastModifiedFromServer = modifiedtime;
            UserSelect = userSelect;
        }

        /// <summary>
        /// Leaves every field at its default: ID and YouTubeCategory 0, all others null.
        /// </summary>
        public YoutubeContentData2() {
        }
    }
}
