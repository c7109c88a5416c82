using System.IO;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Media3
{
    public static class MediaImporter3
    {
        public static Texture2D LoadImage(string path)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            return texture;
        }

        /// <summary>
        /// Writes the icon as a PNG with a new uid name into the project's icons folder; a null
        /// icon gives an empty path.
        /// </summary>
        public static string SaveIconAndCreateIconPath(Texture2D icon)
        {
            if (icon == null)
            {
                return "";
            }

            Directory.CreateDirectory(ProjectSystem3.currentProjectInfo.iconsPath);
            string path = Path.Combine(ProjectSystem3.currentProjectInfo.iconsPath, Helpers3.CreateUid() + ".png");
            File.WriteAllBytes(path, icon.EncodeToPNG());
            return path;
        }
    }
}
