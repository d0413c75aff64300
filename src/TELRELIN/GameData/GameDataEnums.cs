namespace TELRELIN.GameData
{
    /// <summary>
    /// Story line of a _STORYDATA_ row (column "type").
    /// </summary>
    public enum StoryType : byte
    {
        MAIN_STORY = 1,
        ADVENTURER_STORY = 2,
        CONNECT_STORY = 3,
    }

    /// <summary>
    /// Finish condition of a story step (columns "fintype1".."fintype4").
    /// </summary>
    public enum Fintype : byte
    {
    }

    /// <summary>
    /// Adventurer race (column "race").
    /// </summary>
    public enum Race : byte
    {
    }

    /// <summary>
    /// Adventurer attack type (column "atk_type").
    /// </summary>
    public enum AtkType : byte
    {
    }
}
