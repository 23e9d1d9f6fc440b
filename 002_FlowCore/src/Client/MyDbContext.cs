/*
 * Entity Framework context over five content tables, with one DbSet per entity class, reaching the
 * database through the MyDbCS connection. Initialize builds the schema by hand with raw CREATE
 * TABLE statements rather than relying on the model. YouTubeCategoryExists answers lookups only
 * from entities already held in memory. Against a database without these tables, Initialize must
 * run before the DbSets are queried or saved.
 */
using System.Data.Entity;

namespace Flow.Core.Client
{
    public class MyDbContext : DbContext
    {
        /// <summary>
        /// Passes MyDbCS to DbContext, which takes it as a connection-string name or as a
        /// connection string.
        /// </summary>
        public MyDbContext()
            : base("MyDbCS")
        {

        }

        /// <summary>
        /// Each set maps to the table named in its entity's Table attribute.
        /// </summary>
        public DbSet<AudioApplicationData> AudioApplicationData { get; set; }
        public DbSet<AudioWebsiteData> AudioWebsiteData { get; set; }

        public DbSet<YoutubeContentData> YoutubeContentData { get; set; }

        public DbSet<VimeoContentData> VimeoContentData { get; set; }

        public DbSet<DailyMotionContentData> DailyMotionContentData { get; set; }

        /// <summary>
        /// Builds its own context rather than using this one, so nothing this instance tracks is
        /// touched. None of the CREATE TABLE statements says IF NOT EXISTS, so a second run, or a
        /// table already present, makes ExecuteSqlCommand throw and skips every later statement.
        /// </summary>
        public void Initialize()
        {
            // Create the MyDbContext with the MyDbCS connection.
            using (MyDbContext ctx = new MyDbContext())
            {
                // Manually execute DDL statements to build the database.
                string AudioApplicationDataCreateSql = "CREATE TABLE audioapplicationdata(id INTEGER PRIMARY KEY AUTOINCREMENT, processname VARCHAR(255) NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT, lastused DATETIME)";

                string AudioWebsiteDataCreateSql = "CREATE TABLE audiowebsitedata(id INTEGER PRIMARY KEY AUTOINCREMENT, website VARCHAR(255) UNIQUE NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT, lastused DATETIME)";

                string YouTubeCategoryCreateSql = "CREATE TABLE youtubecontentdata(id INTEGER PRIMARY KEY AUTOINCREMENT, youtubecategory INT, contenttype VARCHAR(255) NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT)";

                string VimeoCreateSql = "CREATE TABLE vimeocontentdata(id INTEGER PRIMARY KEY AUTOINCREMENT, contenttype VARCHAR(255) NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT)";

                string DailyMotionCreateSql = "CREATE TABLE dailymotioncontentdata(id INTEGER PRIMARY KEY AUTOINCREMENT, contenttype VARCHAR(255) NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT)";

                // This second group repeats the first five tables' columns under names ending in
                // s.
                string AudioApplicationDataCreateSql2 = "CREATE TABLE audioapplicationdatas(id INTEGER PRIMARY KEY AUTOINCREMENT, processname VARCHAR(255) NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT, lastused DATETIME)";

                string AudioWebsiteDataCreateSql2 = "CREATE TABLE audiowebsitedatas(id INTEGER PRIMARY KEY AUTOINCREMENT, website VARCHAR(255) UNIQUE NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT, lastused DATETIME)";

                string YouTubeCategoryCreateSql2 = "CREATE TABLE youtubecontentdatas(id INTEGER PRIMARY KEY AUTOINCREMENT, youtubecategory INT, contenttype VARCHAR(255) NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT)";

                string VimeoCreateSql2 = "CREATE TABLE vimeocontentdatas(id INTEGER PRIMARY KEY AUTOINCREMENT, contenttype VARCHAR(255) NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT)";

                string DailyMotionCreateSql2 = "CREATE TABLE dailymotioncontentdatas(id INTEGER PRIMARY KEY AUTOINCREMENT, contenttype VARCHAR(255) NOT NULL, contentcategory INT, lastmodifiedfromserver DATETIME, userselect INT)";

                // Execute the DDL statements.
                {
                    ctx.Database.CreateIfNotExists();
                    ctx.Database.ExecuteSqlCommand(AudioApplicationDataCreateSql);
                    ctx.Database.ExecuteSqlCommand(AudioWebsiteDataCreateSql);
                    ctx.Database.ExecuteSqlCommand(YouTubeCategoryCreateSql);
                    ctx.Database.ExecuteSqlCommand(VimeoCreateSql);
                    ctx.Database.ExecuteSqlCommand(DailyMotionCreateSql);

                    ctx.Database.ExecuteSqlCommand(AudioApplicationDataCreateSql2);
                    ctx.Database.ExecuteSqlCommand(AudioWebsiteDataCreateSql2);
                    ctx.Database.ExecuteSqlCommand(YouTubeCategoryCreateSql2);
                    ctx.Database.ExecuteSqlCommand(VimeoCreateSql2);
                    ctx.Database.ExecuteSqlCommand(DailyMotionCreateSql2);
                }

                // No entities were added to ctx, so this has nothing tracked to write; each CREATE
                // TABLE was already sent as its own command.
                ctx.SaveChanges();

            }
        }//initialize

        /// <summary>
        /// Reads only YoutubeContentData.Local, the entities this context has loaded or added,
        /// without querying the database. It compares their ContentType, not YouTubeCategory, using
        /// case-sensitive ordinal string equality. For example, after adding an entity whose
        /// ContentType is music, music returns true and Music returns false; an empty Local returns
        /// false.
        /// </summary>
        public bool YouTubeCategoryExists(string category) {
            foreach (YoutubeContentData content in YoutubeContentData.Local)
            {
                if (content.ContentType == category)
                {
                    return true;
                }
            }
            return false;
        }

    }//dbcontext

}
