/// <summary>
/// Message that tells PopupController to open or close popups.
/// </summary>
public class PopupMessage
{
    public enum ActionType
    {
        Open,
        Close,
        CloseActive,
    }

    public ActionType Action;
    public string Name;
}
