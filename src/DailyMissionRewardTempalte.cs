/// <summary>
/// One entry of Json/DailyMissionReward. No file reads a member yet.
/// </summary>
public class DailyMissionRewardTempalte
{
}
