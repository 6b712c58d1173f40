/*
 * Navigator view model that adds no members of its own.
 */
using iPrintManage.ViewModel;

namespace iPrintManage.ViewModel
{
    public class AppMasterViewModel : NavigatorBaseViewModel
    {
        public AppMasterViewModel() : base() 
        {
        }
    }
}
