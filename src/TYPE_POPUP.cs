/// <summary>
/// What the OK button of PopupManager's popup does.
/// </summary>
public enum TYPE_POPUP
{
    WATCH_VIDEO
}
