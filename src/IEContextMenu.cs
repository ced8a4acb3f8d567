/*
 * Reads, writes and deletes Internet Explorer context menu entries, each stored as a subkey under
 * the current user's MenuExt registry key. An entry's default value holds its Url, and the entry
 * also has integer Contexts and Flags values. The static constructor loads a static cache of
 * subkey names, and Save and Delete reload it. Each reload raises MenuKeysRefrsh so listeners can
 * refresh. Save checks that cache to decide whether to open an existing subkey or create a new
 * one.
 */
using System;
using System.Linq;

namespace AddingEntriesToContextMenu
{
    public class IEContextMenu
    {
        private const string MENU_EXT = @"Software\Microsoft\Internet Explorer\MenuExt";

        /// <summary>
        /// Values are bit masks combined with OR; for example, Images | Anchor is 0x22, which is
        /// stored as the Contexts integer.
        /// </summary>
        [Flags]
        public enum Contexts
        {
            Default = 0x1,
            Images = 0x2,
            Controls = 0x4,
            Tables = 0x8,
            TextSelection = 0x10,
            Anchor = 0x20
        }

        /// <summary>
        /// Raised with a null sender after every reload of MenuKeys.
        /// </summary>
        public static event EventHandler MenuKeysRefrsh;

        protected static void OnMenuKeysRefrsh()
        {

            if (MenuKeysRefrsh != null)
            {
                MenuKeysRefrsh(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The registry subkey name; only GetRegistryKey changes it after construction.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        public string Title
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }

        public Contexts Context
        {
            get;
            set;
        }

        public bool Flag
        {
            get;
            set;
        }

        public static string[] MenuKeys
        {
            get { return m_MenuKeys; }
            set { m_MenuKeys = value; }
        }

        public IEContextMenu(string name)
        {
            Name = name;
            Title = name;
        }

        static IEContextMenu()
        {
            SetMenuKeys();
        }
        /// <summary>
        /// Creates MenuExt if it is absent, then reloads MenuKeys afterwards so that a newly
        /// created subkey appears in the cache.
        /// </summary>
        public void Save()
        {
            using (var menuRegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(MENU_EXT))
            {
                using (var key = GetRegistryKey(menuRegistryKey))
                {
                    key.SetValue(null, Url);
                    key.SetValue("Contexts", (int)Context);
                    // True is stored as 1 and false as 0.
                    key.SetValue("Flags", Flag ? 1 : 0);
                }
            }

            SetMenuKeys();
        }

        public void Delete()
        {
            using (var menuRegistryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(MENU_EXT, writable: true))
            {
                menuRegistryKey.DeleteSubKey(Name);
            }
            SetMenuKeys();
        }
        private Microsoft.Win32.RegistryKey GetRegistryKey(Microsoft.Win32.RegistryKey menuRegistryKey)
        {
            if (MenuKeys.Contains(Name))
            {
                return menuRegistryKey.OpenSubKey(Name, true);
            }
            // Not in MenuKeys: a new entry's subkey is created under its Title, and Name then names
            // that key, so Delete and FromRegistry reach it.
            Name = Title;
            return menuRegistryKey.CreateSubKey(Title);
        }
        /// <summary>
        /// Returns Title, for example when an entry is shown in a list.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// A missing Flags value defaults to 0, which reads back as false.
        /// </summary>
        public static IEContextMenu FromRegistry(string name)
        {
            var menu = new IEContextMenu(name);

            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(string.Format(@"{0}\{1}", MENU_EXT, name)))
            {
                menu.Url = key.GetValue(null).ToString();
                menu.Flag = Convert.ToBoolean(key.GetValue("Flags", 0));
                // The stored integer is cast back to the enum; a missing value falls back to
                // Default.
                menu.Context = (IEContextMenu.Contexts)key.GetValue("Contexts", Contexts.Default);
            }

            return menu;
        }
        /// <summary>
        /// When MenuExt does not exist, MenuKeys becomes an empty array rather than null, so the
        /// Contains check in GetRegistryKey still works.
        /// </summary>
        public static void SetMenuKeys()
        {
            using (var menuRegistryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(MENU_EXT))
            {
                MenuKeys = menuRegistryKey == null ? new string[0] : menuRegistryKey.GetSubKeyNames();
            }

            OnMenuKeysRefrsh();
        }
        private static string[] m_MenuKeys;
    }

}
