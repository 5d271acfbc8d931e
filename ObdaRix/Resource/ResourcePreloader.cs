using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace ObdaRix.Resource
{
    /// <summary>
    /// Utility class that will scan through the complete content folder
    /// loading all resources found there.
    /// 
    /// To keep memory clean, we first fill out a list of everything
    /// that we need to load, and then we load them one tick at a time.
    /// </summary>
    public class ResourcePreloader
    {
        private ContentManager content;
        private List<string> definitions = new List<string>();
        private int currentPosition;

        public float Completion
        {
            // With an empty list this divides zero by zero and gives NaN.
            get { return (float)currentPosition / (float)definitions.Count; }
        }

        public bool Complete
        {
            get;
            private set;
        }

        public ResourcePreloader(ContentManager _content)
        {
            content = _content;
            Complete = false;
        }

        /// <summary>
        /// Initialize and start filling our definition list.
        /// </summary>
        public void Initialize()
        {
            AddAllInDirectory("", definitions);
        }
        
        private void AddAllInDirectory(string directory, List<string> addToList)
        {
            // The root is scanned recursively; only compiled .xnb files are listed, with paths
            // relative to the content root and no extension, which is the form Content.Load
            // expects.
            var info = new DirectoryInfo(content.RootDirectory + "/" + directory);

            if (info.Exists)
            {
                // An empty directory adds no prefix, so top-level assets carry no leading slash.
                string formattedDirectory = directory != null && directory != "" ? directory + "/" : "";

                // first add all files in this directory to this list
                var files = info.GetFiles("*.*");
                foreach (FileInfo file in files)
                {
                    if( Path.GetExtension(file.Name) == ".xnb")
                        addToList.Add(formattedDirectory + Path.GetFileNameWithoutExtension(file.Name));
                }

                // next add all files in the subdirectory
                var folders = info.GetDirectories();
                foreach (DirectoryInfo folder in folders)
                {
                    AddAllInDirectory(formattedDirectory + folder.Name, addToList);
                }
            }

            Complete = false;
        }

        /// <summary>
        /// Load the next resource in the directory listing.
        /// </summary>
        /// <returns>Returns true if there are more resources to load.</returns>
        public bool LoadNext()
        {
            if (currentPosition < definitions.Count)
            {
                string assetName = definitions[currentPosition];
                // Assets are loaded as object, so any content type is accepted; the content
                // manager caches them for later typed loads.
                content.Load<object>(assetName);
                currentPosition++;

                return true;
            }

            // Complete becomes true only on the first call that finds nothing left to load, not on
            // the call that loads the last item.
            Complete = true;
            return false;
        }

        public void ClearDefinitions()
        {
            definitions.Clear();
            currentPosition = 0;
        }

        public void Append(List<string> _definitions)
        {
            definitions.AddRange(_definitions);
        }
    }
}
