/*
 * Describes a file the user picked on Android by URI, and gives shared upload code its name,
 * extension, size and a readable stream. The constructor first tries GetPath to turn the URI into
 * a file-system path, then reads the name and size from that file. If no path is found, it asks
 * the content resolver for the display name and size columns instead. GetPath sorts URIs by
 * document provider and scheme: it reads the MediaStore _data column or, for some content URIs,
 * copies the content into the app cache directory and returns the copy's path. Streams are read
 * straight from the URI through the content resolver.
 */
using System;
using System.IO;
using TellaRa.Services.Singleton;
using TellaRa.Utils.Files;
using TellaRa.ViewModels;
using Java.IO;
using Console = System.Console;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using TellaRa.Models.Common.Api.Files;
using Math = System.Math;
using MediaTypeEnum = TellaRa.Models.Common.Api.Files.Enums.MediaTypeEnum;

namespace TellaRa.Droid.ViewModels.Files
{
    public class AndroidFileModel : IFileViewModel, IMetaDataFileViewModel
    {
        protected string FileNameProp;
        protected ulong FileSizeProp;

        public Uri Uri;
        protected Context Context;
        private Intent _data;

        private string _tempFilePath;

        /// <summary>
        /// GetPath can throw from its provider queries, or copy content into the cache as a side
        /// effect. The media subclass's Create catches such exceptions.
        /// </summary>
        public AndroidFileModel(Uri uri, Context context, Intent data = null)
        {
            Context = context;
            Uri = uri;
            _data = data;

            string path = GetPath(Context, Uri, _data);
            if (!string.IsNullOrEmpty(path))
            {
                var fileInfo = new Java.IO.File(path);

                FileNameProp = fileInfo.Name;
                FileSizeProp = (ulong)fileInfo.Length();
            }
            else
            {
                Tuple<string, ulong> fileInfo = GetFileInfoViaCursor(Context, uri);

                FileNameProp = fileInfo.Item1;
                FileSizeProp = fileInfo.Item2;
            }
        }

        /// <summary>
        /// Reads the first row's _display_name and _size columns from a full-projection query and
        /// closes the cursor; the signed size is cast to ulong.
        /// </summary>
        private static Tuple<string, ulong> GetFileInfoViaCursor(Context context, Uri uri)
        {
            var cursor = context.ContentResolver.Query(uri, null, null, null, null);

            cursor.MoveToFirst();
            var fileInfoName = cursor.GetString(cursor.GetColumnIndex("_display_name"));
            var fileSize = cursor.GetLong(cursor.GetColumnIndex("_size"));
            cursor.Close();

            return new Tuple<string, ulong>(fileInfoName, (ulong)fileSize);
        }

        public string Name => FileNameProp;
        public bool IsSelected { get; set; }

        /// <summary>
        /// Recomputed on every read, so for URIs that GetPath copies, each access copies the
        /// content into the cache again.
        /// </summary>
        public string RealPath => GetPath(Context, Uri, _data);

        /// <summary>
        /// Includes the leading dot, e.g. report.pdf gives .pdf. It is empty when the name is
        /// missing or has no extension.
        /// </summary>
        public string Extension
        {
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return string.Empty;
                }

                return Path.GetExtension(Name);
            }
        }

        /// <summary>
        /// FileSize in MB
        /// </summary>
        public decimal FileSize => (decimal)FileSizeProp / 1048576;
        public ulong FileSizeInBytes => FileSizeProp;

        /// <summary>
        /// The identifier is not used. Any earlier temp file is deleted before a new input stream
        /// is opened on the URI, and the caller owns the returned stream.
        /// </summary>
        public Stream GetStream(string identifier)
        {
            this.CleanUpStream(); // previous stream cleanup
            return Context.ContentResolver.OpenInputStream(Uri);
        }

        public void CleanUpStream()
        {
            CleanUpStream(_tempFilePath);
            _tempFilePath = null;
        }

        /// <summary>
        /// No-op for a null or empty path, or for a file that does not exist.
        /// </summary>
        private static void CleanUpStream(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        public string ValidNameToUpload => Name;
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Copies the URI's content into the cache directory under its display name and returns the
        /// copy's path. Path.GetFileName strips any directory parts, so a display name of a/b.pdf
        /// becomes b.pdf. The names . and .. are refused, which keeps the copy inside the cache
        /// directory.
        /// </summary>
        private static string ResolveDownloadsPath(Context context, Uri uri)
        {
          
            var fileName = Path.GetFileName(GetFileInfoViaCursor(context, uri)?.Item1 ?? string.Empty);
            if (fileName == "." || fileName == "..")
            {
                return null;
            }

            var outputPath = context.CacheDir?.AbsolutePath + "/" + fileName;

            return CopyFileToTempFile(context, uri, outputPath);
        }

        /// <summary>
        /// Deletes any earlier copy at the same path, then copies in 102400-byte chunks until Read
        /// returns 0. Any failure returns null, which GetPath treats as unresolved and then falls
        /// back to the _data column.
        /// </summary>
        private static string CopyFileToTempFile(Context context, Uri uri, string outputPath)
        {
            try
            {
                CleanUpStream(outputPath); // cleaning up previous saved file because it crashed without it even though terminate call was called multiple times
                using (Stream stream = context.ContentResolver.OpenInputStream(uri))
                using (FileOutputStream fileOutputStream = new FileOutputStream(outputPath))
                {
                    byte[] buffer = new byte[1024 * 100];
                    int length;
                    while ((length = stream.Read(buffer)) > 0)
                    {
                        fileOutputStream.Write(buffer, 0, length);
                    }
                }
            }
            catch (Exception e)
            {
                return null;
            }

            return outputPath;
        }

        /**
       * Get a file path from a Uri. This will get the the path for Storage Access
       * Framework Documents, as well as the _data field for the MediaStore and
       * other file-based ContentProviders.<br>
       * <br>
       * Callers should check whether the path is local before assuming it
       * represents a local file.
       * 
       * @param context
       *            The context.
       * @param uri
       *            The Uri to query.
       */
        public static string GetPath(Context context, Uri uri, Intent data)
        {

            // The version check and document-URI test select the Storage Access Framework branch.
            // Document URIs from other providers, or on non-primary volumes, fall through to the
            // scheme checks below.
            if ((int)Build.VERSION.SdkInt >= 19 && DocumentsContract.IsDocumentUri(context, uri))
            {
                if (IsExternalStorageDocument(uri))
                {
                    // External storage ids look like volume:relative path; e.g.
                    // primary:Download/a.pdf becomes the external storage directory plus
                    // /Download/a.pdf.
                    string[] documentId = DocumentsContract.GetDocumentId(uri).Split(':');
                    string type = documentId[0];

                    if ("primary".Equals(type, StringComparison.OrdinalIgnoreCase))
                    {
                        return Android.OS.Environment.ExternalStorageDirectory + "/" + documentId[1];
                    }
                }
                // DownloadsProvider
                else if (IsDownloadsDocument(uri))
                {
                    // A copy is made only when the picking intent carried data; otherwise, or if
                    // the copy fails, the _data column is queried.
                    if (data?.Data != null)
                    {
                        var resolvedPath = ResolveDownloadsPath(context, uri);
                        if (!string.IsNullOrEmpty(resolvedPath))
                        {
                            return resolvedPath;
                        }
                    }

                    return GetDataColumn(context, uri, null, null);
                }
                // MediaProvider
                else if (IsMediaDocument(uri))
                {
                    // Media ids look like type:row id; e.g. image:42 queries the image collection
                    // with _id=42 for its _data path. Document ids query the original URI instead.
                    string[] documentId = DocumentsContract.GetDocumentId(uri).Split(':');
                    string type = documentId[0];

                    Uri contentUri = null;
                    if ("image".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Audio.Media.ExternalContentUri;
                    }
                    else if ("document".Equals(type))
                    {
                        return GetDataColumn(context, uri, null, null);
                    }


                    string selection = "_id=?";
                    string[] selectionArgs = new string[]
                    {
                    documentId[1]
                    };

                    return GetDataColumn(context, contentUri, selection, selectionArgs);
                }
            }

            // MediaStore (and general)
            if ("content".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {

                // Return the remote address
                if (IsGooglePhotosUri(uri))
                {
                    // For Google Photos content, the last path segment is returned as it is.
                    return uri.LastPathSegment;
                }

                // Uses the same copy-then-fallback order as the Downloads branch, here for other
                // content URIs.
                if (data?.Data != null)
                {
                    var resolvedPath = ResolveDownloadsPath(context, uri);
                    if (!string.IsNullOrEmpty(resolvedPath))
                    {
                        return resolvedPath;
                    }
                }

                return GetDataColumn(context, uri, null, null);
            }
            // File
            else if ("file".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return uri.Path;
            }

            // Any other scheme yields null, which makes the constructor use the cursor lookup.
            return null;
        }

        /// <summary>
        /// Grants this app read access to the URI; any exception is ignored, so the query still
        /// goes ahead.
        /// </summary>
        private static void GrantReadPermissions(Context context, Uri uri)
        {
            if (context == null || uri == null)
            {
                return;
            }

            try
            {
                context.GrantUriPermission(context.PackageName, uri, ActivityFlags.GrantReadUriPermission);
            }
            catch (Exception)
            {
            }
        }

        /**
         * Get the value of the data column for this Uri. This is useful for
         * MediaStore Uris, and other file-based ContentProviders.
         * 
         * @param context
         *            The context.
         * @param uri
         *            The Uri to query.
         * @param selection
         *            (Optional) Filter used in the query.
         * @param selectionArgs
         *            (Optional) Selection arguments used in the query.
         */
        private static string GetDataColumn(Context context, Uri uri,
            string selection, string[] selectionArgs)
        {
            // Queries only the _data column and returns the first row's value, or null when the
            // cursor is null or empty. Query exceptions propagate, but the cursor is always
            // closed.
            ICursor cursor = null;
            string column = "_data";
            string[] projection =
            {
            column
        };

            try
            {
                GrantReadPermissions(context, uri);
                cursor = context.ContentResolver?.Query(uri, projection, selection, selectionArgs, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    int columnIndex = cursor.GetColumnIndexOrThrow(column);
                    return cursor.GetString(columnIndex);
                }
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
            return null;
        }

        /**
         * @param uri
         *            The Uri to check.
         * @return Whether the Uri authority is ExternalStorageProvider.
         */
        private static bool IsExternalStorageDocument(Uri uri)
        {
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }

        /**
         * @param uri
         *            The Uri to check.
         * @return Whether the Uri authority is DownloadsProvider.
         */
        private static bool IsDownloadsDocument(Uri uri)
        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }

        /**
         * @param uri
         *            The Uri to check.
         * @return Whether the Uri authority is MediaProvider.
         */
        private static bool IsMediaDocument(Uri uri)
        {
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }

        /**
         * @param uri
         *            The Uri to check.
         * @return Whether the Uri authority is Google Photos.
         */
        private static bool IsGooglePhotosUri(Uri uri)
        {
            return "com.google.android.apps.photos.content".Equals(uri.Authority);
        }

        public static IFileViewModel SelectFileModel(FileConnectionResult file, Context context)
        {
            if (file == null)
            {
                return null;
            }
            if (FileManager.Instance.CheckIfFileIsMediaFormats(file.Extension))
            {
                return AndroidMediaFileModel.Create(Uri.FromFile(new Java.IO.File(file.FilePath)), context);
            }

            return new AndroidFileModel(Uri.FromFile(new Java.IO.File(file.FilePath)), context);
        }

    }
}
