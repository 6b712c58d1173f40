namespace iPrintManage.Localization
{
    /// <summary>
    /// Contains all of the strings that the application will use.
    /// </summary>
    public class iPrintLocalization : Resources
    {
    }
}
