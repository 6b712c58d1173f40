using iPrint.Common.MVVM.ViewModel;
using iPrintManage.Model;
using System;

namespace iPrintManage.ViewModel
{
    /// <summary>
    /// Page View Model base class
    /// </summary>
    public abstract class PageViewModel : BaseViewModel
    {
        PageId _pageId;

        public PageId PageId
        {
            get { return _pageId; }
        }

        /// <summary>
        /// Page View Model constructor
        /// </summary>
        /// <param name="pageId">Page ID</param>
        public PageViewModel(PageId pageId)
        {
            // The page id is fixed at construction; there is no setter.
            this._pageId = pageId;
            
            // First Page does not have to provide a Move back Action.
            MovePreviousPage = null;
        }


        #region Action for moving the page to next page or previous page
        // Action for moving the page to the next page
        internal Action MoveNextPage;

        // Action for moving page to the previous page
        internal Action MovePreviousPage;

        // Handles user's Exit action
        internal Action DoLogoutPage;

        /// <summary>
        /// Next page operation - Helper method to create next page
        /// </summary>
        protected void MoveToNextPage()
        {
            // Guards against a page whose navigator never assigned the action.
            if (MoveNextPage != null)
            {
                MoveNextPage();
            }
        }

        /// <summary>
        /// Previous page operation - Helper method to create previous page
        /// </summary>
        protected void MoveToPreviousPage()
        {
            // Stays null unless a navigator assigns it, so on a first page this does nothing.
            if (MovePreviousPage != null)
            {
                MovePreviousPage();
            }
        }
        #endregion
    }
}
