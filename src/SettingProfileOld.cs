/// <summary>
/// The legacy settings profile; no setting is kept in it any more.
/// </summary>
public class SettingProfileOld
{
}
