using iPrintManage.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace iPrintManage.ViewModel
{
    /// <summary>
    /// Navigator class
    /// </summary>
    public class NavigatorBaseViewModel : iPrint.Common.MVVM.ViewModel.BaseViewModel
    {
        /// <summary>
        /// Built on first read of Pages and rebuilt by DoLogoutApp and CreatePage(0), so it always
        /// holds only the welcome page.
        /// </summary>
        ReadOnlyCollection<PageViewModel> _pages;
        public ReadOnlyCollection<PageViewModel> Pages 
        {
            get
            {
                if (_pages == null)
                {
                    // Lazily create the child pages
                    CreatePages();
                }

                return _pages;
            }
        }

        PageViewModel _currentPage;

        /// <summary>
        /// Setting this raises change notification so the bound view swaps to the new page.
        /// </summary>
        public PageViewModel CurrentPage
        {
            get 
            { 
                return _currentPage;
            }
            set 
            {
                _currentPage = value; 
                OnPropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// Returns -1 when no page is current; a page other than the welcome page is not in
        /// Pages, so IndexOf also gives -1 for it.
        /// </summary>
        private int CurrentPageIndex
        {
            get
            {
                if (this.CurrentPage == null)
                    return -1;

                return this.Pages.IndexOf(this.CurrentPage);
            }
        }

        public NavigatorBaseViewModel()
        {
            // Reading Pages here triggers CreatePages, so Pages[0] is the welcome page.
            CurrentPage = Pages[0];
        }

        /// <summary>
        /// Only the welcome page is kept in Pages; later pages are built on demand by CreatePage.
        /// </summary>
        private void CreatePages()
        {
            List<PageViewModel> pages = new List<PageViewModel>();
            WelcomePageViewModel welcomePage = new WelcomePageViewModel();

            // Handles the MoveNextPage event by creating the next page.
            welcomePage.MoveNextPage = MoveToNextPage;

            // Handles the DoLogoutPage event.
            welcomePage.DoLogoutPage = this.DoLogoutApp;
            pages.Add(welcomePage);

            _pages = new ReadOnlyCollection<PageViewModel>(pages);
        }

        /// <summary>
        /// Returns null for any index other than 0 or 1, which would leave CurrentPage null.
        /// </summary>
        private PageViewModel CreatePage(int pageIndex)
        {
            PageViewModel childPage = null;

            switch (pageIndex)
            {
                case 0:
                    {
                        // A fresh welcome page with its handlers, held in Pages as index 0, so
                        // moving next from it builds page 1.
                        CreatePages();
                        childPage = Pages[0];
                        break;
                    }
                case 1:
                    {
                        iPrintManageMasterPageViewModel masterPage = new iPrintManageMasterPageViewModel();

                        // Handles the MoveNextPage event by creating the next page.
                        masterPage.MoveNextPage = MoveToNextPage;

                        // Handles the user's Logout action which requires navigating the pages from the last to the first.
                        masterPage.DoLogoutPage = this.DoLogoutApp;
                        childPage = masterPage;
                        break;
                    }
            }

            return childPage;
        }

        protected void MoveToPreviousPage()
        {
            if (CurrentPageIndex > 0)
                CurrentPage = Pages[CurrentPageIndex - 1];
        }

        protected void MoveToNextPage()
        {
            // From the welcome page (index 0) this builds page 1. From a page not held in Pages
            // the index is -1, so this builds a fresh welcome page.
            CurrentPage = CreatePage(CurrentPageIndex + 1);
        }

        /// <summary>
        /// Rebuilding Pages drops the old welcome page, so the login fields start empty again.
        /// </summary>
        protected void DoLogoutApp()
        {
            // Recreate Pages to start from Welcome
            CreatePages();

            // Reset CurrentPage to Welcome
            CurrentPage = Pages[0];
        }
    }
}
