/*
 * Resolves a name against the application's base directory into a full path; a rooted name
 * overrides the base and is only normalized.
 */
using System;
using System.IO;

namespace RenmeVan
{
    public static class FileSystem
    {
        public static string GetAbsolutePath(string name)
        {
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name));
        }
    }
}
