using System;

namespace Vuplex.WebView {

    /**
     * <summary>
     * Interface for web views that support file downloads.
     * </summary>
     */
    public interface IWithDownloads{

        /**
         * <summary>
         * Determines whether downloads are enabled
         * and the `DownloadProgressChanged` event will fire.
         * </summary>
         */
        void SetDownloadsEnabled(bool enabled);

        /**
         * <summary>
         * Event that fires when a download's status changes.
         * </summary>
         * <remarks>
         * <para>If downloads are enabled, then this event will fire when:</para>
         * <list type="bullet">
         * <item><description>A [Content-Type](https://developer.mozilla.org/en-US/docs/Web/HTTP/Basics_of_HTTP/MIME_types)
         * response header is received for a download that the platform is unable to natively render.</description></item>
         * <item><description>The user clicks on a link for a file type that the platform is unable to natively render.</description></item>
         * </list>
         * </remarks>
         */
        event EventHandler<DownloadChangedEventArgs> DownloadProgressChanged;
    }

}
