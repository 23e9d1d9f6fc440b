/*
 * Gives Entity Framework access to the five category tables and can create those tables directly.
 * The constructor binds every instance to the connection named MyDbCS. Each DbSet maps to one
 * entity class, whose Table and Column attributes must match the names in the CREATE TABLE
 * statements of Initialize. Callers such as the YouTube form open a short-lived context per
 * operation and dispose it.
 */
namespace Flow {
    using System;
    using System.Data.Entity;

    public class MyDbContext : DbContext
    {
        /// <summary>
        /// DbContext resolves this string as a connection string name from configuration or as a
        /// connection string itself.
        /// </summary>
        public MyDbContext() : base("MyDbCS")
        {
            
        }

        public DbSet<AudioApplicationData> AudioApplicationData { get; set; }
        public DbSet<AudioWebsiteData> AudioWebsiteData { get; set; }
        public DbSet<YoutubeContentData> YoutubeContentData { get; set; }
        public DbSet<VimeoContentData> VimeoContentData { get; set; }
        public DbSet<DailyMotionContentData> DailyMotionContentData { get; set; }

        /// <summary>
        /// Works on a new context of its own rather than this instance. It first ensures the
        /// database exists, then runs the statements in order: audio applications, audio websites,
        /// YouTube, Vimeo, Dailymotion.
        /// </summary>
        public void Initialize()
        {
            using (var context = new MyDbContext())
            {
                // The SQL uses SQLite's INTEGER PRIMARY KEY AUTOINCREMENT form for the identity
                // key that the entities mark as database generated.
                string audioApplicationDataCreateSql = "CREATE TABLE audioapplicationdata(id INTEGER PRIMARY KEY AUTOINCREMENT, " +
                                                                      "processname VARCHAR(255) NOT NULL, " +
                                                                      "contentcategory INT, " +
                                                                      "lastmodifiedfromserver DATETIME, " +
                                                                      "userselect INT, " +
                                                                      "lastused DATETIME)";
                // Only this table declares its name column UNIQUE; processname and the content
                // types accept duplicates.
                string audioWebsiteDataCreateSql = "CREATE TABLE audiowebsitedata(id INTEGER PRIMARY KEY AUTOINCREMENT, " +
                                                                        "website VARCHAR(255) UNIQUE NOT NULL, " +
                                                                        "contentcategory INT, " +
                                                                        "lastmodifiedfromserver DATETIME, " +
                                                                        "userselect INT, " +
                                                                        "lastused DATETIME)";
                // Only YouTube rows carry contentlanguage, and it is required here, so the same
                // content type can appear once per language.
                string youtubeContentDataCreateSql = "CREATE TABLE youtubecontentdata(id INTEGER PRIMARY KEY AUTOINCREMENT, " +
                                                                      "contentlanguage VARCHAR(255) NOT NULL, " +
                                                                      "contenttype VARCHAR(255) NOT NULL, " +
                                                                      "contentcategory INT, " +
                                                                      "lastmodifiedfromserver DATETIME, " +
                                                                      "userselect INT)";
                string vimeoContentDataCreateSql = "CREATE TABLE vimeocontentdata(id INTEGER PRIMARY KEY AUTOINCREMENT, " +
                                                                      "contenttype VARCHAR(255) NOT NULL, " +
                                                                      "contentcategory INT, " +
                                                                      "lastmodifiedfromserver DATETIME, " +
                                                                      "userselect INT)";
                string dailyMotionContentDataCreateSql = "CREATE TABLE dailymotioncontentdata(id INTEGER PRIMARY KEY AUTOINCREMENT, " +
                                                                      "contenttype VARCHAR(255) NOT NULL, " +
                                                                      "contentcategory INT, " +
                                                                      "lastmodifiedfromserver DATETIME, " +
                                                                      "userselect INT)";

                // ExecuteSqlCommand sends each statement straight to the database, outside change
                // tracking, so the database has to exist first.
                context.Database.CreateIfNotExists();
                context.Database.ExecuteSqlCommand(audioApplicationDataCreateSql);
                context.Database.ExecuteSqlCommand(audioWebsiteDataCreateSql);
                context.Database.ExecuteSqlCommand(youtubeContentDataCreateSql);
                context.Database.ExecuteSqlCommand(vimeoContentDataCreateSql);
                context.Database.ExecuteSqlCommand(dailyMotionContentDataCreateSql);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Searches only DbSet.Local, the entities this context has already loaded or added, and
        /// sends no query. A category stored in the database but not yet loaded reports false. The
        /// string comparison is ordinal and case-sensitive.
        /// </summary>
        public bool YouTubeCategoryExists(String category)
        {
            foreach (YoutubeContentData content in YoutubeContentData.Local)
            {
                if (content.ContentType == category)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
