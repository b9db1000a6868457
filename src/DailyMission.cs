/// <summary>
/// One of today's missions: which template it follows (an index into
/// Constants.dailyMissionTempList) and how often it has been done.
/// </summary>
public class DailyMission
{
    public int templateIndex;
    public int doneCount;
}
