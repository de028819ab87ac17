using UnityEngine;

public class FileUtil
{
    public static string streamingAssetPath
    {
        // Ends with a slash, so callers append a bare file name.
        get { return Application.streamingAssetsPath + "/"; }
    }
}
