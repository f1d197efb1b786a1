using System.IO;

/// <summary>
/// Level files on disk for the editor. A level is dir/name.json, so an editor pointed at the
/// Resources/MapData folder writes what GameScene loads as "MapData/MapConfig/" + name.
/// </summary>
public static class ResourceManager
{
    private const string sExtension = ".json";

    /// <summary>
    /// Creates the folder (and its parents) if it is not there.
    /// </summary>
    public static void CreateFile(string dir)
    {
        Directory.CreateDirectory(dir);
    }

    /// <summary>
    /// Writes content to dir/name.json, replacing any earlier file.
    /// </summary>
    public static void CreateFile(string dir, string name, string content)
    {
        File.WriteAllText(Path.Combine(dir, name + sExtension), content);
    }

    /// <summary>
    /// The text of dir/name.json, or "" when there is no such file.
    /// </summary>
    public static string LoadFile(string dir, string name)
    {
        string file = Path.Combine(dir, name + sExtension);
        if (!File.Exists(file))
        {
            return "";
        }
        return File.ReadAllText(file);
    }
}
