/*
 * Maps language directories on disk to in-memory byte streams for each language and group. The
 * constructors resolve or create each root directory, and FetchStructure registers every language
 * subdirectory and each .lvb file name in it without loading data. GetGroup reads one root's file
 * for a group, appends its bytes to what earlier reads loaded and returns the combined bytes.
 * AddGroup replaces a group in memory and writes it to a file under every root.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Lang
{
    public class FileLvBinaryArchive : LvBinaryArchive
    {
        public const string Extension = "lvb"; //Extention of all the language files.
        /// <summary>
        /// Language name, then group name, to that group's bytes; a null stream means the group was
        /// found on disk but not yet read.
        /// </summary>
        private Dictionary<string, Dictionary<string, MemoryStream>> archive = new Dictionary<string,Dictionary<string,MemoryStream>>();
        private string[] paths;
        public string[] Paths { get { return paths; } }

        /// <summary>
        /// When set, missing root and language directories are created instead of raising an
        /// exception.
        /// </summary>
        private bool create;

        public FileLvBinaryArchive(string[] dirs, bool create = false)
        {
            this.create = create;
            paths = new string[dirs.Length];

            //First get the paths.
            for (int i = 0; i < dirs.Length; ++i)
            {
				string path;
				// Relative entries are taken under Application.dataPath; rooted ones are used
				// unchanged.
				if (Path.IsPathRooted(dirs[i])) {
					path = dirs[i];
				}
				else {
					path = Application.dataPath + "/" + dirs[i];
				}
                if (!Directory.Exists(path) && create)
                {
                    Directory.CreateDirectory(path);
                }

                // With create false, a missing directory ends construction with an IOException
                // before later entries are examined.
                if (!Directory.Exists(path)) throw new IOException("Directory " + path + "doesn't exists and couldn't get created");

                paths[i] = path;

                //Read in the groups
                FetchStructure(path);
            }
        }

        public FileLvBinaryArchive(string dir, bool create = false)
        {
            this.create = create;

            // Unlike the array constructor, dir is used as given (not resolved against dataPath).
            paths = new string[] { dir };

            if (!Directory.Exists(dir) && create)
            {
                Directory.CreateDirectory(dir);
            }

            if (!Directory.Exists(dir)) throw new IOException("Direcory " + dir + "doesn't exists and couldn't get created");

            //Read in the groups
            FetchStructure(dir);
        }

        /// <summary>
        /// Checks the initial structure so we know what we can pull in and what we have.
        /// </summary>
        /// <param name="path">Directory to fetch.</param>
        private void FetchStructure(string path)
        {
            List<string> langs = new List<string>();

            string[] langDirs = Directory.GetDirectories(path);

            for (int i = 0; i < langDirs.Length; ++i)
            {
                string langDir = langDirs[i];
                // The language key is the subdirectory's name; the same name found under several
                // roots shares one entry.
                string lango = Path.GetFileNameWithoutExtension(langDir);

				DebugLog.DebugLog.Verbose ("Found language: " + lango);
                if (!archive.ContainsKey(lango)) archive.Add(lango, new Dictionary<string, MemoryStream>());

                string[] langGroups = Directory.GetFiles(Path.Combine(path, lango), "*." + Extension);

                for (int x = 0; x < langGroups.Length; ++x)
                {
                    string langGroupPath = langGroups[x];
					string languageGroup = Path.GetFileNameWithoutExtension(langGroupPath);

                    // A group already registered from an earlier root is not added twice, so its
                    // stream is left as it was.
                    if (!archive[lango].ContainsKey(languageGroup))
                    {
					DebugLog.DebugLog.Verbose("Adding language group " + languageGroup);
					archive[lango].Add(languageGroup, null);
                    }
                }
            }

        }

        public override IEnumerable<string> GetPaths()
        {
            return paths;
        }

        public override IEnumerable<string> GetLangs()
        {
            return archive.Keys;
        }

        public override IEnumerable<string> GetGroups( string lang )
        {
            if ( archive.ContainsKey( lang ) )
                return archive[lang].Keys;
            return new List<string>();
        }

        /// <summary>
        /// Returns the stream position, which after ImportFile is where the most recently appended
        /// file starts; the group must have been read, since an unread group holds a null stream.
        /// </summary>
        public override int GetGroupReadPos(string lang, string group)
        {
            return (int)archive[lang][group].Position;
        }

        /// <summary>
        /// Returns null for an unregistered language or group; otherwise loads the file from the
        /// given root and returns all bytes collected so far.
        /// </summary>
        public override byte[] GetGroup( string path, string lang, string group )
        {
            if ( archive.ContainsKey( lang ) && archive[lang].ContainsKey( group ) )
                return FetchGroup( path, lang, group );
            
            return null;
        }

        public override void AddGroup(string lang, string group, byte[] data, bool replace = false)
        {
            // A group registered by FetchStructure but never read still counts as existing here.
            if ( !replace && archive.ContainsKey( lang ) && archive[lang].ContainsKey( group ) )
                throw new Exception( "Group " + lang + "/" + group + " already exists" );

            if ( !archive.ContainsKey( lang ) )
                archive.Add( lang, new Dictionary<string, MemoryStream>() );

            // The new stream replaces earlier data in memory, and ExportFile then overwrites the
            // group's file in every root with it.
            archive[lang][group] = new MemoryStream( data );
            ExportFile( lang, group );
        }

        private byte[] FetchGroup( string path, string lang, string group )
        {
            ImportFile(path, lang, group);
            // A group whose file is in none of the paths read so far has no data yet.
            if (archive[lang][group] == null) return null;
            // ToArray returns only the bytes written, not the unused end of the internal buffer.
            return archive[lang][group].ToArray();
        }

        private void ImportFile( string path, string lang, string group)
        {
            string filePath = Path.Combine(Path.Combine(path, lang), group + "." + Extension );
            if (File.Exists(filePath))
            {
                Debug.Log("Importing language group from path: " + filePath);
                FileStream f = new FileStream(filePath, FileMode.Open);
                int bufferSize = (int)f.Length;
                byte[] buffer = new byte[bufferSize];
                // A single Read call is expected to return the whole file; a short read throws
                // instead of keeping partial data.
                int r = (int)f.Read(buffer, 0, (int)f.Length);
                f.Close();

                if(r != bufferSize ) throw new IOException("Could not read in entire file " + filePath );

                // Earlier data is copied first and the file's bytes are appended after it: with
                // 100 bytes held and a 40-byte file, the new stream is 140 bytes with Position
                // 100.
                int position = 0;
                MemoryStream s = new MemoryStream();
                if (archive[lang][group] != null)
                {
                    Debug.Log("Group " + group + " already exists for lang " + lang + " so we are adding to it");
                    archive[lang][group].WriteTo(s);
                    position = (int)archive[lang][group].Length;
                }

                s.Write(buffer, 0, buffer.Length);
                s.Position = position; // Start at the point where we ended.
                archive[lang][group] = s;
            }

            else
            {
                // A missing file is only logged and the group's stream stays unchanged.
                Debug.Log("Path '" + filePath + "' could not be found.");
            }
        }

        private void ExportFile(string lang, string group)
        {
            foreach (string path in paths)
            {
                //Ensure the language is there.
                if (!Directory.Exists(Path.Combine(path, lang)) && create)
                    Directory.CreateDirectory(Path.Combine(path, lang));

                // Without create, a language directory missing under any root throws, after
                // earlier roots in the list have already been written.
                if (!Directory.Exists(Path.Combine(path, lang)))
                    throw new Exception("Directory " + Path.Combine(path, lang) + " doesn't exists");

                string groupPath = Path.Combine(Path.Combine(path, lang), group + "." + Extension);

                DebugLog.DebugLog.Debug("Writing lv file: " + groupPath );

                // FileMode.Create truncates an existing file, and WriteTo copies the whole stream
                // regardless of its Position.
                FileStream stream = new FileStream(groupPath, FileMode.Create);
                archive[lang][group].WriteTo(stream);

                stream.Close();
            }
        }
    }
}
