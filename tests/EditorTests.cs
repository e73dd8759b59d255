/*
 * Copies the game's Resources tree into Application.dataPath and points Resources.Root at the
 * copy. The SpellDataXML editor then adds an entry, sets it to WarCry and writes it out, and
 * SpellDataManager reloads and is expected to hold six spells including WarCry. The finally block
 * restores Root, so the following code reads the original data even when an assertion fails.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests
{
    // The editor writes under Application.dataPath (the test's folder); Resources reads a copy there.
    [Fact]
    public void SpellEditorWritesANewEntryThatTheGameLoads()
    {
        using var play = new Play();
        string root = Resources.Root;
        string copy = Path.Combine(Application.dataPath, "GameData", "Resources");
        foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(copy, Path.GetRelativePath(root, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            // File.Copy is called without overwrite, so it throws if the destination already holds
            // these files.
            File.Copy(file, to);
        }
        Resources.Root = copy;
        try
        {
            var editor = new GameObject("Editor").AddComponent<SpellDataXML>();
            editor.LoadXML();
            editor.AddNewData();
            // The index ^1 selects the entry that AddNewData appended, which is the last one.
            editor.Data[^1].SpellID = SkillID.WarCry;
            editor.CreateXML();
            SpellDataManager.LoadData();
            Assert.Equal(6, SpellDataManager.Data.Count);
            Assert.True(SpellDataManager.Data.ContainsKey(SkillID.WarCry));
        }
        finally
        {
            Resources.Root = root;
        }
    }
}
