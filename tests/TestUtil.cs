/*
 * Gives each test a fresh engine, cleared game singletons and new data folders. `Reset` nulls the
 * static `s_Instance` of every type in the game assembly that derives directly from `Singleton<>`,
 * so each singleton is built again on first use. It also points `persistentDataPath` and the
 * expansion folder at a unique temp directory. Tests run one at a time because they all share
 * these statics.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine, fresh game singletons and empty data folders for each test.
/// </summary>
public static class TestUtil
{
    public static string Reset()
    {
        Host.Reset();
        // Only direct subclasses of `Singleton<>` match the `BaseType` check.
        foreach (Type t in typeof(Stage).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>)))
        {
            t.BaseType.GetField("s_Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        GooglePlayDownloader.expansionFolder = Path.Combine(dir, "obb");
        return dir;
    }
}
