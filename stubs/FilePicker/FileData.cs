// Stand-in for Plugin.FilePicker's FileData: the chosen file's name, path and bytes.
using System;
using System.IO;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData : IDisposable
    {
        public FileData(string filePath)
        {
            FilePath = filePath;
            FileName = Path.GetFileName(filePath);
            DataArray = File.ReadAllBytes(filePath);
        }

        public byte[] DataArray { get; private set; }

        public string FileName { get; set; }

        public string FilePath { get; }

        public void Dispose()
        {
            DataArray = null;
        }
    }
}
