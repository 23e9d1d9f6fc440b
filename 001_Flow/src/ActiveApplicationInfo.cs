/*
 * Holds a snapshot of one application's state as seven settable values. The constructor fills them
 * in one step by copying each argument to the property of the same name, with no checks, so null
 * strings are stored as given.
 */
namespace Flow {
    internal class ActiveApplicationInfo
    {
        public string key { get; set; }
        public int content { get; set; }
        public int programType { get; set; }
        public bool stillActive { get; set; }
        public string programName { get; set; }
        public string domain { get; set; }
        public string youtubeCategory { get; set; }

        public ActiveApplicationInfo(string Key, int Content, int ProgramType, bool StillActive, string ProgramName, string Domain, string YoutubeCategory)
        {
            key = Key;
            content = Content;
            programType = ProgramType;
            stillActive = StillActive;
            programName = ProgramName;
            domain = Domain;
            youtubeCategory = YoutubeCategory;
        }
    }
}
