/*
 * Groups static email and sharing entry points; every method, including both ShowShareMedia
 * overloads, returns immediately without using its arguments.
 */
using System.IO.IsolatedStorage;
using Evrerel.WP8Plugins.Utils;
using Evrerel.WP8Plugins;

namespace Evrerel.WP8Plugins.Utils
{
    public class Sharing
    {
        public static void ShowEmailComposer(string to, string subject, string body)
        {
        }

        public static void ShowShareMedia(string path)
        {
        }

        /// <summary>
        /// Overload resolution picks this one when the call passes a file name plus a byte array
        /// rather than a single path.
        /// </summary>
        public static void ShowShareMedia(string fileName, byte[] data)
        {
        }

        public static void ShowShareLink(string title, string message, string url)
        {
        }

        public static void ShowShareStatus(string message)
        {
        }

        public static void ShowShareCameraPhoto()
        {
        }
    }
}
