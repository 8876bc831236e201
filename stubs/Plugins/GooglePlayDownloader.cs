// Stand-in for the Google Play expansion-file downloader (a device and store service). The host sets the folder;
// a fetch completes at once by writing the main expansion file there. With no folder there is no file.
using System.IO;

public static class GooglePlayDownloader
{
    public static string expansionFolder;

    public static string GetExpansionFilePath() { return expansionFolder; }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        string strPath = expansionFilePath == null ? null : Path.Combine(expansionFilePath, "main.obb");
        return File.Exists(strPath) ? strPath : null;
    }

    public static void FetchOBB()
    {
        Directory.CreateDirectory(expansionFolder);
        File.WriteAllText(Path.Combine(expansionFolder, "main.obb"), "expansion");
    }
}
