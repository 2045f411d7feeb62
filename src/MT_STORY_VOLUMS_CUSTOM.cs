/// <summary>
/// Adds a settable availability flag to the MT_STORY_VOLUMS record.
/// </summary>
public class MT_STORY_VOLUMS_CUSTOM : MT_STORY_VOLUMS
{
    public MT_STORY_VOLUMS_CUSTOM ()
    {
    }

    public bool isAvalable { get; set; }
}
