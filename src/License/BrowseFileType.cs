/*
 * Declares BrowseFileType with four file kinds: image, object, license and project.
 */
using System;
using UnityEngine;

namespace License {
    public enum BrowseFileType {
        Image,
        Object,
        License,
        Project
    }
}
