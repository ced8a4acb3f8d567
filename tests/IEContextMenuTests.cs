/*
 * Tests IEContextMenu against the real current-user registry under the MenuExt key: listing keys
 * written elsewhere, saving, reading with defaults, updating and deleting entries. xUnit runs the
 * constructor before each test and Dispose after it, so every test starts with MenuExt present and
 * ends with its entry keys removed.
 */
using System;
using AddingEntriesToContextMenu;
using Microsoft.Win32;
using Xunit;

public class IEContextMenuTests : IDisposable
{
    private const string MENU_EXT = @"Software\Microsoft\Internet Explorer\MenuExt\";

    public IEContextMenuTests()
    {
        InternetExplorer.Install();
    }

    public void Dispose()
    {
        // Names every key created or set as a title here; with false, a name that has no key
        // raises no error.
        foreach (var name in new[] { "other program", "add test", "read test", "bare entry", "edit test", "edited title", "delete test", "look up" })
        {
            Registry.CurrentUser.DeleteSubKey(MENU_EXT + name, false);
        }
    }

    private static RegistryKey OpenEntry(string name)
    {
        return Registry.CurrentUser.OpenSubKey(MENU_EXT + name);
    }

    [Fact]
    public void SetMenuKeysListsEntryWrittenByAnotherProgramAndRaisesRefresh()
    {
        var raised = false;
        EventHandler listener = (sender, e) => raised = true;
        IEContextMenu.MenuKeysRefrsh += listener;
        Registry.CurrentUser.CreateSubKey(MENU_EXT + "other program").Dispose();
        IEContextMenu.SetMenuKeys();
        // Removed before the asserts so that a failing assert cannot leave the handler on the
        // static event for other tests.
        IEContextMenu.MenuKeysRefrsh -= listener;
        Assert.Contains("other program", IEContextMenu.MenuKeys);
        Assert.True(raised);
    }

    [Fact]
    public void SaveStoresUrlAsDefaultValueAndDwordsAndListsEntry()
    {
        // DeleteSubKey throws if MenuExt still has subkeys, so this needs earlier entries cleared
        // by Dispose; the key opened below then requires Save to work with MenuExt gone.
        Registry.CurrentUser.DeleteSubKey(MENU_EXT);
        IEContextMenu.SetMenuKeys();
        Assert.Empty(IEContextMenu.MenuKeys);
        new IEContextMenu("add test") { Url = "file:///c:/add.htm", Context = IEContextMenu.Contexts.Images | IEContextMenu.Contexts.Anchor, Flag = true }.Save();
        using (var key = OpenEntry("add test"))
        {
            Assert.Equal("file:///c:/add.htm", key.GetValue(null));
            Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("Contexts"));
            // The test expects Images | Anchor stored as the single DWORD 0x22, and Flag true as
            // 1.
            Assert.Equal(0x22, key.GetValue("Contexts"));
            Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("Flags"));
            Assert.Equal(1, key.GetValue("Flags"));
        }
        Assert.Contains("add test", IEContextMenu.MenuKeys);
    }

    [Fact]
    public void FromRegistryReadsValuesAndDefaultsMissingOnes()
    {
        new IEContextMenu("read test") { Url = "file:///c:/read.htm", Context = IEContextMenu.Contexts.Tables, Flag = true }.Save();
        var menu = IEContextMenu.FromRegistry("read test");
        Assert.Equal("file:///c:/read.htm", menu.Url);
        Assert.Equal(IEContextMenu.Contexts.Tables, menu.Context);
        Assert.True(menu.Flag);

        // Writes only a default value, leaving Contexts and Flags absent, so FromRegistry must
        // supply them.
        using (var key = Registry.CurrentUser.CreateSubKey(MENU_EXT + "bare entry"))
        {
            key.SetValue(null, "file:///c:/bare.htm");
        }
        var bare = IEContextMenu.FromRegistry("bare entry");
        Assert.Equal(IEContextMenu.Contexts.Default, bare.Context);
        Assert.False(bare.Flag);
    }

    [Fact]
    public void SavingAnExistingEntryUpdatesItsKeyAndAddsNone()
    {
        new IEContextMenu("edit test") { Url = "file:///c:/old.htm" }.Save();
        var menu = IEContextMenu.FromRegistry("edit test");
        // Saving the retitled object must keep this count unchanged, and the new URL must be found
        // under the old name.
        var count = IEContextMenu.MenuKeys.Length;
        menu.Title = "edited title";
        menu.Url = "file:///c:/new.htm";
        menu.Save();
        Assert.Equal(count, IEContextMenu.MenuKeys.Length);
        Assert.Equal("file:///c:/new.htm", IEContextMenu.FromRegistry("edit test").Url);
    }

    [Fact]
    public void DeleteRemovesKeyAndListing()
    {
        var menu = new IEContextMenu("delete test") { Url = "file:///c:/delete.htm" };
        menu.Save();
        menu.Delete();
        Assert.Null(OpenEntry("delete test"));
        Assert.DoesNotContain("delete test", IEContextMenu.MenuKeys);
    }

    [Fact]
    public void NewEntrySavedUnderAnotherTitleIsDeletedThroughSameObject()
    {
        // The title differs from the constructor's name; the test expects no look up key to remain
        // after Delete on this object.
        var menu = new IEContextMenu("new entry") { Title = "look up", Url = "file:///c:/lookup.htm" };
        menu.Save();
        menu.Delete();
        Assert.Null(OpenEntry("look up"));
    }
}
