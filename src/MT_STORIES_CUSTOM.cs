/*
 * Extends the MT_STORIES record with a custom volume list, a love ratio and two time counters.
 */
using System.Collections.Generic;

public class MT_STORIES_CUSTOM : MT_STORIES
{
    public MT_STORIES_CUSTOM ()
    {
    }

    public List<MT_STORY_VOLUMS_CUSTOM> listMTStoryVolumeCustom { get; set; }

    public float currentLoveRatio { get; set; }

    public int checkTime  { get; set; }

    public int limitTime  { get; set; }
}
