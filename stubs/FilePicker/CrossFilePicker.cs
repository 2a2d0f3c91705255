// Stand-in for Plugin.FilePicker (the registry here serves no Xamarin.Plugin.FilePicker): the phone's
// file chooser. The file that the user chooses is set in ChosenPath; PickFile reads its real bytes,
// and answers null when the chooser was closed without a choice.
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public class CrossFilePicker
    {
        public static CrossFilePicker Current { get; } = new CrossFilePicker();

        /// <summary>
        /// The path of the file that the user chooses in the next chooser; null cancels it.
        /// </summary>
        public string ChosenPath { get; set; }

        public Task<FileData> PickFile()
        {
            var path = ChosenPath;
            ChosenPath = null;
            return Task.FromResult(path == null ? null : new FileData(path));
        }
    }
}
