/*
 * Sets up one single-file picker for image files that starts in the Pictures library in thumbnail
 * view, and ties it to the main window handle taken from the Ioc container. PickFileAsync shows
 * the picker and returns the chosen file.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using CommunityToolkit.Mvvm.DependencyInjection;
using WinRT.Interop;
using Microsoft.WIC.DeskMan.Common.Interfaces;

namespace Microsoft.WIC.DeskMan.Common.Services
{
    public class FileOpenPickerService
    {
        private readonly FileOpenPicker _openPicker;
        public FileOpenPickerService()
        {
            // GetRequiredService throws if no IBaseWindow is registered, so the container must be
            // configured before this service is built.
            var baseWindow = Ioc.Default.GetRequiredService<IBaseWindow>();
            _openPicker = new FileOpenPicker
            {
                ViewMode = PickerViewMode.Thumbnail,
                SuggestedStartLocation = PickerLocationId.PicturesLibrary
            };
            (new List<string>(
                new string[] {
                    ".jpg", ".jpeg", ".bmp", ".dib", ".png", ".jfif", ".jpe", ".gif",
                    ".tif", ".tiff", ".wdp", ".heic", ".heif", ".heics", ".heifs", ".avci",
                    ".avcs", ".avif", ".avifs"
                }
            )).ForEach(x => _openPicker.FileTypeFilter.Add(x));
            // A picker in a desktop app needs an owner window handle before it is shown, and
            // without one PickSingleFileAsync fails.
            InitializeWithWindow.Initialize(_openPicker, baseWindow.Hwnd);
        }
        /// <summary>
        /// The result is null when the user cancels the picker.
        /// </summary>
        public async Task<StorageFile> PickFileAsync() => await _openPicker.PickSingleFileAsync();
    }
}
