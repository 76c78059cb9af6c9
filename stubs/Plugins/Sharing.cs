// Stand-in for the device share sheet plugin.
namespace Evrerel.Interface
{
    public class Sharing
    {
        public static Sharing Instance => throw new System.NotImplementedException();

        public void ShareActivity(string text, string subject, string filePath, string contentType) => throw new System.NotImplementedException();
    }
}
