/// <summary>
/// One entry of Json/DailyMission, the missions a day can draw from. No file reads a member yet.
/// </summary>
public class DailyMissionTemplate
{
}
