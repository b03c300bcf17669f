/*
 * Supplies map tile images to a plot, trying an in-memory dictionary, then a PNG cache on disk,
 * and otherwise queuing an HTTP download and returning null. A null dictionary value marks a tile
 * as pending, so repeat lookups do not queue it again. Thread-pool tasks take tiles off the shared
 * queue; a downloaded tile is converted to PNG, saved with a sidecar expiry file and stored in the
 * dictionary, and OnRePlot is raised on the UI context. _queue doubles as the lock for changes
 * that span the queue and the dictionary.
 */
using OxyPlot;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Security.AccessControl;
using System.Security.Principal;
using log4net;

namespace Brimeto.Rw.OxyPlotExtensions;

public class HttpTileMapImageProvider
{
    private static readonly ILog Logger = LogManager.GetLogger("HttpTileMapImageProvider");
    // A setting, so that a run can point the tile requests at another server.
    public static string Url { get; set; } = "https://pcmiler.alk.com/apis/rest/v1.0/Service.svc/maptile?authtoken=YOUR_AUTH_TOKEN";

    private readonly MapTileType _mapTileType;
    private readonly string _folderPath;

    /// <summary>
    /// Maps each tile to its loaded image; a null value means a download has been queued but not
    /// finished, so GetImage returns null without queuing again.
    /// </summary>
    private readonly ConcurrentDictionary<TileLocation, OxyImage?> _images = [];
    private readonly ConcurrentQueue<TileLocation> _queue = [];
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Captured UI context; OnRePlot is always raised through it with Send, which blocks the
    /// download task until the handler has run.
    /// </summary>
    private readonly SynchronizationContext _uiSync;

    public event EventHandler<ErrorEventArgs>? OnRePlot;

    /// <summary>
    /// The constructor of the MapTileProvider
    /// </summary>
    /// <param name="uiSynchronizationContext">The UI synchronization context</param>
    /// <param name="folderPath">The folder to save downloaded map tiles</param>
    /// <param name="mapTileType">The viewing style of the map</param>
    public HttpTileMapImageProvider(SynchronizationContext uiSynchronizationContext, string folderPath, MapTileType mapTileType = MapTileType.Default)
    {
        // Satellite and default tiles get separate subfolders, so the same zoom_x_y file name
        // never mixes the two styles.
        _folderPath = mapTileType == MapTileType.Satellite ? Path.Combine(folderPath, "Satellite") :
                                                             Path.Combine(folderPath, "Default");
        if (uiSynchronizationContext == null) throw new ArgumentNullException(nameof(uiSynchronizationContext));
        _uiSync = uiSynchronizationContext;
        // At most eight simultaneous connections to the tile server, and a five-minute timeout per
        // request.
        var httpClientHandler = new HttpClientHandler { MaxConnectionsPerServer = 8 };
        _httpClient = new HttpClient(httpClientHandler) { Timeout = TimeSpan.FromMinutes(5) };
        _httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("CylenixScanOffice");
        _httpClient.DefaultRequestHeaders.Accept.Clear();
        _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("image/png"));
        _mapTileType = mapTileType;
    }

    /// <summary>
    /// Gets the image if it exists in our data structures or downloads it and puts it there if not
    /// </summary>
    /// <param name="x">X coordinate in the Mercator projection</param>
    /// <param name="y">Y coordinate in the Mercator projection</param>
    /// <param name="zoom">Zoom level</param>
    /// <returns>The corresponding MapTile</returns>
    public OxyImage? GetImage(int x, int y, int zoom)
    {
        TileLocation tileLocation = new TileLocation
        {
            X = x,
            Y = y,
            Zoom = zoom
        };

        //Check if it's in the image dictionary
        if (_images.TryGetValue(tileLocation, out OxyImage? mapTile))
        {
            return mapTile;
        }

        //Check if it's in the file system
        string pathToMapTile = Path.Combine(_folderPath, $"{zoom}_{x}_{y}.png");
        // The .txt sidecar next to each PNG holds the expiry time written by DownloadCompleted; a
        // tile without it, or with an unreadable first line, is downloaded again.
        string pathToTxtFile = Path.ChangeExtension(pathToMapTile, "txt");
        if (File.Exists(pathToMapTile) && File.Exists(pathToTxtFile))
        {
            // verify the file is still valid, if not continue with the download
            if (long.TryParse(File.ReadLines(pathToTxtFile).FirstOrDefault(), out var expireDateValue))
            {
                // The sidecar value is a Windows file time, six months after the download was
                // saved; once DateTime.Now passes it the cached file is ignored and a fresh
                // download is queued.
                if (DateTime.FromFileTimeUtc(expireDateValue) > DateTime.Now)
                {
                    using var memoryStream = new MemoryStream();
                    using var fileStream = new FileStream(pathToMapTile, FileMode.Open, FileAccess.Read);
                    fileStream.CopyTo(memoryStream);
                    mapTile = new OxyImage(memoryStream.ToArray());
                    // TryAdd fails when another caller stored this tile between the lookup above
                    // and here, and that case throws instead of returning the image.
                    if (!_images.TryAdd(tileLocation, mapTile))
                    {
                        throw new Exception("GetImage: Could not add image");
                    }

                    return mapTile;
                }
            }
        }

        // Neither the dictionary or filesystem have the tile so queue up a request to get it.
        lock (_queue)
        {
            // Marking the tile pending and enqueuing it under the same lock means
            // DownloadCompleted, which clears both under this lock, never sees one without the
            // other.
            _images[tileLocation] = null;
            _queue.Enqueue(new TileLocation { X = x, Y = y, Zoom = zoom });
        }

        // Each miss starts one download task, but that task dequeues whatever tile is at the head,
        // not necessarily this one.
        _ = Task.Run(BeginDownload);
        return null;
    }

    /// <summary>
    /// Read the queue and request the next tile
    /// </summary>
    private async Task BeginDownload()
    {
        try
        {
            if (_queue.TryDequeue(out var location))
            {
                // For x=3, y=5, zoom=4 this appends &X=3&Y=5&Z=4 to Url, plus &style=satellite for
                // the satellite type.
                var uri = $"{Url}&X={location.X}&Y={location.Y}&Z={location.Zoom}";
                if (_mapTileType == MapTileType.Satellite)
                {
                    uri += "&style=satellite";
                }

                if (string.IsNullOrEmpty(uri))
                {
                    Logger.Error("Uri is null or empty");
                    throw new Exception("Uri is null or empty");
                }

                var cancelToken = CancellationToken.None;
                using var result = await _httpClient.GetAsync(uri, cancelToken).ConfigureAwait(false);
                cancelToken.ThrowIfCancellationRequested();
                // Non-success statuses and exceptions below both end in DownloadFailed, which
                // raises OnRePlot with error args and moves on to the next queued tile.
                if (result is { IsSuccessStatusCode: true })
                {
                    using var bytes = await result.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    await DownloadCompleted(location, bytes).ConfigureAwait(false);
                }
                else
                {
                    await DownloadFailed().ConfigureAwait(false);
                }
            }
        }
        catch (OperationCanceledException)
        {
            Logger.Info("BeginDownload: Operation cancelled");
        }
        catch (Exception exe)
        {
            Logger.Error("BeginDownload Error: ", exe);
            await DownloadFailed().ConfigureAwait(false);
        }
    }

    private async Task DownloadFailed()
    {
        Logger.Error("Failed to download map tile");

        // The event carries ErrorEventArgs wrapping a new exception, which lets handlers tell a
        // failure from the null args raised after a success.
        _uiSync.Send(_ => OnRePlot?.Invoke(this, new ErrorEventArgs(new Exception("Failed to download map tile"))), null);

        // Awaiting BeginDownload here keeps draining the queue on this task after a failed tile.
        if (!_queue.IsEmpty)
        {
            await BeginDownload().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Gets called after the image has been downloaded
    /// </summary>
    /// <param name="tile"> The tile saved as 3 integers</param>
    /// <param name="result"> The stream from the http fetch</param>
    private async Task DownloadCompleted(TileLocation tile, Stream? result)
    {
        if (result == null)
        {
            return;
        }

        Directory.CreateDirectory(_folderPath);

        var pathToMapTile = Path.Combine(_folderPath, $"{tile.Zoom}_{tile.X}_{tile.Y}.png");
        using (var ms = new MemoryStream())
        {
            using var fs = new FileStream(pathToMapTile, FileMode.Create, FileAccess.Write);
            await result.CopyToAsync(ms);
            // Conversion, the dictionary update and the file write share the _queue lock with
            // GetImage's enqueue and the clearing below.
            lock (_queue)
            {
                // Throws for data that is not one of the recognised formats; BeginDownload catches
                // that and calls DownloadFailed.
                var bytes = ConvertImageToPngBytes(ms.ToArray());
                _images[tile] = new OxyImage(bytes);
                var image = System.Drawing.Image.FromStream(new MemoryStream(bytes));
                image.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        var pathToTxtFile = Path.ChangeExtension(pathToMapTile, "txt");
        // The expiry is written as a Windows file time on one line, the format GetImage parses
        // with long.TryParse.
        var expirationDate = GetExpirationDate();
        using (var outputFile = new StreamWriter(pathToTxtFile, append: false))
            await outputFile.WriteLineAsync(expirationDate.ToFileTimeUtc().ToString());

        // Grants Authenticated Users full control over both files, so any signed-in account on the
        // machine can reuse or replace them.
        SetAccessControl(pathToMapTile);
        SetAccessControl(pathToTxtFile);

        lock (_queue)
        {
            // Every tile still waiting loses its pending marker and the queue is emptied, so a
            // later GetImage call for one of them finds no entry and queues it again.
            foreach (var location in _queue)
            {
                _images.TryRemove(location, out var _);
            }

            while (_queue.TryDequeue(out _)) { }
        }

        _uiSync.Send(_ => OnRePlot?.Invoke(this, null), null);

        // The queue was just emptied, so this only continues with tiles GetImage enqueued after
        // the lock was released.
        if (!_queue.IsEmpty)
        {
            // begin next download
            await BeginDownload().ConfigureAwait(false);
        }
    }

    private static void SetAccessControl(string path)
    {
        var fInfo = new FileInfo(path);
        if (!fInfo.Exists)
        {
            Logger.Error("Could not set access control for map tile files");
            return;
        }

        try
        {
            var authUsers = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            var fSecurity = fInfo.GetAccessControl();
            // Only explicit rules are read, inherited ones excluded, and the grant is skipped when
            // an explicit Allow FullControl rule for Authenticated Users already exists.
            var hasAcl = fSecurity.GetAccessRules(true, false, typeof(SecurityIdentifier))
                .OfType<FileSystemAccessRule>()
                .Any(r => r.AccessControlType == AccessControlType.Allow &&
                    r.FileSystemRights == FileSystemRights.FullControl &&
                    r.IdentityReference.Equals(authUsers));

            if (hasAcl)
            {
                return;
            }

            fSecurity.AddAccessRule(
                new FileSystemAccessRule(
                    authUsers,
                    FileSystemRights.FullControl,
                    AccessControlType.Allow));

            fInfo.SetAccessControl(fSecurity);
        }
        catch (Exception)
        {
            // fail silently
            Logger.Error("Could not set access control for map tile files");
        }
    }

    /// <summary>
    /// Recognises the input by its first bytes: the cases labelled bitmap and png are returned
    /// unchanged, jpeg is re-encoded to PNG through System.Drawing, and anything else, null or
    /// shorter than two bytes throws; decoding failures are rethrown wrapped with the same message.
    /// </summary>
    private byte[] ConvertImageToPngBytes(byte[]? bytes)
    {
        try
        {
            if (bytes != null)
            {
                var length = bytes.Length;
                if (length >= 2)
                {
                    switch (bytes[0])
                    {
                        case 66 when bytes[1] == 77:
                            //bitmap
                            return bytes;
                        case 137
                            when length >= 4 && bytes[1] == 80 && bytes[2] == 78 && bytes[3] == 71:
                            //png
                            return bytes;
                        case 255 when bytes[1] == 216:
                            // jpeg
                            using (var memoryStream = new MemoryStream(bytes))
                            using (var memoryStreamPng = new MemoryStream())
                            using (var image = System.Drawing.Image.FromStream(memoryStream))
                            using (var bitmap = new System.Drawing.Bitmap(image))
                            {
                                // Save the image as PNG
                                bitmap.Save(memoryStreamPng, System.Drawing.Imaging.ImageFormat.Png);

                                // Convert the PNG image to a byte array
                                return memoryStreamPng.ToArray();
                            }
                    }
                }
            }
        }
        catch (Exception e)
        {
            throw new Exception("Failed to convert to png bytes", e);
        }

        throw new Exception("Failed to convert to png bytes");
    }

    private static DateTime GetExpirationDate()
    {
        // Cached tiles stay valid for six months from the moment they are saved, counted in local
        // time.
        return DateTime.Now.AddMonths(6);
    }

    //Don't know if I should be using immutable records vs. structs, but I was getting weird lookup errors when the
    //values were mutable.
    private readonly struct TileLocation
    {
        public int X { get; init; }
        public int Y { get; init; }
        public int Zoom { get; init; }

        /// <summary>
        /// Hashing and equality both use all three fields, so two TileLocation values with the same
        /// X, Y and Zoom are the same dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y, Zoom);
        }

        public override bool Equals(object? obj)
        {
            if (obj is not TileLocation loc)
            {
                return false;
            }

            return X == loc.X && Y == loc.Y && Zoom == loc.Zoom;
        }

        public override string ToString()
        {
            return $"{X}, {Y}, {Zoom}";
        }
    }
}
