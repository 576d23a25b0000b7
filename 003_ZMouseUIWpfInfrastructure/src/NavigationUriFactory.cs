/*
 * Turns a page name into a navigation Uri, relative or absolute, through one private helper that
 * only picks the UriKind; the Uri constructor throws when the string doesn't fit that kind.
 */
using System;

namespace ZMouseUI.WpfInfrastructure
{
    public static class NavigationUriFactory
    {
        public static Uri RelativeUri(string pageName)
        {
            return CreateUri(absolute: false, pageName: pageName);
        }

        public static Uri AbsoluteUri(string pageName)
        {
            return CreateUri(absolute: true, pageName: pageName);
        }

        private static Uri CreateUri(bool absolute, string pageName)
        {
            var uriKind = absolute ? UriKind.Absolute : UriKind.Relative;

            return new Uri(pageName, uriKind);
        }
    }
}
