using System.Linq;

namespace Flow.AdvController
{
    /// <summary>
    /// Looks up a program's category in the database.
    /// </summary>
    public class AppChecker
    {
        /// <summary>
        /// The user's choice for the process when set, else the server's category, else -1.
        /// </summary>
        public int GetCategory(string processName)
        {
            using (MyDbContext context = new MyDbContext())
            {
                AudioApplicationData app = context.AudioApplicationData.FirstOrDefault(x => x.ProcessName == processName);
                if (app == null)
                {
                    return -1;
                }
                return app.UserSelect ?? app.ContentCategory ?? -1;
            }
        }
    }
}
