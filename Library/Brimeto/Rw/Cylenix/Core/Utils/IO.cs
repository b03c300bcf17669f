/*
 * File-system helpers: one creates each missing directory along a path, and the other collects
 * matching files from a directory tree.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Brimeto.Rw.Cylenix.Core.Utils
{
    public static class IO
    {
        public static bool CreatePathRecursive(string path)
        {
            string filename = Path.GetFileName(path);
            string[] path_sections = Path.GetFullPath(path).Split(Path.DirectorySeparatorChar);

            // On Windows, "C:\data\log.txt" splits into "C:", "data" and "log.txt"; the last part
            // matches the file name and is dropped, so "C:\" and "C:\data\" are ensured. A path
            // such as "C:\data\sub" loses "sub" in the same way.
            if (path_sections[path_sections.Length - 1].Equals(filename))
            {    // remove last for file names
                string[] temp = new string[path_sections.Length - 1];
                Array.Copy(path_sections, temp, temp.Length);
                path_sections = temp;
            }

            string current_path = string.Empty;
            foreach (string section in path_sections)
            {
                current_path += section + Path.DirectorySeparatorChar;
                if (!Directory.Exists(current_path))
                    Directory.CreateDirectory(current_path);
            }
            return true;
        }

        public static IEnumerable<string> GetFilesRecursive(string path, string searchPattern)
        {
            List<string> files = new List<string>();
            foreach (string file in Directory.GetFiles(path, searchPattern))
                files.Add(file);
            // The search is depth-first: a directory's own matches come before those of its
            // subdirectories, and the whole tree is read before anything is returned.
            foreach (string folder in Directory.GetDirectories(path))
            {
                foreach (string file in IO.GetFilesRecursive(folder, searchPattern))
                    files.Add(file);
            }
            return files;
        }
    }
}
