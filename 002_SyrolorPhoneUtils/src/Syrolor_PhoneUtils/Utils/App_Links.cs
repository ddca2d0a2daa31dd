/*
 * Plain data holder for one app entry from the downloaded list.
 */
namespace Utils
{
    public class AppLink
    {
        public string AppName { get; set; }
        public string Identifier { get; set; }
        public string PicUrl { get; set; }
    }
}
