/*
 * Enumerations for image placement, menu sections and which property a search matches, each member
 * given an explicit value from zero so stored or compared numbers stay fixed.
 */
namespace communityhealth
{
    public enum ImageOrientation
    {
        ImageToLeft = 0,
        ImageOnTop = 1,
        ImageToRight = 2,
        ImageOnBottom = 3
    }

    public enum InstructorSearchProperty
    {
        FirstName = 0,
        LastName = 1,
        All = 2
    }

    public enum MenuType
    {
        Home = 0,
        Programs = 1,
        Instructors = 2,
        Sessions = 3,
        Participants = 4,
        Tools = 5
    }

    public enum ParticipantSearchProperty
    {
        FirstName = 0,
        LastName = 1,
        All = 2
    }

    public enum ProgramSearchProperty
    {
        ProgramName = 0,
        LastName = 1,
        All = 2
    }

    /// <summary>
    /// With four members, All is 3 here but 2 in the other search enums, so numeric checks can't
    /// share one constant.
    /// </summary>
    public enum SessionSearchProperty
    {
        ProgramName = 0,
        Location = 1,
        DaysLabel = 2,
        All = 3
    }
}
