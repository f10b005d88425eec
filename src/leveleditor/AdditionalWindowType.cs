namespace ni.leveleditor
{
    /// <summary>
    /// The side window the level editor shows. Stored as an int in the editor config, where -1
    /// means "none saved", so every value is 0 or more.
    /// </summary>
    public enum AdditionalWindowType
    {
        NONE = 0,
        PROPERTIES = 1,
        LAYERS = 2,
        GLOBALS = 3
    }
}
