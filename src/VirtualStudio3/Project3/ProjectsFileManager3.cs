using System.IO;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Project3
{
    /// <summary>
    /// Reads and writes projectInfo.json in a project folder. Paths in the file are relative to
    /// the folder; empty ones mean the default subfolders.
    /// </summary>
    public abstract class ProjectsFileManager3
    {
        private const string _infoFileName = "projectInfo.json";

        /// <summary>
        /// A folder without an info file opens as a new project named after the folder. A project
        /// without versions gets a first one, whose file is written by the first save.
        /// </summary>
        public static ProjectInfo3 LoadProjectInfo(string folder)
        {
            string infoFile = Path.Combine(folder, _infoFileName);
            ProjectInfo3 info = File.Exists(infoFile)
                ? (ProjectInfo3) Serializer.Deserialize(typeof(ProjectInfo3), File.ReadAllText(infoFile))
                : new ProjectInfo3 { uid = Helpers3.CreateUid(), name = Path.GetFileName(Path.TrimEndingDirectorySeparator(folder)) };

            info.path = folder;
            info.versionsPath = ResolvePath(folder, info.versionsPath, "Versions");
            info.mediaPath = ResolvePath(folder, info.mediaPath, "Media");
            info.iconsPath = ResolvePath(folder, info.iconsPath, "Icons");
            info.autoSavePath = ResolvePath(folder, info.autoSavePath, "AutoSave");

            if (info.projectVersions.Count == 0)
                info.projectVersions.Add(new ProjectVersion { name = "Version 1", fileName = "version1.json" });

            return info;
        }

        /// <summary>
        /// Writes into info.path with the paths relative to it; info itself is not changed.
        /// </summary>
        public static void SaveProjectInfo(ProjectInfo3 info)
        {
            var stored = (ProjectInfo3) Serializer.Deserialize(typeof(ProjectInfo3), Serializer.Serialize(typeof(ProjectInfo3), info, false));
            stored.path = "";
            stored.versionsPath = Path.GetRelativePath(info.path, info.versionsPath);
            stored.mediaPath = Path.GetRelativePath(info.path, info.mediaPath);
            stored.iconsPath = Path.GetRelativePath(info.path, info.iconsPath);
            stored.autoSavePath = Path.GetRelativePath(info.path, info.autoSavePath);

            File.WriteAllText(Path.Combine(info.path, _infoFileName), Serializer.Serialize(typeof(ProjectInfo3), stored, true));
        }

        /// <summary>
        /// The folder is created if missing, so files can be written there.
        /// </summary>
        private static string ResolvePath(string folder, string path, string defaultSubfolder)
        {
            string fullPath = Path.Combine(folder, string.IsNullOrEmpty(path) ? defaultSubfolder : path);
            Directory.CreateDirectory(fullPath);
            return fullPath;
        }
    }
}
