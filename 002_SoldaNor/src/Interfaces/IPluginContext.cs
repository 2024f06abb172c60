namespace SoldaNor
{
    /// <summary>
    /// What a plugin gets to act on.
    /// </summary>
    public interface IPluginContext
    {
        SoldaNor.DerivedControls.SQLEditorControl Editor { get; }

        int TabWidth { get; }
    }
}
