/// <summary>
/// Video names are given with or without their ".mp4"; Handheld plays the file.
/// </summary>
static class VideoUtil
{
    public static string GetVideoFilename(string name)
    {
        return name.EndsWith(".mp4") ? name : name + ".mp4";
    }
}
