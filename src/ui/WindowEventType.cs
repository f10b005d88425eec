namespace ni.ui
{
    /// <summary>
    /// What a WindowEvent reports: a button click or a mouse click.
    /// </summary>
    public enum WindowEventType
    {
        BTN_CLICK,
        MOUSE_CLICK
    }
}
