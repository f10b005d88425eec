namespace ni.ui
{
    /// <summary>
    /// The layers of the window manager, from the bottom (Main) to the top (Tooltip).
    /// </summary>
    public enum WindowType
    {
        Main,
        HUD,
        Popup,
        System,
        SystemTop,
        SystemTopNoModal,
        Tooltip
    }
}
