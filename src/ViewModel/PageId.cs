/*
 * Identifies the application's two pages, the welcome page and the master page.
 */
namespace iPrintManage.ViewModel
{
    public enum PageId
    {
        WelcomePage,
        iPrintManageMasterPage
    }
}
