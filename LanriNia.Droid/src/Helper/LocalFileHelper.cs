/*
 * Turns a bare file name into a full path under the app's local application data folder, without
 * creating or checking the file.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LanriNia.Helper;
using System.IO;
using Android.OS;

namespace LanriNia.Droid.Helper
{
    public class LocalFileHelper : ILocalFileHelper
    {
        public LocalFileHelper()
        {
        }

        public string GetLocalFilePath(string fileName)
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            // If fileName is already a rooted path, Path.Combine returns it unchanged and drops
            // the folder.
            return System.IO.Path.Combine(path, fileName);
        }
    }
}
