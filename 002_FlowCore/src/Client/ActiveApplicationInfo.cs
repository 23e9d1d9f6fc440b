/*
 * Carries one running program's details as a plain mutable object: a key, integer content and
 * program-type codes, a still-active flag, the program name, a domain and a YouTube category
 * string. The constructor copies each argument into its matching property without checks.
 */
namespace Flow.Core.Client
{
     internal class ActiveApplicationInfo
    {

         public string key { get; set; }

         public int content{ get; set; }

         public int programType{ get; set; }

         public bool stillActive{ get; set;}

         public string programName{ get; set; }

         public string domain { get; set; }

         public string youtubeCategory { get; set; }

         public ActiveApplicationInfo(string Key, int Content, int ProgramType, bool StillActive, string ProgramName, string Domain, string YoutubeCategory)
            {
            this.key = Key;
            this.content = Content;
            this.programType = ProgramType;
            this.stillActive = StillActive;
            this.programName = ProgramName;
            this.domain = Domain;
            this.youtubeCategory = YoutubeCategory;
        }
    }
}
