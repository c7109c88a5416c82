/*
 * Serializable records for a project on disk: its identity, folder paths, size and named versions,
 * with lastEditedVersionIndex picking the version the scene init components load.
 */
using System;
using System.Collections.Generic;

namespace VirtualStudio3.Project3
{
    [Serializable]
    public class ProjectInfo3
    {
        public string uid;
        public string name;
        public string info;
        public string path;
        public string versionsPath;
        public string mediaPath;
        public string iconsPath;
        public string autoSavePath;
        public float projectGigaBytes;
        public int lastEditedVersionIndex;

        public List<ProjectVersion> projectVersions = new List<ProjectVersion>();
    }

    [Serializable]
    public class ProjectVersion
    {
        public string name;
        public string fileName;
    }

}
