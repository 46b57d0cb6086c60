/*
 * Navigation helpers that keep a page type from showing twice in a row and jump back to an earlier
 * page instead of stacking a new one. Pages are matched by type, and a NavigationPage is matched
 * by the type of its root page. PushSingleAsync and PushModalSingleAsync skip the push when the
 * top of the stack already shows that type. StackFindIndex finds the last matching page, and
 * OpenExistingOrPushSingleAsync and OpenExisting trim the pages above it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Work
{
    public static class FormsExtensions
    {
        public static async Task PushSingleAsync(this INavigation nav, Page page, bool animated = true)
        {
            if (nav.NavigationStack.Count > 0)
            {
                Type lastStackPageType = nav.NavigationStack[nav.NavigationStack.Count - 1].GetType();
                Type pageType = page.GetType();
                if (lastStackPageType == typeof(NavigationPage))
                {
                    // Unwrapping means a wrapped page and a bare page of the same type count as
                    // duplicates; a null root compares as null.
                    lastStackPageType = ((NavigationPage)nav.NavigationStack[nav.NavigationStack.Count - 1]).RootPage?.GetType();
                }
                if (pageType == typeof(NavigationPage))
                    pageType = ((NavigationPage)page).RootPage?.GetType();

                if (pageType == lastStackPageType)
                    return; //if is the same a PushAsync - do nothing
            }
            await nav.PushAsync(page, animated);
        }

        /// <summary>
        /// Compares against the top of the modal stack before pushing modally.
        /// </summary>
        public static async Task PushModalSingleAsync(this INavigation nav, Page page)
        {
            // With no modal page open the push goes ahead unchecked.
            if (nav.ModalStack.Count > 0)
            {
                Type lastStackPageType = nav.ModalStack[nav.ModalStack.Count - 1].GetType();
                Type pageType = page.GetType();
                if (lastStackPageType == typeof(NavigationPage))
                {
                    lastStackPageType = ((NavigationPage)nav.ModalStack[nav.ModalStack.Count - 1]).RootPage?.GetType();
                }
                if (pageType == typeof(NavigationPage))
                    pageType = ((NavigationPage)page).RootPage?.GetType();

                if (pageType == lastStackPageType)
                    return; //if is the same a PushAsync - do nothing
            }
            await nav.PushModalAsync(page);
        }


        public static int? StackFindIndex(this INavigation nav, Page page)
        {
            Type pageType = page.GetType();
            int? foundIndex = null;

            // The scan does not stop at a match, so when a type occurs more than once the highest
            // index wins.
            for (int i = 0; i < nav.NavigationStack.Count; i++)
            {
                Type stackPageType = nav.NavigationStack[i].GetType();
                if (stackPageType == typeof(NavigationPage))
                {
                    stackPageType = ((NavigationPage)nav.NavigationStack[i]).RootPage?.GetType();
                }
                if (pageType == typeof(NavigationPage))
                    pageType = ((NavigationPage)page).RootPage?.GetType();

                if (pageType == stackPageType)
                {
                    foundIndex = i; // last one found
                }
            }
            return foundIndex;
        }

        public static async Task OpenExistingOrPushSingleAsync(this INavigation nav, Page page)
        {
            var pageIndex = StackFindIndex(nav, page);
            if (pageIndex != null)
            {
                // e.g. a stack of 5 with the match at index 2 leaves 2 pages above it: the loop
                // removes one and the pop removes the other.
                int pagesToRemove = nav.NavigationStack.Count - (((int)pageIndex) + 1);
                // Removes all but one of them, then the pop removes the last, so the matched page
                // becomes the top. With nothing above it, the matched page is already shown.
                for (int i = 0; i < pagesToRemove - 1; i++) // remove all the pages after the found one
                {
                    Page p = nav.NavigationStack[nav.NavigationStack.Count - 1];
                    nav.RemovePage(p);
                }
                if (pagesToRemove > 0)
                    await nav.PopAsync(false); // Pop the page at the end without animation
            }
            else
            {
                // Reached only when no stacked page matches the type.
                await nav.PushSingleAsync(page);
            }
        }

        public static bool OpenExisting(this INavigation nav, Page page)
        {
            var pageIndex = StackFindIndex(nav, page);
            if (pageIndex != null)
            {
                try
                {
                    // Removes pages from the top down without animation, leaving the matched page
                    // on top; any exception is swallowed and true is still returned, while no
                    // match gives false and nothing is pushed.
                    for (int i = nav.NavigationStack.Count - 1; i > (int)pageIndex; i--) // remove all the pages after the found one
                    {
                        Page p = nav.NavigationStack[i];
                        nav.RemovePage(p);
                    }
                }
                catch (Exception)
                {

                }
                return true;
            }
            else
                return false;
        }

        public static async Task RemovesPagesToRoot(this INavigation nav)
        {
            // Pops each page above the root one at a time, awaiting each so the next pop sees the
            // updated stack; a stack of zero or one page is left alone.
            if (nav.NavigationStack.Count < 1)
                return;
            int pagesToRemove = nav.NavigationStack.Count - 1;
            for (int i = 0; i < pagesToRemove; i++)
            {
                await nav.PopAsync(false); 
            }
        }

    }
}
