/*
 * Registers two context-menu entries, reads one back and changes its URL, contexts and flag, saves
 * and prints it again, and then deletes both entries. The MenuExt key is created first, and a
 * handler that prints MenuKeys is attached before any Save.
 */
using System;
using AddingEntriesToContextMenu;

public static class Program
{
    public static void Main()
    {
        InternetExplorer.Install();
        IEContextMenu.MenuKeysRefrsh += (sender, e) => Console.WriteLine("MenuKeys: " + string.Join(", ", IEContextMenu.MenuKeys));

        new IEContextMenu("search") { Url = "file:///c:/menu/search.htm", Context = IEContextMenu.Contexts.TextSelection, Flag = true }.Save();
        new IEContextMenu("open link") { Url = "file:///c:/menu/open.htm", Context = IEContextMenu.Contexts.Anchor }.Save();

        var menu = IEContextMenu.FromRegistry("search");
        Print(menu);
        menu.Url = "file:///c:/menu/find.htm";
        // Contexts is combined with | as a flag set, so one entry can cover several contexts.
        menu.Context = IEContextMenu.Contexts.Default | IEContextMenu.Contexts.Images;
        menu.Flag = false;
        menu.Save();
        Print(IEContextMenu.FromRegistry("search"));

        // The object read back earlier can delete its own key without another lookup.
        menu.Delete();
        IEContextMenu.FromRegistry("open link").Delete();
    }

    private static void Print(IEContextMenu menu)
    {
        Console.WriteLine("{0}: {1}, {2}, flag {3}", menu, menu.Url, menu.Context, menu.Flag);
    }
}
