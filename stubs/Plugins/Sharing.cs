// Stand-in for the device share sheet plugin: it records and logs what it is asked to share.
using UnityEngine;

namespace Evrerel.Interface
{
    public class Sharing
    {
        static readonly Sharing instance = new Sharing();

        public static Sharing Instance { get { return instance; } }

        public string Text { get; private set; }
        public string Subject { get; private set; }
        public string FilePath { get; private set; }
        public string ContentType { get; private set; }

        public void ShareActivity(string text, string subject, string filePath, string contentType)
        {
            Text = text;
            Subject = subject;
            FilePath = filePath;
            ContentType = contentType;
            Debug.Log("Sharing.ShareActivity: " + text + " | " + subject + " | " + filePath + " | " + contentType);
        }
    }
}
