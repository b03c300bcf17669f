/*
 * Covers two OxyPlot extensions: applying a theme to a PlotModel, and HttpTileMapImageProvider,
 * which fetches map tiles over HTTP and caches them in a folder. The tile test runs a local
 * HttpListener on a free loopback port in a background thread and points the provider's static Url
 * at it. It then waits for the provider's OnRePlot event before checking the result and the cache
 * file, and finally checks a second provider that reads from that cache.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using Brimeto.Rw.OxyPlotExtensions;
using Brimeto.Rw.OxyPlotExtensions.Themes;
using OxyPlot;
using OxyPlot.Axes;
using Xunit;

namespace Tests.UiPlotPlugin
{
    public class PlotTests
    {
        [Fact]
        public void ApplyThemeColoursModelAxesAndPalette()
        {
            var model = new PlotModel();
            var axis = new LinearAxis();
            model.Axes.Add(axis);
            // A black entry is added so the test can see that ApplyTheme replaces the palette
            // rather than appending to it.
            model.DefaultColors.Add(OxyColors.Black);

            model.ApplyTheme(PlotThemeId.Dark);

            Assert.Equal(BrimetoColors.ColorBrimetoSteelGray, model.Background);
            Assert.Equal(OxyColors.White, model.TextColor);
            Assert.Equal(OxyColors.White, axis.TextColor);
            Assert.Equal(new[] { BrimetoColors.ColorGraph1, BrimetoColors.ColorGraph2, BrimetoColors.ColorGraph3, BrimetoColors.ColorGraph4,
                BrimetoColors.ColorGraph5, BrimetoColors.ColorGraph6, BrimetoColors.ColorGraph7 }, model.DefaultColors);
            // An id outside the defined themes is rejected with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => model.ApplyTheme((PlotThemeId)5));
        }

        // The tile server answers every request with the given status and body.
        [Theory]
        [InlineData(200, true, true)]
        [InlineData(404, true, false)]
        [InlineData(200, false, false)]
        public void TileIsFetchedAndCachedFromTheServer(int status, bool sendPng, bool loaded)
        {
            byte[] png;
            using (var bitmap = new Bitmap(4, 4))
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                png = ms.ToArray();
            }
            // The non-PNG bytes let the third case send a success status with a body that is not
            // an image.
            byte[] body = sendPng ? png : new byte[] { 1, 2, 3 };

            int port = FreePort();
            string requested = null;
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var server = new Thread(() =>
            {
                try
                {
                    // The loop ends when listener.Close in the finally block makes GetContext
                    // throw. The catch swallows that exception so the thread ends quietly.
                    while (true)
                    {
                        var context = listener.GetContext();
                        // Only the first request's query is kept, so a later request cannot
                        // overwrite it.
                        requested = requested ?? context.Request.Url.Query;
                        context.Response.StatusCode = status;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true };
            server.Start();

            string folder = Path.Combine(Path.GetTempPath(), "tiles_" + Guid.NewGuid().ToString("N"));
            HttpTileMapImageProvider.Url = $"http://127.0.0.1:{port}/maptile?authtoken=test";
            try
            {
                var provider = new HttpTileMapImageProvider(new SynchronizationContext(), folder);
                var replot = new ManualResetEventSlim();
                ErrorEventArgs error = null;
                provider.OnRePlot += (s, e) => { error = e; replot.Set(); };

                // With no cached tile, the first GetImage returns null. The fetch finishes later
                // and is reported through OnRePlot, whose argument is null on success.
                Assert.Null(provider.GetImage(3, 5, 7));
                Assert.True(replot.Wait(10000));
                // The tile coordinates 3, 5 and 7 are appended to the configured query as X, Y and
                // Z.
                Assert.Equal("?authtoken=test&X=3&Y=5&Z=7", requested);
                Assert.Equal(loaded, error == null);
                Assert.Equal(loaded, provider.GetImage(3, 5, 7) != null);
                // The cache file name orders them Z_X_Y, giving 7_3_5, under a Default subfolder,
                // and the file exists only for a loaded tile.
                Assert.Equal(loaded, File.Exists(Path.Combine(folder, "Default", "7_3_5.txt")));

                // A new provider finds the tile in the folder without asking the server.
                if (loaded)
                    Assert.Equal(4, new HttpTileMapImageProvider(new SynchronizationContext(), folder).GetImage(3, 5, 7).Width);
            }
            finally
            {
                listener.Close();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Binds to port 0 so the system picks a free loopback port, then releases it for the
        /// HttpListener to take.
        /// </summary>
        private static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
