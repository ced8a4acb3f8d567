// Stand-in for Internet Explorer, the host program that reads these entries and is not on these
// machines: it only creates the MenuExt key that Internet Explorer's install creates.
namespace AddingEntriesToContextMenu
{
    public static class InternetExplorer
    {
        public static void Install()
        {
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\MenuExt").Dispose();
        }
    }
}
